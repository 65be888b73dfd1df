// Stand-in for UnityEngine.UI graphics and layout (Unity engine absent): state holders with Unity's class hierarchy.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        private Material _material;

        public Color color { get; set; } = Color.white;

        public Material material
        {
            // A missing material is replaced by a new material with no shader, one per graphic.
            // Unity returns the shared default UI material instead.
            get => _material ??= new Material((Shader)null);
            set => _material = value;
        }

        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        private float _fillAmount = 1f;

        public Sprite sprite { get; set; }
        public bool preserveAspect { get; set; }

        public float fillAmount
        {
            get => _fillAmount;
            set => _fillAmount = Mathf.Clamp01(value);
        }

        public void SetNativeSize()
        {
            if (sprite != null && rectTransform != null)
                rectTransform.sizeDelta = sprite.rect.size;
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Text : MaskableGraphic
    {
        private string _text = "";

        public string text
        {
            get => _text;
            set => _text = value ?? "";
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// All three drag handlers are empty, so dragging never moves any content as Unity's
        /// ScrollRect does.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }
    }

    public class VerticalLayoutGroup : LayoutGroup
    {
    }

    public class GraphicRaycaster : UIBehaviour
    {
    }
}
