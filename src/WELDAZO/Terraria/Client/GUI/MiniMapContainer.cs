/*
 * Lets the player pan a scaled minimap inside a fixed viewport. Show and PinchZoom set a uniform
 * scale and centre the map on the player, while the drag handlers move it by the pointer's offset
 * from where the drag began. Every new position is clamped between bounds derived from both rects
 * and the current scale.
 */
namespace WELDAZO.Terraria.Client.GUI
{
    using UnityEngine;
    using UnityEngine.EventSystems;
    using global::Utilities;

    public class MiniMapContainer : UIBehaviour, IBeginDragHandler, IDragHandler
    {
        [SerializeField] private RectTransform _dragArea;
        [SerializeField] private RectTransform _dragObject;

        private Vector2 _originalLocalPointerPosition;
        private Vector3 _originalPanelLocalPosition;

        private bool _isDragging;

        public bool Enabled
        {
            get;
            set;
        }

        /// <summary>
        /// With the viewport spanning -100..100 and the map -200..200 at scale 1, this bound is 100
        /// - 200 = -100 and the next one is -100 + 200 = 100, so the map slides 100 units either
        /// way before an edge enters the view.
        /// </summary>
        private Vector3 _minPosition => this._dragArea.rect.max - this._dragObject.rect.max * (Vector2)this._dragObject.localScale;
        
        private Vector3 _maxPosition => this._dragArea.rect.min - this._dragObject.rect.min * (Vector2)this._dragObject.localScale;

        public void Show(Vector2i playerWorldPos, float scale)
        {
            this._dragObject.localScale = new Vector3(scale, scale, scale);

            this.AdjustCentre(playerWorldPos);
        }

        public void PinchZoom(float scale, Vector2i playerWorldPos)
        {
            this._dragObject.localScale = new Vector3(scale, scale, scale);

            this.AdjustCentre(playerWorldPos);
        }    

        public void OnBeginDrag(PointerEventData data)
        {
            // Only a single touch or mouse drag starts panning, so a two-finger pinch does not
            // move the map.
            if (this.Enabled && Input.touchCount <= 1)
            {
                this._originalPanelLocalPosition = this._dragObject.localPosition;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(this._dragArea, data.position, data.pressEventCamera, out this._originalLocalPointerPosition);
                this._isDragging = true;
            }
        }

        public void OnDrag(PointerEventData data)
        {
            if (this.Enabled && this._isDragging && Input.touchCount <= 1)
            {
                Vector2 localPointerPosition;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(
                    this._dragArea, data.position, data.pressEventCamera, out localPointerPosition);
                // The offset is added to the position saved when the drag began rather than summed
                // per event, so the map follows the pointer without drift.
                Vector3 offsetToOriginal = localPointerPosition - this._originalLocalPointerPosition;

                var x = Mathf.Clamp(this._originalPanelLocalPosition.x + offsetToOriginal.x, this._minPosition.x, this._maxPosition.x);
                var y = Mathf.Clamp(this._originalPanelLocalPosition.y + offsetToOriginal.y, this._minPosition.y, this._maxPosition.y);
                this._dragObject.localPosition = new Vector3(x, y, this._dragObject.localPosition.z);
            }
            else
            {
                // Losing the enabled state or gaining a second touch ends the drag until a new one
                // begins.
                this._isDragging = false;
            }
        }

        private void AdjustCentre(Vector2i playerWorldPos)
        {
            // Treats the player position as map-local units and negates it after scaling, so
            // player (50, 20) at scale 2 gives (-100, -40) before clamping.
            var offset = new Vector3(-playerWorldPos.x * this._dragObject.localScale.x, -playerWorldPos.y * this._dragObject.localScale.y);

            var x = Mathf.Clamp(offset.x, this._minPosition.x, this._maxPosition.x);
            var y = Mathf.Clamp(offset.y, this._minPosition.y, this._maxPosition.y);
            this._dragObject.localPosition = new Vector3(x, y, this._dragObject.localPosition.z);
        }
    }
}
