/*
 * Base for one parallax layer that Parallaxing drives. It scrolls by a frame delta, clamps to
 * vertical limits, fades, copies positions during a crossfade and takes a static light value.
 */
using UnityEngine;

namespace WELDAZO.Terraria.Client.Parallax {
	public abstract class ParallaxElement : MonoBehaviour {
		#region protected_constants
		protected const float CameraVerticalSize = 40f;
		#endregion

		#region Properties
		public abstract Vector2 Position { get; }
		#endregion

		/// <summary>
		/// pos is the camera movement since the previous update and playerPosY the current camera
		/// height; the speeds come from the layer's ParallaxLayerData.
		/// </summary>
		public abstract void Scroll(Vector2 pos, float playerPosY, float horizontalSpeed, float verticalSpeed);

		public abstract void SetAlpha(float alpha);

		public abstract void SetMinLimit(float minY);
		public abstract void SetMaxLimit(float maxY);
		public abstract void SetPosition(Vector2 position);
		public abstract void SetStaticLight(Vector4 blockLight);
	}
}
