/*
 * Shows a magnified view of a world point in a square viewport near the top of the screen through
 * a second camera. The viewport sits to the left of the point's screen position, or to its right
 * when there is no room, and is lowered while an ad banner is shown. Init must pass the main
 * camera and world size before the first LateUpdate while active, and SetPosition supplies the
 * point each frame. Four line renderers draw a black frame around the viewport. Their local
 * corners are recalculated whenever the main camera size changes, and LateUpdate moves their
 * parent along with the viewport.
 */
namespace WELDAZO.Terraria {
	using WELDAZO.Terraria.Client;
	using WELDAZO.Terraria.Client.Advertising;
	using UnityEngine;

	public class MagnifyGlass : MonoBehaviour {

		#region inspector

		[SerializeField] private Camera _magnifyCamera;

		/// <summary>
		/// Used only when the main camera is orthographic; a perspective main camera gets a third
		/// of its field of view instead.
		/// </summary>
		[SerializeField] private float _orthographicSize = 2.5f;

		[SerializeField] private GameObject _magnifyBorders;

		#endregion

		#region private fields

		/// <summary>
		/// Minimum distance, in world units, between the magnify camera's centre and the world
		/// edges.
		/// </summary>
		private readonly Vector2 _shiftSize = new Vector2(3f, 2f);

		private float _originX;

		private float _originY;
		private float _mgWidth;

		private float _mgHeight;

		/// <summary>
		/// Stored in screen space, converted by SetPosition from a world point.
		/// </summary>
		private Vector3 _magnifyGlassPosition;

		private bool _isActive;

		private CameraController _mainCamera;

		private LineRenderer _leftBorder;

		private LineRenderer _topBorder;

		private LineRenderer _rightBorder;

		private LineRenderer _bottomBorder;

		private Vector2 _worldSize;

		#endregion

		#region monobehaviour

		private void Start() {
			CreateMagnifyGlass();
		}

		private void LateUpdate() {
			if (!_isActive) {
				return;
			}

			// Viewport x comes from GetX; y places its top at the screen top, minus the banner
			// offset.
			_magnifyCamera.pixelRect = new Rect(GetX(_magnifyGlassPosition.x), GetYPosition() - BannerOffset(), _mgWidth, _mgHeight);

			var newPos = GetWorldPosition(_magnifyGlassPosition);

			// Clamping keeps the view inside the world, and z = -10 puts the camera in front of
			// the scene.
			newPos = new Vector3(
				Mathf.Clamp(newPos.x, _shiftSize.x, _worldSize.x - _shiftSize.x),
				Mathf.Clamp(newPos.y, _shiftSize.y, _worldSize.y - _shiftSize.y),
				-10f);

			_magnifyCamera.transform.position = newPos;

			// Border centre is the viewport centre in screen space, converted with depth 10 like
			// the corners.
			_magnifyBorders.transform.position = GetWorldPosition(new Vector3(
				GetX(_magnifyGlassPosition.x) + _mgWidth / 2f,
				Screen.height - _mgHeight / 2f - BannerOffset(), 10f));
		}

		#endregion

		#region public

		public void Init(CameraController cam, Vector2 worldSize) {
			_mainCamera = cam;
			_mainCamera.CamSizeChanged += OnMainCamSizeChanged;
			_worldSize = worldSize;
		}

		public void Enable() {
			_isActive = true;
			_magnifyCamera.gameObject.SetActive(_isActive);
		}

		public void Disable() {
			_isActive = false;
			_magnifyCamera.gameObject.SetActive(_isActive);
		}

		public void SetPosition(Vector3 pos) {
			_magnifyGlassPosition = Camera.main.WorldToScreenPoint(pos);
		}

		#endregion

		#region private

		/// <summary>
		/// Puts the viewport 50 px left of x, or 50 px right when it would cross the left edge.
		/// With mgWidth 320, x = 300 gives 350 and x = 1000 gives 630.
		/// </summary>
		private float GetX(float x) {
			var shift = 50;
			return x - _mgWidth - shift < 0
				? x + shift
				: x - _mgWidth - shift;
		}

		private void OnMainCamSizeChanged() {
			RecalcBorderPositions();
		}

		private float GetYPosition() {
			return Screen.height - _mgHeight;
		}

		private float BannerOffset() {
			if (AdvertisingController.Instance.IsBannerShown == false) {
				return 0f;
			}
			
			//плавная анимация выезжания баннера мешает корректному определению высоты баннера. 
			//Поэтому необходимо добавить резерв, чтобы при любой длительности анимации 
			//компонент содержал в себе полное представление баннера
			return (AdvertisingController.Instance.BannerSize * 1.6f);
		}

