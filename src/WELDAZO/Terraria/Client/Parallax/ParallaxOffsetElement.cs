/*
 * Scrolls a background by sliding its material's texture offset horizontally and moving its
 * transform vertically within fixed bounds set in the inspector. Only Scroll and SetAlpha do any
 * work; the other overrides are empty.
 */
using WELDAZO.Terraria.Helpers;
using UnityEngine;

namespace WELDAZO.Terraria.Client.Parallax
{
	public class ParallaxOffsetElement : ParallaxElement
	{
		public override Vector2 Position => _renderer.material.mainTextureOffset;

		[SerializeField]
		private MeshRenderer _renderer;
		[SerializeField]
		private float _sizeY = 60f;
		[SerializeField]
		private float _minY = 800f;
		[SerializeField]
		private float _maxY = 1100f;

		private Vector2 _offset;

		public override void Scroll(Vector2 pos, float playerPosY, float horizontalSpeed, float verticalSpeed)
		{
			_offset.x += pos.x * horizontalSpeed;
			// The offset is pulled back by 1 at most once per call, which keeps it near the [-1,
			// 1] range as scrolling adds up.
			if (_offset.x > 1f)
			{
				_offset.x -= 1;
			}
			else if (_offset.x < -1f)
			{
				_offset.x += 1;
			}

			// Horizontal
			_renderer.material.mainTextureOffset = _offset;

			// Vertical
			if (playerPosY > _maxY - 20)
			{
				playerPosY = _maxY - 20;
			}

			if (playerPosY < _minY + 20)
			{
				playerPosY = _minY + 20;
			}

			// Player y is clamped 20 units inside the bounds, then mapped linearly around their
			// midpoint. With the defaults 800, 1100 and 60 the scale is 240/260, so a player at
			// 1080 puts the layer at 950 + 130*240/260 = 1070.
			float globalSize = _maxY - _minY - 40; // y2 - y1
			float localSize = _maxY - _minY - _sizeY; // y2' - y1'

			float scale = localSize / globalSize; // k = (y2' - y1') / (y2 - y1) 

			float globalPos = (_maxY + _minY) / 2f; //  y = (y2 + y1) / 2
			float localPosOffset = playerPosY - globalPos; // y' = py - y
			float localPos = localPosOffset * scale; // ky'

			var pos1 = transform.position;
			pos1.y = globalPos + localPos;
			transform.position = pos1;
		}

		public override void SetAlpha(float alpha)
		{
			var color = _renderer.material.color;
			color.a = alpha;
			_renderer.material.color = color;
		}

		/// <summary>
		/// The limits come only from the serialized fields, so calls here change nothing.
		/// </summary>
		public override void SetMinLimit(float minY)
		{
		}

		public override void SetMaxLimit(float maxY)
		{
		}

		public override void SetPosition(Vector2 offset)
		{
		}

		public override void SetStaticLight(Vector4 blockLight)
		{
		}
	}
}
