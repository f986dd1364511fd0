// Stand-in for NGUI's UILabel and NGUIText: a label keeps its text and settings; Wrap breaks text into
// lines of a fixed glyph width.
using System.Collections.Generic;
using UnityEngine;

public static class NGUIText
{
    public enum SymbolStyle { None, Normal, Colored }
}

public class UILabel : UIWidget
{
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

    const int GlyphWidth = 16;

    public string text = "";
    public int maxLineCount;
    public Overflow overflowMethod;
    public bool supportEncoding = true;
    public NGUIText.SymbolStyle symbolStyle = NGUIText.SymbolStyle.Normal;

    // Lines of width / GlyphWidth characters; false, with the lines that fit, when more than maxLineCount
    // lines (0: any number) are needed.
    public bool Wrap(string text, out string finalText)
    {
        int perLine = Mathf.Max(1, width / GlyphWidth);
        List<string> lines = new List<string>();
        foreach (string line in text.Split('\n'))
            for (int i = 0; i == 0 || i < line.Length; i += perLine)
                lines.Add(line.Substring(i, Mathf.Min(perLine, line.Length - i)));
        bool fits = maxLineCount <= 0 || lines.Count <= maxLineCount;
        if (!fits) lines.RemoveRange(maxLineCount, lines.Count - maxLineCount);
        finalText = string.Join("\n", lines);
        return fits;
    }
}
