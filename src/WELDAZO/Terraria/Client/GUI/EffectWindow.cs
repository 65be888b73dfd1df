/*
 * Shows a viewer for each consumable effect under this window's transform and disposes that viewer
 * when it reports that its effect is finished.
 */
using Terraria.Enums;
using WELDAZO.Terraria.Effects;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;

namespace WELDAZO.Terraria.Client.GUI
{
    public class EffectWindow : MonoBehaviour
    {
        public void AddEffect(Consumable consumable)
        {
            // Consumables that are disposed or carry no buff get no viewer.
            if (consumable.Disposed || consumable.Properties.BuffId == BuffId.None)
            {
                return;
            }

            var viewer = Main.Instance.PoolManager.GetEffectViewer();
            viewer.transform.SetParent(transform, false);
            viewer.EffectFinished += OnEffectFinished;
            viewer.Init(consumable);
        }

        private void OnEffectFinished(EffectViewer viewer)
        {
            // Unsubscribes first so the disposed viewer keeps no reference to this window's
            // handler.
            viewer.EffectFinished -= OnEffectFinished;
            viewer.Dispose();
        }
    }
}
