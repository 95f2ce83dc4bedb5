// Stand-in for UnityEngine.Rect and Bounds: rectangles and axis-aligned boxes.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

        public float xMin { get { return x; } }
        public float yMin { get { return y; } }

        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height); }
    }

    public struct Bounds
    {
        Vector3 c, ext;

        public Bounds(Vector3 center, Vector3 size) { c = center; ext = size * 0.5f; }

        public Vector3 center { get { return c; } set { c = value; } }
        /// <summary>
        /// Read-only here: unlike Unity's Bounds.size, which can also be set, this stub gives no
        /// setter, so a size can only be given through the constructor or Encapsulate.
        /// </summary>
        public Vector3 size { get { return ext * 2f; } }
        public Vector3 min { get { return c - ext; } }
        public Vector3 max { get { return c + ext; } }

        void SetMinMax(Vector3 mn, Vector3 mx) { ext = (mx - mn) * 0.5f; c = mn + ext; }

        public void Encapsulate(Vector3 point) { SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point)); }

        public void Encapsulate(Bounds bounds) { Encapsulate(bounds.min); Encapsulate(bounds.max); }

        public void Expand(float amount) { ext += new Vector3(amount, amount, amount) * 0.5f; }

        public bool Intersects(Bounds b)
        {
            Vector3 amin = min, amax = max, bmin = b.min, bmax = b.max;
            return amin.x <= bmax.x && amax.x >= bmin.x && amin.y <= bmax.y && amax.y >= bmin.y && amin.z <= bmax.z && amax.z >= bmin.z;
        }

        public override string ToString() { return "Center: " + c + ", Extents: " + ext; }
    }
}
