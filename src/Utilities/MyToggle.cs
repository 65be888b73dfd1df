/*
 * Toggle that adds events for clicks and drags, plus an optional highlight image. A drag is
 * flagged in OnBeginDrag and reported finished from OnPointerUp, not OnEndDrag, so DragStarted,
 * Draged and DragFinished bracket one press. Moving the pointer off the control turns the
 * highlight off.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Utilities
{
    public class MyToggle : Toggle, IPointerUpHandler, IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        public event Action ToggleClicked = () => { };
        public event Action<PointerEventData> DragStarted = (a) => { };
        public event Action<PointerEventData> Draged = a => { };
        public event Action<PointerEventData> DragFinished = a => { };

        [SerializeField] private Image _selectableImage;
        private bool _isDraged;

        public override void OnPointerClick(PointerEventData eventData)
        {
            // Raised after the base handling, for every click that reaches this handler.
            base.OnPointerClick(eventData);
            ToggleClicked();
        }

        public void Highlight(bool highlight)
        {
            // Does nothing when no image is assigned.
            if (_selectableImage != null) _selectableImage.enabled = highlight;
        }

        void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
        {
            _isDraged = true;
            DragStarted(eventData);
        }

        /// <summary>
        /// Left empty, because the end of a drag is reported from OnPointerUp instead.
        /// </summary>
        void IEndDragHandler.OnEndDrag(PointerEventData eventData)
        {
        }

        void IDragHandler.OnDrag(PointerEventData eventData)
        {
            Draged(eventData);
        }

        void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            // The flag makes DragFinished fire only for a press that became a drag. It is reset so
            // that a later plain click does not report one.
            if (_isDraged)
            {
                _isDraged = false;
                DragFinished(eventData);
            }
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);
            Highlight(false);
        }
    }
}
