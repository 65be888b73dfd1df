/*
 * Plays the game's sounds through a pool of AudioSource objects kept as children of this
 * persistent controller. One-shot effects are turned into a clip from a SoundType, a projectile or
 * a tile setting, then queued to the thread processor, which takes an idle pooled source, sets it
 * up and plays it. Two pool members are reserved: the ambient source, which crossfades between
 * menu and biome music through one tracked coroutine, and the weather source, which loops rain
 * under a chosen parent. Sound and music preference changes go separately to effect sources and to
 * those two, and ejecting the game destroys the whole pool.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using WELDAZO.Terraria;
using WELDAZO.Terraria.Biomes;
using WELDAZO.Terraria.Client.Particles;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Tiles;
using Terraria.Enums;
using UnityEngine;
using Utilities;
using static WELDAZO.Terraria.ServiceLocator.Main;

namespace WELDAZO.Terraria.Client.Sound
{
	public class SoundController : MonoBehaviour, ISoundController
	{
		#region SerializeFields
		[SerializeField] private AudioClip _digDirt = default;
		[SerializeField] private AudioClip _digGrass = default;
		[SerializeField] private AudioClip _digGlass = default;
		[SerializeField] private AudioClip _digIce = default;
		[SerializeField] private AudioClip _digMetal = default;
		[SerializeField] private AudioClip _digPumpkin = default;
		[SerializeField] private AudioClip _digSand = default;
		[SerializeField] private AudioClip _digSnow = default;
		[SerializeField] private AudioClip _digStone = default;
		[SerializeField] private AudioClip _digWood = default;
		[SerializeField] private AudioClip _digChain = default;
		[SerializeField] private AudioClip _digPot = default;

		[SerializeField] private AudioClip _buttonClickClip = default;
		[SerializeField] private AudioClip _buildOutOfRangeClip = default;
		[SerializeField] private AudioClip _applyPotion = default;
		
		[SerializeField] private AudioClip _arrowShoot = default;
		[SerializeField] private AudioClip _darkSpiritAttack = default;
		[SerializeField] private AudioClip _demonsAttack = default;
		[SerializeField] private AudioClip _insectsAttack = default;
		[SerializeField] private AudioClip _megaZombieThrow = default;
		[SerializeField] private AudioClip _spawnRangeAttack = default;
		[SerializeField] private AudioClip _spickedSlimeAttack = default;
		[SerializeField] private AudioClip _wizardAttack = default;
		[SerializeField] private AudioClip _wyvernAttack = default;
		[SerializeField] private AudioClip _shootFromSnowCannon = default;
		[SerializeField] private AudioClip _throwSnowBall = default;
		[SerializeField] private AudioClip _throwShuriken = default;
		[SerializeField] private AudioClip _throwKnife = default;
		[SerializeField] private AudioClip _spillWater = default;
		
		[SerializeField] private AudioClip _applyCrystalHeart = default;
		[SerializeField] private AudioClip _dropClip = default;
		[SerializeField] private AudioClip _pickupClip = default;
		[SerializeField] private AudioClip _dropCoinsClip = default;
		[SerializeField] private AudioClip _openDoor = default;
		
		[SerializeField] private AudioClip _mainMenuMusic = default;
		[SerializeField] private AudioClip _mobsDeathClip = default;
		[SerializeField] private AudioClip _fallInWaterClip = default;
		[SerializeField] private AudioClip _buildSoftBlocks = default;
		[SerializeField] private AudioClip _buildHardBlocks = default;
		[SerializeField] private AudioClip _rainClip = default;
		
		//Biome sounds
		[SerializeField] private List<BiomeSound> _biomeSounds = default;
		#endregion

		#region Variables
		/// <summary>
		/// Every source this controller has created, including the ambient and weather sources; it
		/// only grows until OnGameEjected destroys and clears it.
		/// </summary>
		private readonly List<AudioSource> _sources = new List<AudioSource>();
		/// <summary>
		/// Interval between repeats of a dig sound; this one instance is reused by every dig loop.
		/// </summary>
		private WaitForSeconds _wait = new WaitForSeconds(0.3f);
		/// <summary>
		/// Seconds for each half of a music crossfade, the fade-out and the fade-in alike.
		/// </summary>
		private const float FADE_DURATION = 1.5f;
		#endregion

		#region Private Fields
		/// <summary>
		/// Pool member reserved for menu and biome music; GetSource skips it even when it is idle.
		/// </summary>
		private AudioSource _ambientSource;
		/// <summary>
		/// Pool member reserved for the weather loop, also skipped by GetSource and left out of
		/// effect volume changes.
		/// </summary>
		private AudioSource _weatherSource;
		/// <summary>
		/// The running FadeSound coroutine, if any; it is stopped before a new fade starts so two
		/// fades never drive the ambient volume at once.
		/// </summary>
		private Coroutine _fadeCoroutine;
		/// <summary>
		/// Repeating dig loop, paired with the type it plays so PlayDigSound can ignore repeat
		/// calls for the same material.
		/// </summary>
		private Task _digTask;
		private SoundType _digSoundType;
		#endregion

		#region MonoBehaviour
		private void Awake()
		{
			// Kept across scene loads so the pool and the music carry over scene changes.
			DontDestroyOnLoadManager.DontDestroyOnLoad(gameObject);
			// Effect and music volume preferences are pushed to existing sources as they change.
			Instance.PrefsManager.SoundComponent.ValueChanged += OnSoundChanged;
			Instance.PrefsManager.MusicComponent.ValueChanged += OnMusicChanged;
			Instance.GameEjected += OnGameEjected;
		}

		/// <summary>
		/// Drops the reserved references first, then destroys every pooled object, which includes
		/// the old ambient and weather sources, so the next Set call builds fresh ones.
		/// </summary>
		private void OnGameEjected()
		{
			_ambientSource = null;
			_weatherSource = null;

			foreach (AudioSource audioSource in _sources)
			{
				Destroy(audioSource.gameObject);
			}
			_sources.Clear();
		}
		#endregion

		#region Public Methods
		public void PlayButtonClick()
		{
			// The zero position doesn't matter because one-shots keep the default spatialBlend of
			// 0, which Unity plays fully 2D.
			PlaySound(_buttonClickClip, Vector2.zero);
		}

		public void PlaySound(SoundType type, Vector2 worldPos)
		{
			AudioClip clip = GetClip(type);
			PlaySound(clip, worldPos);
		}

		public void PlayDigSound(SoundType type, Vector2 worldPos)
		{
			// Calls keep arriving while digging; a running loop of the same type carries on
			// untouched instead of restarting its clip.
			if(_digTask != null && _digTask.Running && _digSoundType == type)
			{
				return;
			}

			// A different type, or a loop that has ended, replaces the old task.
			if(_digTask != null)
			{
				_digTask.Stop();
			}

			_digSoundType = type;
			AudioClip clip = GetClip(type);
			// With no clip for this type nothing loops, and since no task is running the next call
			// tries again.
			if (clip == null)
			{
				return;
			}

			// Example: DigStone at (10,5) plays the stone clip now and every 0.3 seconds at that
			// same position until StopDigPlaying or a different type stops the task.
			_digTask = new Task(PlayDigCoroutine(clip, worldPos), true);
		}

		public void StopDigPlaying()
		{
			if(_digTask != null && _digTask.Running)
			{
				_digTask.Stop();
			}
			// Resetting the type lets the next dig of any material start a fresh loop.
			_digSoundType = SoundType.None;
		}

		/// <summary>
		/// The menu track fades in on the ambient source wherever it is parented; unlike
		/// SetBiomeSound, this doesn't move it to the camera.
		/// </summary>
		public void SetMenuSound()
		{
			if(_ambientSource == null)
			{
				_ambientSource = GetSource();
			}

			if(_fadeCoroutine != null)
			{
				StopCoroutine(_fadeCoroutine);
			}

			_fadeCoroutine = StartCoroutine(FadeSound(_ambientSource, _mainMenuMusic));
		}

		public void SetBiomeSound(BiomeId biomeId)
		{
			if (_ambientSource == null)
			{
				_ambientSource = GetSource();
			}

			// The ambient source follows the main camera and sits at its origin, since
			// worldPositionStays is false.
			if (_ambientSource.transform.parent != UnityEngine.Camera.main.transform)
			{
				_ambientSource.transform.SetParent(UnityEngine.Camera.main.transform, false);
			}

			// Takes the clip of the first entry whose BiomeId matches.
			AudioClip clip = _biomeSounds.FirstOrDefault(b => b.BiomeId == biomeId).Clip;
			if (_fadeCoroutine != null)
			{
				StopCoroutine(_fadeCoroutine);
			}

			_fadeCoroutine = StartCoroutine(FadeSound(_ambientSource, clip));
		}

		public void SetWeatherSound(WeatherType weatherType, Transform parent)
		{
			if (_weatherSource == null)
			{
				_weatherSource = GetSource();
			}

			// A null parent returns the source to this controller; a new parent resets it to that
			// parent's origin, while an unchanged parent keeps its local position.
			if(parent == null)
			{
				_weatherSource.transform.SetParent(transform, false);
				_weatherSource.transform.localPosition = Vector3.zero;
			}
			else
			{
				if(_weatherSource.transform.parent != parent)
				{
					_weatherSource.transform.SetParent(parent, false);
					_weatherSource.transform.localPosition = Vector3.zero;
				}
			}
			// Every call stops the current weather loop, so any weather type other than Rain
			// leaves it silent.
			_weatherSource.Stop();

			if (weatherType == WeatherType.Rain)
			{
				// Rain loops at music volume as a fully 3D sound (spatialBlend 1), fading linearly
				// to silence 120 units from the listener.
				SetupSource(_rainClip, ref _weatherSource, Vector2.zero, true, Instance.PrefsManager.MusicComponent.Get(), maxDistance: 120, rolloffMode: AudioRolloffMode.Linear, spatialBlend: 1);
				_weatherSource.Play();
			}
		}

		/// <summary>
		/// Crossfade coroutine: fades the current clip out, swaps in the new one at volume 0, then
		/// fades it in, each phase lasting FADE_DURATION.
		/// </summary>
		private IEnumerator FadeSound(AudioSource source, AudioClip clip, AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic, float maxDistance = 100, float spatialBlend = 0)
		{
			// Read once, so the whole fade is capped by the music volume in effect when it began.
			float targetVolume = Instance.PrefsManager.MusicComponent.Get();
			float timer = FADE_DURATION;
			// A source with no clip skips the fade-out, so the first track starts fading in
			// straight away.
			if (source.clip != null)
			{
				while (timer > 0)
				{
					float percent = (timer / FADE_DURATION);
					// Volume follows the remaining fraction but never goes above the preference:
					// with target 0.6 it holds 0.6 until percent drops below that, then falls
					// toward 0.
					source.volume = Mathf.Min(percent, targetVolume);
					timer -= Time.deltaTime;
					yield return null;
				}
			}

			// A null clip only fades the old track out and leaves it set on the source.
			if(clip != null)
			{
				// Starts looping at volume 0 and pitch 1 with the given spatial settings, ready
				// for the fade-in.
				SetupSource(clip, ref source, Vector2.zero, true, 0, 1, maxDistance, rolloffMode, spatialBlend);
				source.Play();
			}

			// With music at 0 the new clip keeps playing at volume 0 and no fade-in runs.
			if(Instance.PrefsManager.MusicComponent.Get() > 0)
			{
				timer = FADE_DURATION;
				while (timer > 0)
				{
					float percent = (timer / FADE_DURATION);
					// Mirrors the fade-out: 1 - percent rises from 0 toward 1, capped at the
					// preference.
					source.volume = Mathf.Min(1 - percent, targetVolume);
					timer -= Time.deltaTime;
					yield return null;
				}
			}
			_fadeCoroutine = null;
		}

		public void PlayBuildSound(TileSettings settings, Vector2 worldPos)
		{
			AudioClip clip = null;
			// Only a DigTimeMultiplyer of exactly 50 picks the soft-block clip; every other value
			// picks the hard one.
			if(settings.DigTimeMultiplyer == 50)
			{
				clip = _buildSoftBlocks;
			}
			else
			{
				clip = _buildHardBlocks;
			}

			PlaySound(clip, worldPos);
		}

		public void PlayShootSound(ProjectileType projectileType, ParticleType particleType, Vector2 worldPos)
		{
			AudioClip clip = null;
			switch (projectileType)
			{
				case ProjectileType.Arrow:
				case ProjectileType.MegaSkeletonArrow:
					clip = _arrowShoot;
					break;

				case ProjectileType.ThrowingKnife:
					clip = _throwKnife;
					break;

				case ProjectileType.Shuriken:
					clip = _throwShuriken;
					break;

				case ProjectileType.Snowball:
					// The snowball clip depends on the first player's held weapon: a snow cannon
					// gets the cannon clip, and any other weapon, or no player, gets the throw
					// clip.
					IPlayer player = Instance.World.Players.FirstOrDefault();
					if (player != null && player.ItemInHand.Properties.Weapon.WeaponType == WeaponType.SnowCannon)
					{
						clip = _shootFromSnowCannon;
					}
					else
					{
						clip = _throwSnowBall;
					}
					break;

				case ProjectileType.MagicMissile:

					// Magic missiles are told apart by their particle; a particle with no case
					// here leaves the clip null.
					switch (particleType)
					{
						case ParticleType.FireBolt:
						case ParticleType.IceBolt:
						case ParticleType.PoisonBolt:
							clip = _wizardAttack;
							break;

						case ParticleType.RayHit:
							clip = _darkSpiritAttack;
							break;

						case ParticleType.FireBallImp:
						case ParticleType.FireBall:
							clip = _demonsAttack;
							break;

						case ParticleType.PoisonArrow:
							clip = _spawnRangeAttack;
							break;

						case ParticleType.WyvernBomb:
							clip = _wyvernAttack;
							break;
					}
					break;
			}
			// A projectile or particle with no case arrives here with a null clip and plays
			// nothing.
			PlaySound(clip, worldPos);
		}

		/// <summary>
		/// Starts or stops a looping laser sound, which reuses the dark spirit attack clip.
		/// </summary>
		public void ActivateLaserSound(Vector2 worldPos, bool activate)
		{
			AudioSource source;
			if (activate)
			{
				// Played directly rather than through the thread processor queue, looping at
				// effect volume.
				source = GetSource();
				if (source != null)
				{
					SetupSource(_darkSpiritAttack, ref source, worldPos, true, Instance.PrefsManager.SoundComponent.Get());
					source.Play();
				}
			}
			else
			{
				// Stopping finds the first playing source with that clip; with two lasers active,
				// each false call stops one of them.
				source = _sources.FirstOrDefault(s => s.isPlaying && s.clip == _darkSpiritAttack);
				if(source != null)
				{
					source.Stop();
				}
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// One-shot path for effects: a null clip is dropped up front, and otherwise playback is
		/// queued with MainThread priority, so the idle source is picked when the task runs, not at
		/// call time.
		/// </summary>
		private void PlaySound(AudioClip clip, Vector2 worldPos)
		{
			if (clip != null)
			{
				global::Terraria.ThreadPool.ThreadProcessor.Instance.AddTask(() =>
				{
					AudioSource source = GetSource();
					if (source != null)
					{
						// Plays once, not looping, at the current effect volume.
						SetupSource(clip, ref source, worldPos, false, Instance.PrefsManager.SoundComponent.Get());
						source.Play();
					}
				}, global::Utilities.ThreadPool.Priority.MainThread, null);
			}
		}

		/// <summary>
		/// Loops until its Task is stopped, queuing one play per 0.3 second wait; a clip longer
		/// than that overlaps itself on separate pooled sources.
		/// </summary>
		private IEnumerator PlayDigCoroutine(AudioClip clip, Vector2 worldPos)
		{
			while (true)
			{
				PlaySound(clip, worldPos);
				yield return _wait;
			}
		}

		private AudioSource GetSource()
		{
			// Any idle source other than the two reserved ones is reused; only when all are busy
			// is a new child object created and added to the pool.
			AudioSource source = _sources.FirstOrDefault(s => !s.isPlaying && s != _ambientSource && s != _weatherSource);
			if (source == null)
			{
				source = new GameObject("AudioSource").AddComponent<AudioSource>();
				source.transform.SetParent(transform, false);
				_sources.Add(source);
			}

			return source;
		}

		private void SetupSource(AudioClip clip, ref AudioSource source, Vector2 worldPos, bool isLoop = false, float volume = 1, float pitch = 1, float maxDistance = 100, AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic, float spatialBlend = 0)
		{
			// worldPos becomes the local position under the source's current parent.
			source.transform.localPosition = worldPos;
			source.playOnAwake = false;
			source.clip = clip;
			source.loop = isLoop;
			source.volume = volume;
			source.pitch = pitch;
			source.maxDistance = maxDistance;
			source.rolloffMode = rolloffMode;
			source.spatialBlend = spatialBlend;
		}

		/// <summary>
		/// Maps effect types to clips; None and any type without a case here return null, which
		/// callers treat as nothing to play.
		/// </summary>
		private AudioClip GetClip(SoundType type)
		{
			switch (type)
			{
				case SoundType.None: return null;
				case SoundType.DigDirt: return _digDirt;
				case SoundType.DigStone: return _digStone;
				case SoundType.DigGrass: return _digGrass;
				case SoundType.DigWood: return _digWood;
				case SoundType.DigSand: return _digSand;
				case SoundType.DigSnow: return _digSnow;
				case SoundType.DigGlass: return _digGlass;
				case SoundType.DigIce: return _digIce;
				case SoundType.DigMetal: return _digMetal;
				case SoundType.DigPumpkin: return _digPumpkin;
				case SoundType.DigChain: return _digChain;
				case SoundType.DigPot: return _digPot;
				case SoundType.ButtonClick: return _buttonClickClip;
				case SoundType.Drop: return _dropClip;
				case SoundType.PickUp: return _pickupClip;
				case SoundType.ApplyPotion: return _applyPotion;
				case SoundType.ApplyCrystalHeart: return _applyCrystalHeart;
				case SoundType.SpillWater: return _spillWater;
				case SoundType.OpenDoor: return _openDoor;
				case SoundType.BuildOutOfRange: return _buildOutOfRangeClip;
				case SoundType.DropCoins: return _dropCoinsClip;
				case SoundType.EntityDeath: return _mobsDeathClip;
				case SoundType.FallInWater: return _fallInWaterClip;
			}

			return null;
		}

		/// <summary>
		/// Effect volume goes to every pooled source except the two reserved ones, whether it is
		/// playing or idle.
		/// </summary>
		private void OnSoundChanged(float val)
		{
			foreach(AudioSource source in _sources)
			{
				if(source == _ambientSource || source == _weatherSource)
				{
					continue;
				}
				source.volume = val;
			}
		}

		/// <summary>
		/// Music volume goes only to the reserved sources, so the rain loop follows the music
		/// setting too.
		/// </summary>
		private void OnMusicChanged(float val)
		{
			if(_ambientSource != null)
			{
				_ambientSource.volume = val;
			}

			if(_weatherSource != null)
			{
				_weatherSource.volume = val;
			}
		}
		#endregion
		
		/// <summary>
		/// Pauses or resumes only the music and weather sources; effects already playing carry on.
		/// </summary>
		public void PauseMusic(bool pause)
		{
			if (pause)
			{
				if(_ambientSource != null)
				{
					_ambientSource.Pause();
				}
				if (_weatherSource != null)
				{
					_weatherSource.Pause();
				}
			}
			else
			{
				if (_ambientSource != null)
				{
					_ambientSource.UnPause();
				}
				if (_weatherSource != null)
				{
					_weatherSource.UnPause();
				}
			}
		}
	}
}
