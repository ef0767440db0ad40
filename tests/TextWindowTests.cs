using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>F3 bsFontSprite (text, size, colour, shadow, width/height) and F4 bsTextWindow (lines typed out
/// at TextSpeed, pages, NextText/NextLine, auto advance, init).</summary>
public class TextWindowTests
{
    static bsFontSprite Font(string text)
    {
        bsFontSprite font = new bsFontSprite();
        font.CreateFontSprite(bsWindow.gui);
        font.text = text;
        return font;
    }

    [Fact]
    public void FontSpriteShowsTextInItsSizeColourAndShadow()
    {
        Play.Scene("Framework");
        bsFontSprite font = new bsFontSprite();
        font.CreateFontSprite(bsWindow.gui);
        Assert.Same(bsWindow.gui, font.parent);
        // A new font sprite starts with the text "FontSprite".
        Assert.Equal("FontSprite", font.text);

        font.text = "HP";
        font.xy = new Vector2(40, 60);
        font.color = new Color(1, 1, 0, 1);
        // The shadow is made midway through, so the later text, size and colour changes must reach
        // it too.
        font.CreateShadowFontSprite(new Vector2(2, 3));
        font.text = "HP 10";
        font.FontSize = 24;
        font.color = new Color(1, 1, 0, 0.5f);
        // ScreenText lists each drawn text with its x,y in pixels.
        Assert.Contains("40,60 HP 10", Player.ScreenText());
        Assert.Equal(new Color(1, 1, 0, 0.5f), font.TextMeshData.color);

        bsFontSpriteScript shadow = font.FontSpriteScript.ShadowFontSpriteScript;
        Assert.Equal("HP 10", shadow.text);
        Assert.Equal(24, shadow.FontSize);
        // The shadow is black but keeps the font's alpha.
        Assert.Equal(new Color(0, 0, 0, 0.5f), shadow.color);
        // The shadow sits (2,3) px off (40,60): the units are multiplied by 100 and y is flipped.
        Assert.Equal(new Vector2(42, 63), new Vector2(shadow.gameObject.transform.position.x * 100, -shadow.gameObject.transform.position.y * 100));
        Assert.True(shadow.isShadow);
        Play.NoErrors();
    }

    /// <summary>width/height follow what is drawn: longer text is wider, more lines are taller, a bigger
    /// size is bigger; sizes below 1 are 1.</summary>
    [Fact]
    public void FontSpriteWidthAndHeightFollowTextAndSize()
    {
        Play.Scene("Framework");
        bsFontSprite font = Font("ab");
        int width = font.width, height = font.height;
        Assert.True(width > 0 && height > 0);
        font.text = "abcd";
        // Twice the characters gives twice the width, allowing a pixel of rounding.
        Assert.InRange(font.width, width * 2 - 1, width * 2 + 1);
        font.text = "ab\nab";
        Assert.Equal(new Vector2(width, height * 2), new Vector2(font.width, font.height));
        font.FontSize = 40;
        Assert.True(font.width > width && font.height > height * 2);
        // Sizes below 1 are raised to 1.
        font.FontSize = -3;
        Assert.Equal(1, font.FontSize);
        Play.NoErrors();
    }

    /// <summary>The shadow draws the text without its colour tags, so it stays black.</summary>
    [Fact]
    public void ShadowDropsColourTags()
    {
        Play.Scene("Framework");
        bsFontSprite font = Font("x");
        font.CreateShadowFontSprite(new Vector2(2, 2));
        font.text = "<color=#ff0000>HP</color> 10";
        Assert.Equal("<color=#ff0000>HP</color> 10", font.TextMeshData.text);
        Assert.Equal("HP 10", font.FontSpriteScript.ShadowFontSpriteScript.TextMeshData.text);
        Play.NoErrors();
    }

    static bsTextWindow Window()
    {
        bsTextWindow window = new bsTextWindow();
        window.CreateTextWindow(bsWindow.gui);
        return window;
    }

    static string Line(bsTextWindow window, int i)
    {
        return window.gameObject.transform.Find("Text/text" + i).GetComponent<TextMesh>().text;
    }

    static string[] Typed(bsTextWindow window, int line, int frames)
    {
        string[] seen = new string[frames];
        for (int i = 0; i < frames; i++)
        {
            Assert.True(Player.Frames(1));
            seen[i] = Line(window, line);
        }
        return seen;
    }

    [Fact]
    public void TextWindowTypesLinesAndTurnsPages()
    {
        Play.Scene("Framework");
        bsTextWindow window = Window();
        // One character every 2 frames. Pages here hold two lines, so "fgh" opens page two.
        window.TextSpeed = 2;
        window.SetText("abc");
        window.SetText("de");
        window.SetText("fgh");

        // The first two frames show nothing yet and are skipped.
        Assert.Equal(new[] { "a", "a", "ab", "ab", "abc" }, Typed(window, 0, 7).Skip(2));   // a char every 2 frames
        Assert.Equal("abc", Line(window, 0));
        Assert.False(window.isTextDrawEnd);
        // "de" is 2 characters x 2 frames = 4 frames.
        Assert.True(Player.Frames(4));
        Assert.Equal("de", Line(window, 1));
        // isTextDrawEnd means this page is typed; isTextDrawAll means every line is, which is not
        // yet the case.
        Assert.True(window.isTextDrawEnd);
        Assert.False(window.isTextDrawAll);
        Assert.True(Player.Frames(30));   // AutoTextTime 0: the page waits for NextText
        Assert.Equal("abc", Line(window, 0));

        window.NextText();
        Assert.True(Player.Frames(1));
        Assert.Equal("", Line(window, 1));
        Assert.NotEqual("fgh", Line(window, 0));
        window.NextText();   // while typing: the rest of the page at once
        Assert.True(Player.Frames(1));
        Assert.Equal("fgh", Line(window, 0));
        Assert.True(window.isTextDrawAll);
        // Once everything is shown, one more NextText ends the text.
        window.NextText();
        Assert.True(window.isTextEnd);
        Play.NoErrors();
    }

    /// <summary>Auto advance after AutoTextTime frames (AutoTextEnd false keeps the last page), TextSpeed 0
    /// shows lines at once, NextLine starts the next text on a new page, InitText clears, TextCount rebuilds
    /// the lines at TextSpace apart.</summary>
    [Fact]
    public void TextWindowAutoAdvanceNextLineInitAndLineCount()
    {
        Play.Scene("Framework");
        bsTextWindow window = Window();
        window.TextSpeed = 0;
        // TextSpeed 0 puts lines up at once, and each page then waits 3 frames.
        window.AutoTextTime = 3;
        window.AutoTextEnd = false;
        window.SetText("one");
        window.NextLine();   // pads the page: "two" opens the next one
        window.SetText("two");
        Assert.True(Player.Frames(2));
        Assert.Equal(new[] { "one", "" }, new[] { Line(window, 0), Line(window, 1) });
        // Six frames in, past the 3-frame wait, page two shows.
        Assert.True(Player.Frames(4));
        Assert.Equal("two", Line(window, 0));
        Assert.True(Player.Frames(10));   // the last page stays
        Assert.Equal("two", Line(window, 0));
        window.AutoTextEnd = true;
        Assert.True(Player.Frames(4));
        Assert.True(window.isTextEnd);

        window.SetText("three");
        Assert.True(Player.Frames(2));
        // InitText clears the lines and marks the text as ended.
        window.InitText();
        Assert.True(window.isTextEnd);
        Assert.Equal("", Line(window, 0));

        window.TextCount = 3;
        window.TextSpace = 30;
        window.FontSize = 16;
        Transform line2 = window.gameObject.transform.Find("Text/text2");
        Assert.Equal(-0.6f, line2.localPosition.y, 4);
        Assert.Equal(16, line2.GetComponent<bsFontSpriteScript>().FontSize);
        window.SetText("a");
        window.SetText("b");
        window.SetText("c");
        Assert.True(Player.Frames(4));
        Assert.Equal("c", Line(window, 2));
        Play.NoErrors();
    }

    /// <summary>NextLine on a page that is already full adds no blank page.</summary>
    [Fact]
    public void NextLineAfterFullPagesAddsNoBlankPage()
    {
        Play.Scene("Framework");
        bsTextWindow window = Window();
        window.TextSpeed = 0;
        foreach (string s in new[] { "a", "b", "c", "d" }) { window.SetText(s); }
        // a, b, c and d fill two pages exactly. NextLine adds no blank page, so "boss" opens page
        // three.
        window.NextLine();
        window.SetText("boss");
        Assert.True(Player.Frames(3));
        window.NextText();
        Assert.True(Player.Frames(3));
        Assert.Equal("c", Line(window, 0));
        window.NextText();
        Assert.True(Player.Frames(3));
        Assert.Equal("boss", Line(window, 0));
        Play.NoErrors();
    }
}
