/*
 * Settings view that edits the music and sound volumes and the FPS display flag held by the prefs
 * manager. Each change is written to prefs at once. A disabled icon shows for a volume at or below
 * zero, or when FPS display is off. Show reloads every control from prefs, and the optional
 * credits button is forwarded as CreditsClicked.
 */
namespace WELDAZO.Terraria.Client.GUI
{
	using System;
	using ServiceLocator;
	using UnityEngine;
	using UnityEngine.UI;
	using global::Utilities;
	/// <summary>
	/// Class view for the settings window
	/// </summary>
	public class SettingsWindow : BaseWindow
	{
		#region Fields

		[SerializeField] private Slider _musicSlider;
		[SerializeField] private Slider _soundSlider;

		[SerializeField] private Image 	_musicDisabledImage;
		[SerializeField] private Image 	_soundDisabledImage;

		[SerializeField] private Button _fpsButton;
		[SerializeField] private Image 	_fpsDisabledImage;

		[SerializeField] private Button _creditsButton;

		public event Action CreditsClicked = () => {};

		#endregion Fields

		#region UnityMethods

		protected override void Awake()
		{
			base.Awake();
			// Subscribing

			this._musicSlider.onValueChanged.AddListener(this.OnMusicValueChanhged);
			this._soundSlider.onValueChanged.AddListener(this.OnSoundValueChanhged);
			this._fpsButton.onClick.AddListener(this.OnFPSClicked);
			// The credits button may be left unassigned, so it is only wired when present.
			if (this._creditsButton != null)
			{
				this._creditsButton.onClick.AddListener(this.OnCreditsClicked);
			}
		}

		#endregion UnityMethods

		private void OnMusicValueChanhged(float val)
		{
			Main.Instance.PrefsManager.MusicComponent.Set(val);

			this._musicDisabledImage.enabled = val <= 0;
		}

		private void OnSoundValueChanhged(float val)
		{
			Main.Instance.PrefsManager.SoundComponent.Set(val);

			this._soundDisabledImage.enabled = val <= 0;
		}

		public override void Show()
		{
			base.Show();
			// Setting a slider's value fires onValueChanged when it changes, which writes the same
			// value straight back to prefs.
			this._musicSlider.value = Main.Instance.PrefsManager.MusicComponent.Get();
			this._soundSlider.value = Main.Instance.PrefsManager.SoundComponent.Get();
			this._musicDisabledImage.enabled = Main.Instance.PrefsManager.MusicComponent.Get() <= 0;
			this._soundDisabledImage.enabled = Main.Instance.PrefsManager.SoundComponent.Get() <= 0;
			this._fpsDisabledImage.enabled = !Main.Instance.PrefsManager.ShowFPSComponent.Get();
		}

		private void OnFPSClicked()
		{
			// The image is flipped first and the pref stores its opposite, so a visible disabled
			// icon always means FPS display is off.
			this._fpsDisabledImage.enabled = !this._fpsDisabledImage.enabled;
			Main.Instance.PrefsManager.ShowFPSComponent.Set(!this._fpsDisabledImage.enabled);
		}

		private void OnCreditsClicked()
		{
			this.CreditsClicked();
		}
	}
}
