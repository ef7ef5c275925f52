// Stand-in for the UniClipboard plug-in (the device clipboard): holds the text in memory.
public static class UniClipboard
{
    static string s_text = string.Empty;

    public static void SetText(string text) { s_text = text ?? string.Empty; System.Console.WriteLine("[Clipboard] " + s_text); }
    public static string GetText() { return s_text; }
}
