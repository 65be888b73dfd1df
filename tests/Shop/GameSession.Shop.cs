/*
 * Session helpers for NPC and pickup tests. TalkTo walks the player to an NPC with the movement
 * joystick, clicks it and returns the window that opens. PickUp drops items on the player and
 * waits until the backpack count grows by the dropped amount.
 */
using System.Linq;
using NUnit.Framework;
using Terraria.Enums;
using UnityEngine;
using WELDAZO.Terraria.Client.GUI;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;

namespace Terraria.Tests
{
    public sealed partial class GameSession
    {
        public GuideWindow TalkTo(EntityId npcId)
        {
            // Single throws unless exactly one creature has this EntityId.
            ILivingCreature npc = Creatures.Single(c => c.EntityId == npcId);
            ETCJoystick joystick = Player.PlayerHud.MovementJoystick;
            StepUntil(() =>
            {
                float dx = npc.Bounds.center.x - Player.Bounds.center.x;
                // Each frame pushes the stick fully toward the NPC while more than 4 units away:
                // dx -6.5 gives -1, while dx 2.0 gives 0. The wait ends once the stick is at rest
                // and no other NPC overlaps the click box, so the click hits only this one.
                joystick.axisX.axisValue = Mathf.Abs(dx) > 4 ? Mathf.Sign(dx) : 0;
                return joystick.axisX.axisValue == 0 &&
                       Creatures.All(c => c == npc || c.Behavior != EntityBehavior.NPC || !c.Bounds.Intersects(ClickBox(npc)));
            }, $"the player beside the {npcId}, apart from the other NPCs");
            Vector2 at = npc.Bounds.center;
            // A click then a release at the NPC's centre, followed by one frame, must leave the
            // GuideWindow open.
            Player.PlayerController.OnClicked(at);
            Player.PlayerController.OnRelease(at);
            Step();
            GuideWindow window = Find<GuideWindow>();
            Assert.IsTrue(window.IsOpen, $"no window on talking to the {npcId}");
            return window;
        }

        public void PickUp(ItemId itemId, int count)
        {
            int before = Count(itemId);
            Main.Instance.DropManager.Drop(ItemSet.GetItemClone(itemId, count), Player.Bounds.center);
            StepUntil(() => Count(itemId) == before + count, $"{count} {itemId} picked up");
        }

        private static Bounds ClickBox(ILivingCreature npc)
        {
            // A unit box at the NPC centre converted to integer coordinates; it is the area
            // checked for other NPCs before clicking.
            return new Bounds(((Vector2)npc.Bounds.center).ToV2i().ToV3(), Vector3.one);
        }
    }
}
