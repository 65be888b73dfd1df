/*
 * Base for debug panels, holding the player client that subclasses act on; Init must run before
 * they use it.
 */
using WELDAZO.Terraria.Entities;
using UnityEngine;

namespace WELDAZO.Terraria.Client.GUI
{
    public class DebugPanel : MonoBehaviour
    {
        protected IPlayerClient PlayerClient;

        public void Init(IPlayerClient playerClient)
        {
            PlayerClient = playerClient;
        }
    }
}
