/*
 * Describes an ellipse in the XY plane, centred midway between two points and rotated so its long
 * axis runs from the first point toward the second. GetPointOnEllipse maps a parameter angle to a
 * point on this ellipse.
 */
using UnityEngine;

namespace Utilities
{
    public class Ellipse
    {
        private readonly float _alpha, _cx, _cy, _a, _b;
        private readonly Vector3 _f1, _f2;
        
        public Ellipse(Vector3 f1, Vector3 f2)
        {
            _f1 = f1;
            _f2 = f2;
            _alpha = Mathf.Atan2(_f2.y - _f1.y, _f2.x - _f1.x);
            _cx = (_f1.x + _f2.x) / 2;
            _cy = (_f1.y + _f2.y) / 2;
            // Semi-axes: for points 9 apart, a = (9 + 1) / 2 = 5 and b = min(5 / 2.5, 4) = 2. The
            // short semi-axis is capped at 4. The z of the inputs affects only this distance.
            _a = (Vector3.Distance(_f1, _f2) + 1) / 2;
            _b = Mathf.Min((_a / 2.5f), 4);
        }

        public Vector3 GetPointOnEllipse(float t)
        {
            var x = _a * Mathf.Cos(t);
            var y = _b * Mathf.Sin(t);
            // Rotates the axis-aligned point by alpha before moving it to the centre. For example,
            // t = 0 gives the point a units past the centre, toward the second point, with z
            // always 0.
            var xr = x * Mathf.Cos(-_alpha) + y * Mathf.Sin(-_alpha);
            var yr = -x * Mathf.Sin(-_alpha) + y * Mathf.Cos(-_alpha);
            xr += _cx;
            yr += _cy;
            return new Vector3(xr, yr, 0);
        }
    }
}
