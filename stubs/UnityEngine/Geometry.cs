// Stand-in for UnityEngine.Bounds, Rect, Ray and RangeInt (Unity engine absent): axis-aligned geometry.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Bounds keeps a center and half-size extents, so size reads and writes twice the extents;
    /// unlike Unity's Bounds, it has no == or != operators and no Encapsulate, SetMinMax or
    /// ClosestPoint.
    /// </summary>
    public struct Bounds : IEquatable<Bounds>
    {
        private Vector3 _center;
        private Vector3 _extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            _center = center;
            _extents = size * 0.5f;
        }

        public Vector3 center
        {
            get => _center;
            set => _center = value;
        }

        public Vector3 extents
        {
            get => _extents;
            set => _extents = value;
        }

        public Vector3 size
        {
            get => _extents * 2f;
            set => _extents = value * 0.5f;
        }

        public Vector3 min => _center - _extents;
        public Vector3 max => _center + _extents;

        public void Expand(float amount)
        {
            amount *= 0.5f;
            _extents += new Vector3(amount, amount, amount);
        }

        public bool Contains(Vector3 point)
        {
            Vector3 lo = min, hi = max;
            return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
        }

        public bool Intersects(Bounds other)
        {
            Vector3 lo = min, hi = max, olo = other.min, ohi = other.max;
            return lo.x <= ohi.x && hi.x >= olo.x && lo.y <= ohi.y && hi.y >= olo.y && lo.z <= ohi.z && hi.z >= olo.z;
        }

        public bool IntersectRay(Ray ray, out float distance)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            Vector3 lo = min, hi = max, o = ray.origin, d = ray.direction;
            for (int axis = 0; axis < 3; axis++)
            {
                float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z;
                float da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
                float la = axis == 0 ? lo.x : axis == 1 ? lo.y : lo.z;
                float ha = axis == 0 ? hi.x : axis == 1 ? hi.y : hi.z;
                if (Math.Abs(da) < 1E-12f)
                {
                    if (oa < la || oa > ha)
                    {
                        distance = 0f;
                        return false;
                    }
                    continue;
                }
                float t1 = (la - oa) / da, t2 = (ha - oa) / da;
                if (t1 > t2)
                    (t1, t2) = (t2, t1);
                near = Math.Max(near, t1);
                far = Math.Min(far, t2);
            }
            if (far < near || far < 0f)
            {
                distance = 0f;
                return false;
            }
            distance = near;
            return true;
        }

        public bool Equals(Bounds other) => _center.Equals(other._center) && _extents.Equals(other._extents);
        public override bool Equals(object obj) => obj is Bounds other && Equals(other);
        public override int GetHashCode() => _center.GetHashCode() ^ (_extents.GetHashCode() << 2);
        public override string ToString() => $"Center: {_center}, Extents: {_extents}";
    }

    /// <summary>
    /// Unlike Unity's Rect, xMin, yMin, xMax and yMax are read-only here, and there are no equality
    /// operators or Overlaps.
    /// </summary>
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public float xMin => x;
        public float yMin => y;
        public float xMax => x + width;
        public float yMax => y + height;
        public Vector2 min => new Vector2(xMin, yMin);
        public Vector2 max => new Vector2(xMax, yMax);
        public Vector2 size => new Vector2(width, height);
        public Vector2 center => new Vector2(x + width / 2f, y + height / 2f);

        public bool Contains(Vector2 point) => point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;

        public override string ToString() => $"(x:{x:F2}, y:{y:F2}, width:{width:F2}, height:{height:F2})";
    }

    public struct Ray
    {
        private Vector3 _direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            _direction = direction.normalized;
        }

        public Vector3 origin { get; set; }

        public Vector3 direction
        {
            get => _direction;
            set => _direction = value.normalized;
        }
    }

    public struct RangeInt
    {
        public int start;
        public int length;

        public RangeInt(int start, int length)
        {
            this.start = start;
            this.length = length;
        }

        public int end => start + length;
    }
}
