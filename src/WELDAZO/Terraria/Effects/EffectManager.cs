/*
 * Tracks the consumables active on one living creature and folds their buff effects, plus equipped
 * accessory and held-tool stats, into aggregate properties read elsewhere. Apply either reuses an
 * active effect with the same buff or applies the new one, adds it to the list and raises
 * EffectActivated. OnTick ticks every effect, then prunes disposed ones, reverses their buff
 * adjustments and raises EffectDeactivated. The totals are kept by paired add and subtract steps,
 * so every addition needs its matching reversal to return to the base values. MoveSpeedBonus is
 * worked out on each read from the owner's movement data and surroundings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Terraria.Enums;
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;

namespace WELDAZO.Terraria.Effects
{
	public class EffectManager : IEffectManager
	{
		/// <summary>
		/// Regeneration counter cap in normal state; RegenerationCounterCap returns to this when
		/// Burning ends.
		/// </summary>
		public const int BASE_REGENERATION_COUNTER_CAP = 120;
		/// <summary>
		/// Counter cap used while Burning is active.
		/// </summary>
		private const int BUFFED_REGENERATION_COUNTER_CAP = 600;

		/// <summary>
		/// Fraction taken off the speed factor when partly in liquid, set in the constructor to
		/// about one third.
		/// </summary>
		private readonly float LIQUID_DECREASE;
		private readonly ILivingCreature _owner;
		private readonly IMainInstance _mainInstance;
		/// <summary>
		/// Entries stay here after being removed until OnTick sees them as Disposed and prunes
		/// them.
		/// </summary>
		private readonly List<Consumable> _activeEffects = new List<Consumable>();
		/// <summary>
		/// Sum of equipped accessory movespeed minus 0.05 while Burning; only read through
		/// MoveSpeedBonus.
		/// </summary>
		private float _moveSpeedBonus;

		public EffectManager(ILivingCreature owner, IMainInstance mainInstance)
		{
			_owner = owner;
			_mainInstance = mainInstance;
			LIQUID_DECREASE = 0.33333334f;
		}

		/// <summary>
		/// Returns a copy, so callers can loop over it while effects are being removed.
		/// </summary>
		public List<Consumable> Effects => _activeEffects.ToList();

		public float MoveSpeedBonus
		{
			get
			{
				float baseMoveSpeed = _owner.MovementBaseData.IsFlying ? _owner.MovementBaseData.HorizontalFlySpeed : _owner.MovementBaseData.WalkSpeed;
				float bonuceFactor = _moveSpeedBonus;

				// Liquid slowdown needs partial immersion, no swimming, and a creature that isn't
				// a slime.
				bool decreaseSpeed = _owner.LivingCreatureController.SurroundingController.IsPartlyInLiquid && !_owner.MovementBaseData.IsSwimming && !_owner.EntityId.IsSlime();
				// Worked example: with a 0.1 accessory bonus in cobweb only, the factor is 0.1 -
				// 0.9365 = -0.8365. With no bonus, either cobweb case falls below -0.9 and is
				// clamped.
				if (decreaseSpeed && _owner.LivingCreatureController.SurroundingController.IsInCobweb)
					bonuceFactor -= 0.9682f;
				else if (_owner.LivingCreatureController.SurroundingController.IsInCobweb)
					bonuceFactor -= 0.9365f;
				else if (decreaseSpeed)
					bonuceFactor -= LIQUID_DECREASE;

				// The result is an additive speed amount, not the final speed. For walk speed 10
				// in liquid with no bonus, it is 10 * -0.3333 = -3.33. The factor is clamped to
				// the range -0.9 to 0.6.
				return baseMoveSpeed * Mathf.Clamp(bonuceFactor, -0.9f, 0.6f);
			}
		}

		public float AttackBonus { get; private set; }
		public int RegenerationBonus { get; private set; }
		public float RegenerationValue { get; private set; }
		public int RegenerationTimeBonus { get; private set; }
		public bool RegenerationTimeReset { get; private set; }
		/// <summary>
		/// Multiplied by 1.1 for each CozyFire and divided back by 1.1 when one ends.
		/// </summary>
		public float BaseRegenerationFactor { get; private set; } = 1f;
		public int RegenerationCounterCap { get; private set; } = BASE_REGENERATION_COUNTER_CAP;
		public bool PreventRegeneration { get; private set; }
		public float DefenceBonus { get; private set; }
		public float JumpHeight { get; private set; }
		public float HealthBonus { get; private set; }
		public float ManaBonus { get; private set; }
		public float ManaRegenerationRate { get; private set; }
		public bool IsUmbrella { get; private set; }
		public bool IsDoubleJump { get; private set; }
		/// <summary>
		/// Product of equipped accessory multipliers below 1; a multiplier of 1 or more is ignored.
		/// </summary>
		public float ChaseRangeMultiplier { get; private set; } = 1f;

		public bool Apply(Item item)
		{
			// A dead owner never takes new effects.
			if (_owner.StatsController.IsAlive == false) return false;

			if (item.Properties.ConsumableProperties.ConsumableType == ConsumableType.None) return false;

			// Builds a fresh consumable for the item's full TotalDuration, then goes through the
			// same path as any other consumable.
			Consumable consumable = item.Properties.ConsumableProperties.GetConsumable(item.ItemId,
				item.Properties.ConsumableProperties.TotalDuration);

			return Apply(consumable);
		}

		public bool HasEffect(BuffId id)
		{
			bool hasEffect = false;
			for (int i = 0; i < _activeEffects.Count; i++)
			{
				// An effect that is Disposed but not yet pruned by OnTick counts as absent.
				if (_activeEffects[i].Properties.BuffId == id && _activeEffects[i].Disposed == false)
				{
					hasEffect = true;
					break;
				}
			}

			return hasEffect;
		}

		/// <summary>
		/// Both events start with an empty handler, so they can be raised without a null check.
		/// </summary>
		public event Action<Consumable> EffectActivated = a => { };
		public event Action<Consumable> EffectDeactivated = a => { };

		/// <summary> Try to apply the buff to this entity </summary>
		/// <param name="p">Buff</param>
		/// <returns>True if buff successfully applied</returns>
		public bool Apply(Consumable p)
		{
			// Stacked consumables skip the duplicate check and return true whether or not their
			// own Apply succeeds. They are only listed and announced when it does.
			if (p.IsStacked)
			{
				if (p.Apply(_owner, _mainInstance))
				{
					ApplyEffectInternal(p);
					return true;
				}

				return true;
			}

			// Matches on BuffId only, and takes the first entry even if it is disposed but not yet
			// pruned.
			Consumable activeConsumable =
				_activeEffects.FirstOrDefault(pot => pot.Properties.BuffId == p.Properties.BuffId);
			if (activeConsumable != null)
			{
				// A match that can't reset makes the call return false, and the new consumable is
				// dropped without being applied.
				if (activeConsumable.Properties.CanReset)
				{
					activeConsumable.Reset();
					return true;
				}
			}
			else
			{
				if (p.Apply(_owner, _mainInstance))
				{
					ApplyEffectInternal(p);
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Adds the effect, plays the sound for its kind, then raises EffectActivated. Mana
		/// crystals reuse the crystal heart sound.
		/// </summary>
		private void ApplyEffectInternal(Consumable effect)
		{
			AddEffect(effect);
			if (effect.Properties.ConsumableType == ConsumableType.Potion)
				_mainInstance.SoundController.PlaySound(SoundType.ApplyPotion, _owner.TrPosition);
			if (effect.ItemId == ItemId.CrystalHeart)
				_mainInstance.SoundController.PlaySound(SoundType.ApplyCrystalHeart, _owner.TrPosition);
			if (effect.ItemId == ItemId.ManaCrystal)
				_mainInstance.SoundController.PlaySound(SoundType.ApplyCrystalHeart, _owner.TrPosition);

			EffectActivated(effect);
		}

		/// <summary>
		/// Only the first effect with this BuffId gets Remove; its stat changes are reversed later,
		/// when OnTick prunes it.
		/// </summary>
		public void Remove(BuffId id)
		{
			for (int index = 0; index < _activeEffects.Count; index++)
			{
				Consumable effect = _activeEffects[index];
				if (effect.Properties.BuffId == id)
				{
					effect.Remove();
					break;
				}
			}
		}

		/// <summary>
		/// Adds to the list and applies the buff's aggregate changes. For example, Burning raises
		/// the counter cap from 120 to 600, lowers RegenerationBonus by 60 and slows movement by
		/// 0.05.
		/// </summary>
		private void AddEffect(Consumable effect)
		{
			_activeEffects.Add(effect);

			switch (effect.Properties.BuffId)
			{
				case BuffId.CozyFire:
					RegenerationBonus += 1;
					BaseRegenerationFactor *= 1.1f;
					break;
				case BuffId.Burning:
					_moveSpeedBonus -= 0.05f;
					RegenerationCounterCap = BUFFED_REGENERATION_COUNTER_CAP;
					RegenerationBonus -= 60;
					RegenerationTimeReset = true;
					break;
				case BuffId.OnFire:
					PreventRegeneration = true;
					RegenerationTimeReset = true;
					RegenerationBonus -= 8;
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Mirror of AddEffect, except that RegenerationTimeReset stays set; only
		/// DiscardRegenerationTimeReset clears it.
		/// </summary>
		private void RemoveBuffEffects(BuffId id)
		{
			switch (id)
			{
				case BuffId.CozyFire:
					RegenerationBonus -= 1;
					BaseRegenerationFactor /= 1.1f;
					break;
				case BuffId.Burning:
					_moveSpeedBonus += 0.05f;
					RegenerationBonus += 60;
					RegenerationCounterCap = BASE_REGENERATION_COUNTER_CAP;
					break;
				case BuffId.OnFire:
					PreventRegeneration = false;
					RegenerationBonus += 8;
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Restores saved consumables without calling their Apply, so no instant effect or sound
		/// repeats. Buff totals and EffectActivated are still applied for each one.
		/// </summary>
		public void Deserialize(List<Consumable> potions)
		{
			foreach (Consumable p in potions)
			{
				p.Deserialize(_owner);
				AddEffect(p);
				EffectActivated(p);
			}
		}

		/// <summary>
		/// Calls Remove on every effect, last first, without raising EffectDeactivated or changing
		/// the totals here.
		/// </summary>
		public void Dispose()
		{
			for (int index = _activeEffects.Count - 1; index >= 0; index--)
			{
				_activeEffects[index].Remove();
			}
		}

		public void ResetEffects()
		{
			for (int index = _activeEffects.Count - 1; index >= 0; index--)
			{
				// Subscribers are told before Remove is called on the effect.
				EffectDeactivated(_activeEffects[index]);
				_activeEffects[index].Remove();
			}
		}

		public void OnTick(long tick)
		{
			// Ticking and pruning are separate passes because removing from a List inside foreach
			// would throw.
			foreach (Consumable p in _activeEffects) p.Tick(tick);
			for (int i = 0; i < _activeEffects.Count; i++)
			{
				if (!_activeEffects[i].Disposed) continue;

				Consumable potion = _activeEffects[i];
				RemoveBuffEffects(potion.Properties.BuffId);

				_activeEffects.RemoveAt(i);
				EffectDeactivated(potion);
				// RemoveAt shifts later entries down, so the index steps back to check the one now
				// in slot i.
				i--;
			}
		}

		public void OnAccessoryEquiped(Item disarmed, Item equiped)
		{
			// The old accessory is subtracted before the new one is added, so a swap nets out
			// correctly.
			if (disarmed != null) AccessoryPropertyChanged(disarmed, false);
			if (equiped != null) AccessoryPropertyChanged(equiped, true);
		}

		public void TakeItemInHand(Item previous, Item now)
		{
			if (previous is not null)
			{
				if (previous.Properties.Tool.ToolType == ToolType.Umbrella)
				{
					IsUmbrella = false;
				}
			}

			if (now is not null)
			{
				if (now.Properties.Tool.ToolType == ToolType.Umbrella)
				{
					IsUmbrella = true;
				}
			}
		}

		/// <summary>
		/// Equip and unequip are exact mirrors, and only positive stat values count. For example,
		/// equipping a 0.5 chase multiplier takes 1 to 0.5, and unequipping divides it back to 1.
		/// </summary>
		private void AccessoryPropertyChanged(Item item, bool equip)
		{
			if (equip)
			{
				if (item.Properties.Accessory.AttackPoints > 0)
				{
					AttackBonus += item.Properties.Accessory.AttackPoints;
				}

				if (item.Properties.Accessory.Movespeed > 0)
				{
					_moveSpeedBonus += item.Properties.Accessory.Movespeed;
				}

				if (item.Properties.Accessory.HealthRegeneration > 0)
				{
					RegenerationValue += item.Properties.Accessory.HealthRegeneration;
				}

				if (item.Properties.Accessory.DefencePoints > 0)
				{
					DefenceBonus += item.Properties.Accessory.DefencePoints;
				}

				if (item.Properties.Accessory.Health > 0)
				{
					HealthBonus += item.Properties.Accessory.Health;
					// Raises the owner's maximum health as well as the tracked bonus; unequipping
					// passes the negative amount.
					_owner.StatsController.IncreaseMaxHealth(item.Properties.Accessory.Health);
				}

				if (item.Properties.Accessory.ChaseRangeMultiplier < 1f)
				{
					ChaseRangeMultiplier *= item.Properties.Accessory.ChaseRangeMultiplier;
				}

				if (item.Properties.Accessory.AccessoryType == AccessoryType.RingOfDoubleJump)
				{
					IsDoubleJump = true;
					JumpHeight += item.Properties.Accessory.JumpHeight;
				}
			}
			else
			{
				if (item.Properties.Accessory.AttackPoints > 0)
				{
					AttackBonus -= item.Properties.Accessory.AttackPoints;
				}

				if (item.Properties.Accessory.Movespeed > 0)
				{
					_moveSpeedBonus -= item.Properties.Accessory.Movespeed;
				}

				if (item.Properties.Accessory.HealthRegeneration > 0)
				{
					RegenerationValue -= item.Properties.Accessory.HealthRegeneration;
				}

				if (item.Properties.Accessory.DefencePoints > 0)
				{
					DefenceBonus -= item.Properties.Accessory.DefencePoints;
				}

				if (item.Properties.Accessory.Health > 0)
				{
					HealthBonus -= item.Properties.Accessory.Health;
					_owner.StatsController.IncreaseMaxHealth(-item.Properties.Accessory.Health);
				}

				if (item.Properties.Accessory.ChaseRangeMultiplier < 1f)
				{
					ChaseRangeMultiplier /= item.Properties.Accessory.ChaseRangeMultiplier;
				}

				if (item.Properties.Accessory.AccessoryType == AccessoryType.RingOfDoubleJump)
				{
					IsDoubleJump = false;
					JumpHeight -= item.Properties.Accessory.JumpHeight;
				}
			}
		}

		/// <summary>
		/// Called from outside once the regeneration timer reset has been handled.
		/// </summary>
		public void DiscardRegenerationTimeReset() { RegenerationTimeReset = false; }
	}
}
