// Stand-in for the Unity engine's immediate-mode GUI: every control writes one line of text to
// GUILayout.Screen, and the host gives the input of the next frame with Click, Type and Slide.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
  public class GUIStyle
  {
    public int fontSize;
    public float fixedHeight;
    public float fixedWidth;
    public TextAnchor alignment;
    public RectOffset border = new RectOffset();
  }

  public class GUISkin
  {
    public GUIStyle box = new GUIStyle();
    public GUIStyle button = new GUIStyle();
    public GUIStyle horizontalSlider = new GUIStyle();
    public GUIStyle horizontalSliderThumb = new GUIStyle();
    public GUIStyle label = new GUIStyle();
    public GUIStyle textField = new GUIStyle();
    public GUIStyle toggle = new GUIStyle();
    public GUIStyle window = new GUIStyle();
  }

  public static class GUI
  {
    public delegate void WindowFunction(int id);
    public static GUISkin skin { get; } = new GUISkin();
    public static Color backgroundColor { get; set; }
    public static bool changed { get; set; }
    public static bool enabled { get; set; } = true;
  }

  public static class GUILayout
  {
    // The screen as text, one line a control; the host clears it before each frame.
    public static readonly List<string> Screen = new List<string>();

    static readonly List<(string label, int nth)> s_clicks = new List<(string, int)>();
    static readonly Dictionary<int, string> s_typed = new Dictionary<int, string>();
    static readonly Dictionary<int, float> s_slid = new Dictionary<int, float>();
    static readonly Dictionary<string, int> s_labels_drawn = new Dictionary<string, int>();
    static int s_text_fields_drawn;
    static int s_sliders_drawn;

    // For the host: the nth Button, Toggle or Toolbar tab drawn with that label is clicked.
    public static void Click(string label, int nth = 1) => s_clicks.Add((label, nth));
    // For the host: the nth TextField drawn takes the text, cut to its maximum length.
    public static void Type(int nth, string text) => s_typed[nth] = text;
    // For the host: the nth HorizontalSlider drawn moves to the value, held to its bounds.
    public static void Slide(int nth, float value) => s_slid[nth] = value;

    static bool Clicked(string label)
    {
      s_labels_drawn[label] = s_labels_drawn.GetValueOrDefault(label) + 1;
      return s_clicks.Remove((label, s_labels_drawn[label]));
    }

    // Draws the window, then drops the input that no control took. Input given while no window
    // is drawn waits for the next window.
    public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text)
    {
      s_labels_drawn.Clear();
      s_text_fields_drawn = 0;
      s_sliders_drawn = 0;
      Screen.Add($"{text} {screenRect}");
      func(id);
      s_clicks.Clear();
      s_typed.Clear();
      s_slid.Clear();
      return screenRect;
    }

    public static void BeginVertical() { }
    public static void EndVertical() { }
    public static void BeginHorizontal() { }
    public static void EndHorizontal() { }
    public static void Space(float pixels) { }
    public static void FlexibleSpace() { }
    public static void Box(string text) => Screen.Add(text);
    public static void Label(string text) => Screen.Add(text);

    public static bool Button(string text)
    {
      Screen.Add(GUI.enabled ? $"[Button] {text}" : $"[Button] {text} (disabled)");
      bool clicked = Clicked(text) && GUI.enabled;
      if (clicked) GUI.changed = true;
      return clicked;
    }

    public static bool Toggle(bool value, string text)
    {
      if (Clicked(text))
      {
        value = !value;
        GUI.changed = true;
      }
      Screen.Add($"[{(value ? "x" : " ")}] {text}");
      return value;
    }

    public static string TextField(string text) => TextField(text, int.MaxValue);

    public static string TextField(string text, int maxLength)
    {
      int nth = ++s_text_fields_drawn;
      if (s_typed.Remove(nth, out string typed))
      {
        typed = typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
        if (typed != text) GUI.changed = true;
        text = typed;
      }
      Screen.Add($"[Text {nth}] {text}");
      return text;
    }

    public static float HorizontalSlider(float value, float leftValue, float rightValue)
    {
      int nth = ++s_sliders_drawn;
      if (s_slid.Remove(nth, out float slid))
      {
        slid = Mathf.Clamp(slid, leftValue, rightValue);
        if (slid != value) GUI.changed = true;
        value = slid;
      }
      Screen.Add($"[Slider {nth}] {value} ({leftValue}..{rightValue})");
      return value;
    }

    public static int Toolbar(int selected, string[] texts)
    {
      for (int i = 0; i < texts.Length; i++)
      {
        if (Clicked(texts[i]) && i != selected)
        {
          selected = i;
          GUI.changed = true;
        }
      }
      string[] shown = (string[])texts.Clone();
      shown[selected] = $"*{shown[selected]}*";
      Screen.Add("[Tabs] " + string.Join(" ", shown));
      return selected;
    }
  }
}
