/*
 * Lays four copies of one sprite segment side by side and moves them as a strip around a tracked
 * center. When the center passes half a segment width, the copy at one end moves to the other
 * side. Scroll adds player-driven parallax and Update adds a steady drift; both end in
 * UpdateSegmentsPosition, which alone writes segment positions, using the copies that Awake
 * creates.
 */
using WELDAZO.Terraria.Helpers;
using UnityEngine;

namespace WELDAZO.Terraria.Client.Parallax
{
	public class ParallaxTransformElement : ParallaxElement
	{
		protected const int SEGMENTS_COUNT = 4;

		public override Vector2 Position => _transform.localPosition;
		protected readonly Transform[] Segments = new Transform[SEGMENTS_COUNT];

		[SerializeField]
		private Transform _transform;
		[SerializeField]
		private float _unconditionalSpeed;
		[SerializeField]
		private bool _enableVerticalParallax = true;
		[SerializeField]
		private float _sizeX = 60f;
		[SerializeField]
		private float _sizeY = 60f;
		[SerializeField]
		private bool _hasTransitionLayer;

		private readonly SpriteRenderer[] _sprites = new SpriteRenderer[SEGMENTS_COUNT];
		private SpriteRenderer[] _transitions;
		private float _minY;
		private float _maxY;
		private Vector2 _offset;
		private Vector3 _center;
		private float _segmentOffset;
		private float _shift;
		protected float UnconditionalShift;

		public override void Scroll(Vector2 pos, float playerPosY, float horizontalSpeed, float verticalSpeed)
		{
			// A step wider than one segment counts as a jump and snaps the strip back to the
			// origin.
			if (Mathf.Abs(pos.x) > _sizeX)
			{
				SetPosition(Vector2.zero);
				_offset = Vector2.zero;
			}
			else
			{
				_offset = pos;
				// E.g. horizontalSpeed 0.5 and a step of 2 move the center by -1, while speed 1
				// leaves it still.
				_center += (horizontalSpeed - 1) * _offset.ToV3();
			}

			if (_enableVerticalParallax)
			{
				float localCenter = _minY + (_maxY - _minY) / 2f;
				// Limits 0 and 100 with _sizeY 60 put a player at 100 at 50 + 50*40/100 = 70; the
				// range must be nonzero, or the result is NaN.
				_center.y = localCenter + (playerPosY - localCenter) * (_maxY - _minY - _sizeY) / (_maxY - _minY);
			}

			UpdateSegmentsPosition(_center);
		}

		public override void SetAlpha(float alpha)
		{
			for (int i = 0; i < _sprites.Length; i++)
			{
				if (_sprites[i] == null)
				{
					continue;
				}

				var color = _sprites[i].color;
				color.a = alpha;
				_sprites[i].color = color;

				if (_hasTransitionLayer)
				{
					color = _transitions[i].color;
					color.a = alpha;
					_transitions[i].color = color;
				}
			}
		}

		public override void SetMinLimit(float minY)
		{
			_minY = minY;
		}

		public override void SetMaxLimit(float maxY)
		{
			_maxY = maxY;
		}

		public override void SetPosition(Vector2 offset)
		{
			var localPos = (Vector3)offset;

			_transform.localPosition = localPos;

			_center = localPos;
		}

		public override void SetStaticLight(Vector4 blockLight)
		{
			for (int i = 0; i < Segments.Length; i++)
			{
				if (_sprites[i] != null)
				{
					_sprites[i].material.SetVector("_BlockLight", blockLight);
				}
			}
		}

		protected virtual void Awake()
		{
			_shift = -_sizeX / 2f;
			for (int i = 0; i < SEGMENTS_COUNT; i++)
			{
				// Index 2 keeps the original transform and the other three are clones.
				Segments[i] = i == SEGMENTS_COUNT / 2 ? _transform : Instantiate(_transform.gameObject, _transform.parent).transform;

				Segments[i].localPosition += new Vector3((i - (float)SEGMENTS_COUNT / 2) * _sizeX + _shift, 0);
			}

			if (_hasTransitionLayer)
			{
				_transitions = new SpriteRenderer[SEGMENTS_COUNT];
			}

			for (int i = 0; i < SEGMENTS_COUNT; i++)
			{
				_sprites[i] = Segments[i].GetComponent<SpriteRenderer>();
				if (_hasTransitionLayer)
				{
					_transitions[i] = Segments[i].GetChild(0).GetComponent<SpriteRenderer>();
				}
			}

			_center = _transform.localPosition;
		}

		private void Update()
		{
			// The drift runs every frame, whether Scroll is called or not.
			float speed = _unconditionalSpeed * Time.deltaTime;
			_center.x += speed;
			UnconditionalShift += speed;

			UpdateSegmentsPosition(_center);
		}

		private void UpdateSegmentsPosition(Vector3 localPos)
		{
			var offset = localPos.x - _offset.x + _shift;

			float diff = offset - _segmentOffset;
			// At most one rotation happens per call. With _sizeX 60 and center x 61, diff is 31,
			// so Segments[3] moves to index 0 and _segmentOffset becomes 60. That segment lands at
			// x -119, while the others keep -59, 1 and 61.
			if (Mathf.Abs(diff) > _sizeX / 2f)
			{
				if (diff > 0)
				{
					var temp = Segments[3];
					for (int i = 3; i > 0; i--)
					{
						Segments[i] = Segments[i - 1];
					}
					Segments[0] = temp;
					_segmentOffset += _sizeX;
				}
				else
				{
					var temp = Segments[0];
					for (int i = 0; i < 3; i++)
					{
						Segments[i] = Segments[i + 1];
					}
					Segments[3] = temp;
					_segmentOffset -= _sizeX;
				}
			}

			// The literals 3 and 4 in this method assume SEGMENTS_COUNT is 4.
			for (int i = 0; i < 4; i++)
			{
				Segments[i].localPosition = new Vector3(localPos.x + (i - 2) * _sizeX - _segmentOffset, localPos.y, localPos.z);
			}
		}

		protected void AddShift(float shift)
		{
			UnconditionalShift += shift;
			_center.x += shift;
		}
	}
}
