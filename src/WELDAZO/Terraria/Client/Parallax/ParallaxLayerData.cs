/*
 * Settings for one layer in a biome set: the element, its scroll speeds, and two enum tags used
 * for limits and crossfade matching.
 */
using global::Terraria.Enums;

namespace WELDAZO.Terraria.Client.Parallax {
	[System.Serializable]
	public class ParallaxLayerData {
		public ParallaxElement Element;

		public float HorizontalSpeed;

		public float VerticalSpeed;

		/// <summary>
		/// Chooses the row of vertical limits Parallaxing applies to the element.
		/// </summary>
		public WorldLayer WorldLayer;
		/// <summary>
		/// Layers with the same value in the old and new biome sets are kept aligned during a
		/// crossfade.
		/// </summary>
		public global::Terraria.Enums.ParallaxLayer ParallaxLayer;
	}
}
