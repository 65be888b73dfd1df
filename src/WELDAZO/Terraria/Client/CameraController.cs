/*
 * Orthographic camera that follows the player each frame, clamped so the view stays inside the
 * world. It supports pinch zoom between a minimum and a maximum size, and the size is saved to
 * preferences when a pinch ends. Init must run first: it sets up the camera, restores the saved
 * size and snaps to the player, and before it LateUpdate does nothing.
 */
using System;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Input;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;

namespace WELDAZO.Terraria.Client
{
	[RequireComponent(typeof(Camera))]
	public class CameraController : MonoBehaviour
	{
		[SerializeField] private float _minCamSize = 6f;
		[SerializeField] private float _maxCamSize = 18f;
		[SerializeField] private float _defaultCamSize = 10f;
		[SerializeField] private float _zoomSpeed = 0.02f;

		private Camera _camera;
		private IPlayerClient _player;

		public event Action CamSizeChanged = () => { };

		public float CurrentCamSize => _camera.orthographicSize;
		/// <summary>
		/// Aspect ratio, width over height.
		/// </summary>
		public float ScreenFactor => (float) Screen.width / Screen.height;
		public bool IsMaxZoom => CurrentCamSize >= _maxCamSize;

		public void Init(IPlayerClient player, IInput input)
		{
			_camera = GetComponent<Camera>();
			_camera.orthographic = true;
			_player = player;
			float savedSize = Main.Instance.PrefsManager.CameraSizeComponent.Get();
			// A saved size of zero or less counts as none stored, so the default is used.
			SetCamSize(savedSize > 0 ? savedSize : _defaultCamSize);
			Follow();
		}

		public void PinchZoom(float delta, bool finished)
		{
			if (finished)
			{
				// The size is saved only at the end of a pinch, and the delta of that final call
				// is not applied.
				Main.Instance.PrefsManager.CameraSizeComponent.Set(CurrentCamSize);
				return;
			}

			// delta is scaled by _zoomSpeed, so a delta of 100 grows the half-height by 2.
			SetCamSize(CurrentCamSize + delta * _zoomSpeed);
		}

		private void LateUpdate()
		{
			if (_player != null && !_player.Disposed)
			{
				Follow();
			}
		}

		private void Follow()
		{
			var worldSize = Main.Instance.World.Size;
			// Orthographic size is half the view height, and half the width follows from the
			// aspect ratio.
			float halfHeight = CurrentCamSize;
			float halfWidth = CurrentCamSize * ScreenFactor;
			Vector2 target = _player.TrPosition;
			// Size 10 at 16:9 gives a half width of about 17.8, so in a world 100 wide x stays
			// within [17.8, 82.2]. If the world is narrower than the view, Max makes both bounds
			// equal and the camera sits at the half width.
			float x = Mathf.Clamp(target.x, halfWidth, Mathf.Max(halfWidth, worldSize.x - halfWidth));
			float y = Mathf.Clamp(target.y, halfHeight, Mathf.Max(halfHeight, worldSize.y - halfHeight));
			transform.position = new Vector3(x, y, transform.position.z);
		}

		private void SetCamSize(float size)
		{
			size = Mathf.Clamp(size, _minCamSize, _maxCamSize);
			// An unchanged size skips the CamSizeChanged event.
			if (Mathf.Approximately(size, _camera.orthographicSize))
			{
				return;
			}

			_camera.orthographicSize = size;
			CamSizeChanged();
		}
	}
}
