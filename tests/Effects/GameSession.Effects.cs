/*
 * Player effect helpers: reset effects and stats, deal damage, and read effect timers and crossed
 * hotbar slots from the HUD by child object name.
 */
using System.Linq;
using Terraria.Enums;
using UnityEngine;
using UnityEngine.UI;
using WELDAZO.Terraria.Client.GUI;

namespace Terraria.Tests
{
    public sealed partial class GameSession
    {
        public void ClearEffects()
        {
            Player.EffectManager.ResetEffects();
            Player.StatsController.Restore();
            Step();
        }

        public void Hurt(float damage)
        {
            // Falling damage with a null source changes health without involving a creature.
            Player.ReceiveDamage(null, Vector2.zero, DamageType.Falling, damage, 0f);
        }

        public string[] ShownEffectTimes()
        {
            return Find<EffectWindow>().GetComponentsInChildren<EffectViewer>().Select(v => Label(v, "_timeText")).ToArray();
        }

        public bool SlotCrossed(int slot)
        {
            return Player.PlayerHud.HotbarViewer.GetSlot(slot).GetComponentsInChildren<Image>().Any(i => i.name == "_xMark");
        }
    }
}
