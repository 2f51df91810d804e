// Stand-in for the Unity engine's value types, maths, screen and input.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
  public struct Vector2
  {
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 operator *(Vector2 v, float d) => new Vector2(v.x * d, v.y * d);
  }

  public struct Vector3
  {
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
  }

  public static class Random
  {
    static readonly System.Random s_random = new System.Random();

    // A random point inside a circle of radius 1.
    public static Vector2 insideUnitCircle
    {
      get
      {
        double angle = s_random.NextDouble() * 2 * Math.PI;
        double radius = Math.Sqrt(s_random.NextDouble());
        return new Vector2((float)(radius * Math.Cos(angle)), (float)(radius * Math.Sin(angle)));
      }
    }
  }

  public static class Mathf
  {
    // Halves round to the even neighbour, as in the engine.
    public static float Round(float f) => MathF.Round(f, MidpointRounding.ToEven);
    public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
  }

  public struct Color
  {
    public float r, g, b, a;
    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
  }

  public struct Rect
  {
    public float x, y, width, height;
    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    public override string ToString() => $"(x:{x}, y:{y}, width:{width}, height:{height})";
  }

  public class RectOffset
  {
    public int top;
  }

  public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

  public enum KeyCode { None = 0, Equals = 61, F1 = 282 }

  public static class Screen
  {
    public static int width { get; set; } = 1920;
  }

  public static class Debug { }

  public static class Input
  {
    static readonly HashSet<KeyCode> s_pressed = new HashSet<KeyCode>();

    // For the host: the next GetKeyDown of this key answers true once.
    public static void Press(KeyCode key) => s_pressed.Add(key);
    /// <summary>
    /// In Unity every GetKeyDown of the key answers true throughout the frame it went down; here
    /// the first call takes the press, so a second check sees false and a press nobody checks waits
    /// for a later frame.
    /// </summary>
    public static bool GetKeyDown(KeyCode key) => s_pressed.Remove(key);
  }
}
