// Stand-in for the NGUI plug-in's widgets: they hold the values the game sets on them; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    public int width = 100;
    public int height = 100;
    public int depth;
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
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

    public UISpriteData GetAtlasSprite()
    {
        return atlas != null ? atlas.GetSprite(spriteName) : null;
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
}
