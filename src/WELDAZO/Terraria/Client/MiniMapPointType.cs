/*
 * Ten minimap marker kinds; None is the zero and default value.
 */
namespace WELDAZO.Terraria.Client
{
	public enum MiniMapPointType
	{
		None,
		Player,
		PlayerTomb,
		Guide,
		PotionSeller,
		DarkSpirit,
		MegaArcher,
		MegaSlime,
		MegaZombie,
		Wyvern
	}
}
