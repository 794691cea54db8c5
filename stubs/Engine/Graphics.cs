// Stand-in for the Unity engine's math and graphics types: Color, vectors, Mathf, textures and
// materials. Plain data; nothing is drawn to a screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Color : IEquatable<Color>
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }

        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public static Color clear { get { return new Color(0, 0, 0, 0); } }

        public bool Equals(Color o) { return r == o.r && g == o.g && b == o.b && a == o.a; }
        public override bool Equals(object o) { return o is Color c && Equals(c); }
        public override int GetHashCode() { return HashCode.Combine(r, g, b, a); }
        /// <summary>
        /// Compares every channel exactly; Unity's Color equality is approximate, treating colors
        /// within a small epsilon as equal.
        /// </summary>
        public static bool operator ==(Color x, Color y) { return x.Equals(y); }
        public static bool operator !=(Color x, Color y) { return !x.Equals(y); }
        public override string ToString() { return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")"; }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public override string ToString() { return "(" + x + ", " + y + ")"; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Vector4
    {
        public float x, y, z, w;
        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ", " + w + ")"; }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;

        public static float Min(float a, float b) { return Math.Min(a, b); }
        public static float Max(float a, float b) { return Math.Max(a, b); }
        public static int Abs(int v) { return Math.Abs(v); }
        public static float Sqrt(float v) { return (float)Math.Sqrt(v); }
        public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
        public static float Ceil(float v) { return (float)Math.Ceiling(v); }
        public static int RoundToInt(float v) { return (int)Math.Round(v, MidpointRounding.ToEven); }
        public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
        public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        readonly Color[] pixels_;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels_ = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) pixels_[y * width + x] = color;
        }

        public Color GetPixel(int x, int y)
        {
            // Out-of-range coordinates are always clamped to the edge here; Unity clamps or
            // repeats them according to the texture's wrap mode.
            return pixels_[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        }

        public void SetPixels(Color[] colors) { Array.Copy(colors, pixels_, pixels_.Length); }
        /// <summary>
        /// Does nothing here; in Unity it uploads the changed pixels to the graphics card.
        /// </summary>
        public void Apply() { }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors_ = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats_ = new Dictionary<string, float>();
        readonly Dictionary<string, Vector4> vectors_ = new Dictionary<string, Vector4>();

        public Material() { color = Color.white; }

        public Texture mainTexture { get; set; }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetColor(string property, Color value) { colors_[property] = value; }
        public Color GetColor(string property) { return colors_.TryGetValue(property, out Color c) ? c : Color.clear; }
        public void SetFloat(string property, float value) { floats_[property] = value; }
        public float GetFloat(string property) { return floats_.TryGetValue(property, out float f) ? f : 0f; }
        public void SetVector(string property, Vector4 value) { vectors_[property] = value; }
        public Vector4 GetVector(string property) { return vectors_.TryGetValue(property, out Vector4 v) ? v : new Vector4(); }
    }
}
