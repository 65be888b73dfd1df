// Stand-in for the Anima2D plugin (absent): sprite meshes drawn through the GameObject's renderer.
using UnityEngine;

namespace Anima2D
{
    public class SpriteMesh : ScriptableObject
    {
        public Sprite sprite { get; set; }
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class SpriteMeshInstance : MonoBehaviour
    {
        public SpriteMesh spriteMesh { get; set; }

        public Renderer cachedRenderer => GetComponent<Renderer>();

        public Material sharedMaterial
        {
            get => cachedRenderer.sharedMaterial ??= new Material((Shader)null);
            set => cachedRenderer.sharedMaterial = value;
        }

        public int sortingOrder
        {
            get => cachedRenderer.sortingOrder;
            set => cachedRenderer.sortingOrder = value;
        }
    }
}
