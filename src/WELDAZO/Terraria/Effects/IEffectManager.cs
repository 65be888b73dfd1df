/*
 * Declares the set of Consumable effects a creature carries, reached through
 * ILivingCreature.EffectManager. Apply adds an effect from an Item or a Consumable and returns a
 * bool. Remove and HasEffect work by BuffId, Deserialize loads a list in bulk, and OnTick takes
 * the tick count. The getters expose movement, attack, regeneration, defence, health, mana,
 * chase-range and jump modifiers. EffectActivated and EffectDeactivated each pass a Consumable.
 */
using System.Collections.Generic;
using WELDAZO.Terraria.Items;

namespace WELDAZO.Terraria.Effects
{
    public interface IEffectManager
    {
        List<Consumable> Effects { get; }
        event System.Action<Consumable> EffectActivated;
        event System.Action<Consumable> EffectDeactivated;

        float MoveSpeedBonus { get; }
        float AttackBonus { get; }
        float RegenerationValue { get; }
        int RegenerationBonus { get; }
        float BaseRegenerationFactor { get; }
        int RegenerationTimeBonus { get; }
        int RegenerationCounterCap { get; }
        bool RegenerationTimeReset { get; }
        bool PreventRegeneration { get; }
        float DefenceBonus { get; }
        float HealthBonus { get; }
        float ManaBonus { get; }
        float ChaseRangeMultiplier { get; }
        bool IsUmbrella { get; }
        bool IsDoubleJump { get; }
        float JumpHeight { get; }
        bool Apply(Item item);
        bool Apply(Consumable effect);
        void Remove(global::Terraria.Enums.BuffId effectID);
        bool HasEffect(global::Terraria.Enums.BuffId id);
        void Deserialize(List<Consumable> potions);
        void Dispose();
        void ResetEffects();
        void OnTick(long tick);
        /// <summary>
        /// Parameter order matters: the disarmed item comes first and the newly equipped one
        /// second, the same order TakeItemInHand uses for previous and now.
        /// </summary>
        void OnAccessoryEquiped(Item disarmed, Item equiped);
        void TakeItemInHand(Item previous, Item now);
        void DiscardRegenerationTimeReset();
    }
}
