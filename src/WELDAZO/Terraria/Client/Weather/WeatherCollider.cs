/*
 * Holds one chunk's surface outline in an EdgeCollider2D, together with the chunk's world position
 * and its highest point, which are used to match and place weather. WeatherViewer creates a fixed
 * pool of these and fills them through UpdateCollider. Disable empties the points and resets
 * WorldPos to -32.
 */
using System.Collections.Generic;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Client.Weather
{
    [RequireComponent(typeof(EdgeCollider2D))]
    public class WeatherCollider : MonoBehaviour
    {
        private EdgeCollider2D _collider;

        public Vector1i WorldPos { get; private set; }
        public bool Active { get; private set; }
        public IReadOnlyList<Vector2> Points => _collider.points;
        public int MaxHeight { get; private set; }

        private void Awake()
        {
            // -32 is the reset value; WeatherViewer matches colliders to chunks by WorldPos, so a
            // reset collider matches only a chunk at that position.
            WorldPos = new Vector1i(-32);
            Active = false;
            _collider = GetComponent<EdgeCollider2D>();
        }

        public void SetActive(bool active)
        {
            Active = active;
        }
        
        public void UpdateCollider(Vector1i worldPos, List<Vector2> points, int maxHeight)
        {
            WorldPos = worldPos;
            MaxHeight = maxHeight;
            // ToArray copies the list, so the caller can clear and reuse it afterwards.
            _collider.points = points.ToArray();
        }

        public void Disable()
        {
            Active = false;
            WorldPos = new Vector1i(-32);

            // _collider is assigned in Awake; this check covers Disable being called before Awake
            // has run.
            if (_collider != null)
            {
                _collider.points = new Vector2[0];
            }
        }
    }
}
