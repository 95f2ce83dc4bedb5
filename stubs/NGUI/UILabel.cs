// Stand-in for NGUI's UILabel, NGUIText.Alignment and UIFont (global namespace). Text is measured
// with a fixed glyph width of half the font size, wrapped at the label's width.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely }

    string mText = "";

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }

    public int fontSize = 16;
    public FontStyle fontStyle;
    public int spacingY;
    /// <summary>0 means no limit.</summary>
    public int maxLineCount;
    public Overflow overflowMethod = Overflow.ShrinkContent;
    public NGUIText.Alignment alignment = NGUIText.Alignment.Automatic;
    public UIFont bitmapFont;
    public Color gradientTop = Color.white;
    public Color gradientBottom = Color.white;

    /// <summary>The text as it fits: with ClampContent, what the lines hold.</summary>
    public string processedText
    {
        get
        {
            var lines = Wrap();
            int max = maxLineCount > 0 ? maxLineCount : int.MaxValue;
            if (overflowMethod == Overflow.ClampContent)
                max = Math.Min(max, Math.Max(1, (height + spacingY) / Math.Max(1, fontSize + spacingY)));
            if (lines.Count > max) lines.RemoveRange(max, lines.Count - max);
            return string.Join("\n", lines);
        }
    }

    public Vector2 printedSize
    {
        get
        {
            var lines = Wrap();
            int longest = 0;
            foreach (var l in lines) longest = Math.Max(longest, l.Length);
            return new Vector2(longest * fontSize * 0.5f, lines.Count * fontSize + (lines.Count - 1) * spacingY);
        }
    }

    List<string> Wrap()
    {
        int perLine = overflowMethod == Overflow.ResizeFreely ? int.MaxValue : Math.Max(1, (int)(width / (fontSize * 0.5f)));
        var lines = new List<string>();
        foreach (var para in mText.Split('\n'))
        {
            var rest = para;
            while (rest.Length > perLine)
            {
                int cut = rest.LastIndexOf(' ', perLine);
                if (cut <= 0) cut = perLine;
                lines.Add(rest.Substring(0, cut));
                rest = rest.Substring(cut).TrimStart(' ');
            }
            lines.Add(rest);
        }
        return lines;
    }
}

public static class NGUIText
{
    public enum Alignment { Automatic, Left, Center }
}

/// <summary>A bitmap font asset; labels only pass it along.</summary>
public class UIFont : MonoBehaviour { }
