/*
 * Tints a sprite to show whether something is in range and turns its GameObject on and off;
 * CachedTr holds the transform from Awake onward.
 */
using UnityEngine;

namespace WELDAZO.Terraria.Client
{
	public class GridController : MonoBehaviour
	{
		[SerializeField] private SpriteRenderer _renderer;
		[SerializeField] private Color _inRangeColor = Color.white;
		[SerializeField] private Color _outOfRangeColor = Color.red;

		public Transform CachedTr { get; private set; }

		private void Awake()
		{
			// CachedTr stays null until Awake runs.
			CachedTr = transform;
		}

		public void SetRange(bool inRange)
		{
			_renderer.color = inRange ? _inRangeColor : _outOfRangeColor;
		}

		public void Enable()
		{
			gameObject.SetActive(true);
		}

		public void Disable()
		{
			gameObject.SetActive(false);
		}
	}
}
