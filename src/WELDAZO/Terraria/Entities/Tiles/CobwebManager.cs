/*
 * Counts movements through each cobweb position and destroys the cobweb through the build manager
 * after enough movements. It then removes that position's counter.
 */
using Utilities;
using System.Collections.Generic;
using WELDAZO.Terraria.ServiceLocator;
using Terraria.Enums;

namespace WELDAZO.Terraria.Entities.Tiles
{
    public class CobwebManager
    {
        private const int MaxCobwebIteractions = 90;
        private readonly IMainInstance _mainInstance;
        private readonly Dictionary<Vector2i, int> _iteractions = new();
        
        public CobwebManager(IMainInstance mainInstance)
        {
            _mainInstance = mainInstance;
        }
        
        public void MovementInCobweb(Vector2i worldPos)
        {
            if (_iteractions.TryGetValue(worldPos, out var value))
            {
                // Calls 1 to 90 store counts 1 to 90, so call 91 is the one that sees 90 and
                // destroys the cobweb. Removing the entry makes the next movement at that position
                // start again at 1.
                if (value == MaxCobwebIteractions)
                {
                    _mainInstance.BuildManager.Destroy(null, true, worldPos, true, true, ChunkletLayer.Main);
                    _iteractions.Remove(worldPos);
                    return;
                }

                _iteractions[worldPos] = value + 1;
                return;
            }
            
            _iteractions[worldPos] = 1;
        }
    }
}
