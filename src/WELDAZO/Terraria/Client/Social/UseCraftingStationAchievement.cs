/*
 * Completes on a craft at one given crafting station, or after crafts at every station in a list.
 * Both public constructors run the private one, which subscribes to the craft manager's OnCraft.
 * The handler removes itself on success before raising the status change, and SetState(false)
 * removes it too. With CollectType.All, the stations still missing are the saved progress;
 * Serialize writes them and Deserialize reads them back at one byte per station.
 */
using System.Collections.Generic;
using System.Text;
using Terraria.Enums;
using WELDAZO.Terraria.Crafting;
using WELDAZO.Utilities;

namespace WELDAZO.Terraria.Client.Social
{
    public class UseCraftingStationAchievement : Achievement
    {
        private CraftingStation _conditionStation;
        /// <summary>
        /// Starts as an empty list, so the single-station constructor leaves it non-null. The list
        /// constructor replaces it with the caller's list, which then shrinks in place.
        /// </summary>
        private List<CraftingStation> _conditionStations = new List<CraftingStation>();
        private CollectType _collectType;
        private CraftManager _craftManager;

        private UseCraftingStationAchievement(string consoleId, CraftManager craftManager)
            : base(consoleId)
        {
            _craftManager = craftManager;
            craftManager.OnCraft += OnCrafted;
        }

        public UseCraftingStationAchievement(string consoleId, CraftManager craftManager, CraftingStation craftingStation)
            : this(consoleId, craftManager)
        {
            _conditionStation = craftingStation;
            _collectType = CollectType.Single;
        }

        public UseCraftingStationAchievement(string consoleId, CraftManager craftManager, List<CraftingStation> craftingStations, CollectType collectType)
            : this(consoleId, craftManager)
        {
            _conditionStations = craftingStations;
            _collectType = collectType;
            if (_collectType == CollectType.All)
            {
                // Reserves 4 bytes plus the id's UTF-8 length, a 4-byte count and one byte per
                // station. With seven stations and a 25-byte id that is 4+25+4+7 = 40.
                SerializationSize = 4 + Encoding.UTF8.GetBytes(Id).Length + 4 + _conditionStations.Count;
            }
        }

        public override void SetState(bool active)
        {
            base.SetState(active);
            if (!active)
            {
                _craftManager.OnCraft -= OnCrafted;
            }
        }

        public override bool Serialize(ref byte[] buffer, ref int offset)
        {
            // Only All mode has progress to save; the other modes return false without writing.
            if (_collectType == CollectType.All)
            {
                var serializedBase = base.Serialize(ref buffer, ref offset);
                if (!serializedBase)
                {
                    return false;
                }

                offset += ByteConverter.CopyToByteArray(_conditionStations.Count, buffer, offset);
                foreach (var conditionStation in _conditionStations)
                {
                    // Each station takes exactly one byte, which matches the size reserved in the
                    // constructor and the single byte read back in Deserialize.
                    buffer[offset] = (byte)conditionStation;
                    offset++;
                }
                return true;
            }
            return false;
        }

        public override bool Deserialize(byte[] buffer, ref int offset)
        {
            if (_collectType == CollectType.All)
            {
                var serializedBase = base.Deserialize(buffer, ref offset);
                if (!serializedBase)
                {
                    return false;
                }

                int count = 0;
                offset += ByteConverter.ByteArrayToInt(buffer, offset, ref count);
                // The saved stations replace the current list rather than being added to it.
                _conditionStations.Clear();
                for (int i = 0; i < count; i++)
                {
                    _conditionStations.Add((CraftingStation)buffer[offset]);
                    offset++;
                }
                return true;
            }
            return false;
        }


        /// <summary>
        /// The success flag is never checked, so a failed craft at a listed station counts the same
        /// as a successful one.
        /// </summary>
        private void OnCrafted(IRecipe recipe, bool success)
        {
            var condition = false;
            switch (_collectType)
            {
                case CollectType.Single:
                    if (_conditionStation == recipe.CraftingStation)
                    {
                        condition = true;
                    }
                    break;
                case CollectType.All:
                    if (_conditionStations.Contains(recipe.CraftingStation))
                    {
                        _conditionStations.Remove(recipe.CraftingStation);
                    }
                    // A list that is already empty, such as one read back with a zero count,
                    // completes on the next craft of any recipe.
                    if (_conditionStations.Count <= 0)
                    {
                        condition = true;
                    }
                    break;
            }

            if (condition)
            {
                _craftManager.OnCraft -= OnCrafted;
                RaiseStatusChanged();
            }
        }
    }
}
