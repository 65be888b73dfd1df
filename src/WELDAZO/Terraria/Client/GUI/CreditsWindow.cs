/*
 * An empty window type that adds nothing to the BaseWindow it inherits.
 */
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Client.GUI
{
    public class CreditsWindow : BaseWindow
    {
    }
}