		/// <summary>
		/// Width and height both use Screen.width / 6, so the viewport is square. The camera starts
		/// hidden in the screen centre until Enable.
		/// </summary>
		private void CreateMagnifyGlass() {
			_mgWidth = Screen.width / 6f;
			_mgHeight = Screen.width / 6f;

			_originX = Screen.width / 2f - _mgWidth / 2f;
			_originY = Screen.height / 2f - _mgHeight / 2f;

			_magnifyCamera.gameObject.SetActive(false);
			_magnifyCamera.pixelRect = new Rect(_originX, _originY, _mgWidth, _mgHeight);
			_magnifyCamera.transform.position = new Vector3(0f, 0f);

			if (Camera.main.orthographic) {
				_magnifyCamera.orthographic = true;
				_magnifyCamera.orthographicSize = _orthographicSize;
				CreateBorders();
				RecalcBorderPositions();
			} else {
				_magnifyCamera.orthographic = false;
				_magnifyCamera.fieldOfView = Camera.main.fieldOfView/3f;
				CreateBorders();
				RecalcBorderPositions();
			}
		}

		private void CreateBorders() {
			_magnifyBorders.transform.SetParent(transform);
			_leftBorder = GetLine("LeftBorder");
			_topBorder = GetLine("TopBorder");
			_rightBorder = GetLine("RightBorder");
			_bottomBorder = GetLine("BottomBorder");
		}

		/// <summary>
		/// Corners are taken relative to the main camera and stored as local line points, so moving
		/// _magnifyBorders moves the frame. Top and bottom lines reach 0.1 past each side to cover
		/// the corners of the 0.2 wide side lines. Rerun on camera size changes because the
		/// screen-to-world scale changes.
		/// </summary>
		private void RecalcBorderPositions() {
			var v1 = GetWorldPosition(new Vector3(_originX, _originY, 10f)) - Camera.main.transform.position;
			var v2 = GetWorldPosition(new Vector3(_originX, _originY + _mgHeight, 10f)) - Camera.main.transform.position;
			var v3 = GetWorldPosition(new Vector3(_originX + _mgWidth, _originY + _mgHeight, 10f)) - Camera.main.transform.position;
			var v4 = GetWorldPosition(new Vector3(_originX + _mgWidth, _originY, 10f)) - Camera.main.transform.position;
			v1.z = 1f;
			v2.z = 1f;
			v3.z = 1f;
			v4.z = 1f;

			_leftBorder.SetPosition(0, v1);
			_leftBorder.SetPosition(1, v2);
			_leftBorder.transform.SetParent(_magnifyBorders.transform, true);

			_topBorder.SetPosition(0, v2 + new Vector3(-0.1f, 0f, 0f));
			_topBorder.SetPosition(1, v3 + new Vector3(0.1f, 0f, 0f));
			_topBorder.transform.SetParent(_magnifyBorders.transform, true);

			_rightBorder.SetPosition(0, v4);
			_rightBorder.SetPosition(1, v3);
			_rightBorder.transform.SetParent(_magnifyBorders.transform, true);

			_bottomBorder.SetPosition(0, v1 + new Vector3(-0.1f, 0f, 0f));
			_bottomBorder.SetPosition(1, v4 + new Vector3(0.1f, 0f, 0f));
			_bottomBorder.transform.SetParent(_magnifyBorders.transform, true);
			if(Camera.main.orthographic)
				_magnifyCamera.orthographicSize = _orthographicSize;
			else 
				_magnifyCamera.fieldOfView = Camera.main.fieldOfView / 3f;

		}

		private LineRenderer GetLine(string name) {
			var lr = new GameObject(name).AddComponent<LineRenderer>();
			// Placed on the MagnifyBorders layer so cameras can include or exclude the frame by
			// layer.
			lr.gameObject.layer = LayerMask.NameToLayer("MagnifyBorders");

			lr.material = new Material(Shader.Find("Diffuse"));
			lr.positionCount = 2;
			lr.startWidth = 0.2f;
			lr.endWidth = 0.2f;
			lr.startColor = Color.black;
			lr.endColor = Color.black;
			// Points are local so the frame follows its parent's transform.
			lr.useWorldSpace = false;
			return lr;
		}

		/// <summary>
		/// In orthographic mode z is reset to the main camera's depth; in perspective mode
		/// screenPos.z sets the distance from the camera.
		/// </summary>
		private Vector3 GetWorldPosition(Vector3 screenPos) {
			Vector3 pos;
			if (Camera.main.orthographic) {
				pos = Camera.main.ScreenToWorldPoint(screenPos);
				pos.z = Camera.main.transform.position.z;
			} else {
				pos = Camera.main.ScreenToWorldPoint(screenPos);
			}

			return pos;
		}
		#endregion
	}
}
