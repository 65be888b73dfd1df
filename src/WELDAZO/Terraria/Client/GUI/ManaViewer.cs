/*
 * Mana icon that adds nothing to HeartViewer.
 */
namespace WELDAZO.Terraria.Client.GUI
{
	public class ManaViewer : HeartViewer
	{ }
}
