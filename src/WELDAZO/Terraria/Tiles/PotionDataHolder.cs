/*
 * Unity asset with the same layout as ConsumableDataHolder, reusing ConsumableDataImport rows and
 * replacing a null array with an empty one in OnEnable.
 */
using System;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles
{
    [Serializable]
    public class PotionDataHolder : ScriptableObject
    {
        [SerializeField] public ConsumableDataImport[] DataArray;

        [SerializeField] public string SheetName = string.Empty;

        [SerializeField] public string WorksheetName = string.Empty;

        private void OnEnable()
        {
            if (DataArray == null)
            {
                DataArray = new ConsumableDataImport[0];
            }
        }
    }
}
