// Stand-in for the NGUI plug-in's widgets, panels and helpers: they hold the values the game sets on them; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    public Color color = Color.white;
    public int width = 100;
    public int height = 100;
    public int depth;

    public float alpha { get { return color.a; } set { color.a = value; } }
    public GameObject cachedGameObject { get { return gameObject; } }
    public Transform cachedTransform { get { return transform; } }
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
    public Font trueTypeFont;
}

public class UISpriteData
{
    public string name;
    public int width;
    public int height;
    public int paddingLeft;
    public int paddingRight;
    public int paddingTop;
    public int paddingBottom;
}

public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    public UISpriteData GetSprite(string name)
    {
        return spriteList.Find(s => s.name == name);
    }
}

public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public string spriteName = string.Empty;
    public float fillAmount = 1f;

    public UISpriteData GetAtlasSprite()
    {
        return atlas != null ? atlas.GetSprite(spriteName) : null;
    }

    // Sizes the sprite to its atlas entry, padding included, when the atlas has one.
    public void MakePixelPerfect()
    {
        UISpriteData sd = GetAtlasSprite();
        if (sd == null) return;
        width = sd.width + sd.paddingLeft + sd.paddingRight;
        height = sd.height + sd.paddingTop + sd.paddingBottom;
    }
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UIPanel : MonoBehaviour
{
    public int depth;
    public int sortingOrder;
    public float alpha = 1f;

    public void UpdateAnchors() { }
}

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
    public UIPanel panel { get { return GetComponent<UIPanel>(); } }

    // Nothing is drawn, so the content never lies outside the panel.
    public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical) { return false; }
}

/// <summary>Lays its children out in cells: row by row (Horizontal) or column by column (Vertical), maxPerLine to a line (0: one line).</summary>
public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;

    void Start() { Reposition(); }

    public void Reposition()
    {
        int i = 0;
        foreach (Transform child in transform)
        {
            if (hideInactive && !child.gameObject.activeSelf) continue;
            int line = maxPerLine > 0 ? i / maxPerLine : 0;
            int pos = maxPerLine > 0 ? i % maxPerLine : i;
            float z = child.localPosition.z;
            child.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * pos, -cellHeight * line, z)
                : new Vector3(cellWidth * line, -cellHeight * pos, z);
            i++;
        }
    }
}

public class UIProgressBar : MonoBehaviour
{
    [SerializeField] float mValue = 1f;

    public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }

    public void Set(float value, bool notify = true) { this.value = value; }
}

/// <summary>A text field: its label shows the value, or the default text while the value is empty.</summary>
public class UIInput : MonoBehaviour
{
    public UILabel label;
    [SerializeField] string mValue = string.Empty;
    [SerializeField] string mDefaultText = string.Empty;

    public string value { get { return mValue; } set { mValue = value ?? string.Empty; ShowOnLabel(); } }
    public string defaultText { get { return mDefaultText; } set { mDefaultText = value ?? string.Empty; ShowOnLabel(); } }

    void ShowOnLabel()
    {
        if (label) label.text = mValue.Length > 0 ? mValue : mDefaultText;
    }
}

/// <summary>A button: a click calls the delegates of its onClick list.</summary>
public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
}

public class UIRoot : MonoBehaviour
{
    static readonly List<UIRoot> s_list = new List<UIRoot>();

    public int manualHeight = 1280;

    void OnEnable() { s_list.Add(this); }

    void OnDisable() { s_list.Remove(this); }

    public static void Broadcast(string funcName)
    {
        foreach (UIRoot root in s_list.ToArray())
        {
            if (root) root.BroadcastMessage(funcName, SendMessageOptions.DontRequireReceiver);
        }
    }
}

public class UICamera : MonoBehaviour
{
    /// <summary>The game turns touches off with this while an effect or transition plays; taps should be refused while it is false.</summary>
    public static bool ValidTouch = true;
}

public static class RealTime
{
    public static float time { get { return Time.unscaledTime; } }
    public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}

public static class NGUIText
{
    public const int GlyphWidth = 10;
    public const int LineHeight = 20;

    public static int rectWidth = 1000000;
    public static int rectHeight = 1000000;

    public static Vector2 CalculatePrintedSize(string text)
    {
        int width = 0;
        string[] lines = (text ?? string.Empty).Split('\n');
        foreach (string line in lines) width = Mathf.Max(width, line.Length * GlyphWidth);
        return new Vector2(width, lines.Length * LineHeight);
    }

    public static bool WrapText(string text, out string finalText, bool keepCharCount)
    {
        int perLine = Mathf.Max(1, rectWidth / GlyphWidth);
        int maxLines = Mathf.Max(1, rectHeight / LineHeight);
        var lines = new List<string>();
        foreach (string line in (text ?? string.Empty).Split('\n'))
        {
            for (int i = 0; i < line.Length || i == 0; i += perLine)
                lines.Add(line.Substring(i, Mathf.Min(perLine, line.Length - i)));
        }
        bool fits = lines.Count <= maxLines;
        finalText = string.Join("\n", fits ? lines : lines.GetRange(0, maxLines));
        return fits;
    }
}

public static class NGUITools
{
    public static Vector2 screenSize { get { return new Vector2(Screen.width, Screen.height); } }

    /// <summary>The first T on the object or one of its parents, active or not.</summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
        {
            T found = t.GetComponent<T>();
            if (found != null) return found;
        }
        return null;
    }
}
