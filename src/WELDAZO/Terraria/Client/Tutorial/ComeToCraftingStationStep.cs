/*
 * Completes once the player stands grounded within 3 units of a nearby tile belonging to the given
 * crafting station. Start locates that tile once and checks the condition immediately, completing
 * without subscribing if it is already met. Otherwise it points the arrow at the tile and
 * re-checks on every world position change. Start sets the description text itself instead of
 * calling base.Start.
 */
using Terraria.Enums;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Helpers;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Client.Tutorial
{
    public class ComeToCraftingStationStep : TutorialStepBase
    {
        private CraftingStation _craftingStation;
        /// <summary>
        /// Found once in Start and reused by every position check. It holds Vector2i.Zero when no
        /// matching tile was within scan range.
        /// </summary>
        private Vector2i _targetPosition;

        public ComeToCraftingStationStep(TutorialController tutorialController, TutorialUITarget tutorialUiTarget, string description, CraftingStation craftingStation)
            : base(tutorialController, tutorialUiTarget, description)
        {
            _craftingStation = craftingStation;
        }

        public override void Start()
        {
            TutorialController.DescriptionText.text = Description;
            _targetPosition = GetCraftingStationPosition(_craftingStation);

            // Completion requires both conditions, so a player who reaches the spot while airborne
            // is not counted until a later position change finds them grounded.
            if (Vector2i.Distance(TutorialController.Player.CurrentPosWorld, _targetPosition) < 3 && TutorialController.Player.PlayerController.MovementController.IsGrounded)
            {
                RaiseComplete();
                return;
            }

            TutorialController.Player.WorldPositionChanhged += OnWorldPositionChanged;

            // The offset (0.5, 1.5) aims at the cell's centre horizontally and one and a half
            // units up.
            TutorialController.Arrow.SetWorldTarget(_targetPosition.ToV2() + new Vector2(0.5f, 1.5f));
            TutorialController.Arrow.Enable();
        }

        public override void Skip()
        {
            TutorialController.Player.WorldPositionChanhged -= OnWorldPositionChanged;
            base.Skip();
        }

        private void OnWorldPositionChanged(IEntity arg1, Vector2i oldPos, Vector2i newPos)
        {
            if (Vector2i.Distance(TutorialController.Player.CurrentPosWorld, _targetPosition) < 3 && TutorialController.Player.PlayerController.MovementController.IsGrounded)
            {
                TutorialController.Player.WorldPositionChanhged -= OnWorldPositionChanged;
                RaiseComplete();
            }
        }

        /// <summary>
        /// Scans a 21 by 21 square centred on the player, x from -10 to 10 in the outer loop and y
        /// inside it. It returns the first match, so the leftmost column wins, and within a column
        /// the lowest y wins.
        /// </summary>
        private Vector2i GetCraftingStationPosition(CraftingStation craftingStation)
        {
            var scanRange = 10;

            for (int x = -scanRange; x <= scanRange; x++)
            {
                for (int y = -scanRange; y <= scanRange; y++)
                {
                    var pos = new Vector2i(TutorialController.Player.CurrentPosWorld.x + x, TutorialController.Player.CurrentPosWorld.y + y);
                    if (TutorialController.MainInstance.World.GetTileData(pos).TileSettings().CraftingStation == craftingStation)
                    {
                        return pos;
                    }
                }
            }

            // When nothing matches, the world origin is returned and used as the target.
            return Vector2i.Zero;
        }
    }
}
