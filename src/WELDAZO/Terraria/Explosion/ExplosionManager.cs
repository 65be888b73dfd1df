/*
 * Schedules fused TNT explosions and hands out ExplosionController instances from a pool, reusing
 * one that is not active and creating a new one otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.ServiceLocator;
using Utilities;

namespace WELDAZO.Terraria.Explosion
{
    public class ExplosionManager
    {
        private const float FuseTime = 3f;
        private const int DamagePerPower = 25;

        private readonly IMainInstance _mainInstance;
        private readonly List<ExplosionController> _controllers = new List<ExplosionController>();

        public ExplosionManager(IMainInstance mainInstance)
        {
            _mainInstance = mainInstance;
        }

        public void FuseTnt(Vector2i worldPos, IPlayer player, byte power)
        {
            // The tile id at fuse time is remembered, so the explosion is cancelled if that tile
            // changes before the fuse ends.
            ItemId tntId = _mainInstance.World.GetTileData(worldPos).TileId;
            Utils.DeferredCall(FuseTime, () =>
            {
                // After FuseTime, nothing happens if the game is no longer initialized or a
                // different tile now sits at the position.
                if (!_mainInstance.GameInitialized || _mainInstance.World.GetTileData(worldPos).TileId != tntId)
                {
                    return;
                }

                _mainInstance.BuildManager.Destroy(player, false, worldPos, true, true);
                // Power sets both the radius and the damage; for example, power 4 gives radius 4
                // and 100 damage.
                ActivateController().Explosion(worldPos.ToV2(), power * DamagePerPower, true, power, player);
            });
        }

        public ExplosionController ActivateController()
        {
            // The pool only grows: a controller is added only when every existing one is active.
            ExplosionController controller = _controllers.FirstOrDefault(c => !c.IsActive);
            if (controller == null)
            {
                controller = new ExplosionController(_mainInstance);
                _controllers.Add(controller);
            }

            controller.Activate();
            return controller;
        }
    }
}
