/*
 * Writes small text files under Play.ResourceFolder and reads them back. bsFileReader is tested on
 * tokens, numbers, lines, name-value lists, blocks and seeking. bsCsvFiler is tested on loading
 * from Resources and on saving and reloading as text and binary. Missing files are expected to
 * fail quietly.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>F24 bsFileReader (tokens, lines, blocks, numbers, lists, seek) and F25 bsCsvFiler (CSV from Resources or disk, text and binary).</summary>
public class FileReaderTests
{
    /// <summary>
    /// Resource writes into bsTests, and File.WriteAllText does not create folders, so the folder
    /// is made once here before any test runs.
    /// </summary>
    static FileReaderTests()
    {
        Directory.CreateDirectory(Path.Combine(Play.ResourceFolder, "bsTests"));
    }

    /// <summary>Puts a text file in Resources; returns its Resources path.</summary>
    static string Resource(string name, string text)
    {
        File.WriteAllText(Path.Combine(Play.ResourceFolder, "bsTests", name + ".txt"), text);
        // The returned Resources path has no extension, for example "bsTests/reader" for
        // bsTests/reader.txt.
        return "bsTests/" + name;
    }

    [Fact]
    public void ReaderReadsTokensNumbersLinesAndSeeks()
    {
        Play.Scene("Framework");
        bsFileReader reader = new bsFileReader(Resource("reader", "name Hero /* note */\nhp 120 -3\nsay hello world\n<data>\n7 9000000000\n"));

        Assert.True(reader.isLoad);
        Assert.Equal("name", reader.ReadString());
        // PeekString does not advance, so the next ReadString returns the same token.
        Assert.Equal("Hero", reader.PeekString());
        Assert.Equal("Hero", reader.ReadString());
        Assert.Equal("hp", reader.ReadString());
        Assert.Equal(120, reader.ReadInt());
        Assert.Equal(-3, reader.ReadInt());
        // After -3, ReadLine returns the whole next line, not the empty rest of the hp line.
        Assert.Equal("say hello world", reader.ReadLine());
        reader.SetSeek("<data>", true);
        Assert.Equal(7, reader.ReadInt());
        // 9000000000 is above int.MaxValue (2147483647), so it needs ReadLong.
        Assert.Equal(9000000000L, reader.ReadLong());
        Assert.True(reader.Eof);
        Play.NoErrors();
    }

    [Fact]
    public void ListAnswersByNameAndDefaultsWhenMissing()
    {
        Play.Scene("Framework");
        bsFileReader reader = new bsFileReader();

        Assert.True(reader.LoadList(Resource("list", "MapName cave\nMapWidth 12\nmh0_0 true\n")));
        Assert.Equal("cave", reader.ReadListString("MapName"));
        Assert.Equal(12, reader.ReadListInt("MapWidth"));
        Assert.True(reader.ReadListBool("mh0_0"));
        Assert.Null(reader.ReadListString("MapHeight"));
        // A value that is not a number reads as 0, the same as a missing name.
        Assert.Equal(0, reader.ReadListInt("MapName"));
        Assert.False(reader.ReadListBool("MapHeight"));
        Assert.False(reader.LoadList("bsTests/none"));
        Assert.False(new bsFileReader("bsTests/none").isLoad);
        // This reader was loaded through the constructor, not LoadList, and its list lookup is
        // null.
        Assert.Null(new bsFileReader(Resource("plain", "MapName cave")).ReadListString("MapName"));
        // Runs of spaces between name and value still parse. ReadListString returns the number as
        // its text "12".
        Assert.True(reader.LoadList(Resource("aligned", "MapName   cave\nMapWidth  12\n")));   // aligned columns
        Assert.Equal("cave", reader.ReadListString("MapName"));
        Assert.Equal("12", reader.ReadListString("MapWidth"));
    }

    [Fact]
    public void BlocksEndAtTheirBreakersAndSeekFrontSearchesOnward()
    {
        Play.Scene("Framework");
        bsFileReader reader = new bsFileReader();
        reader.LoadString("<a> 1 <a> 2, x y;z");

        // Each SetSeekFront searches onward from the current position, so the second call finds
        // the second <a>.
        reader.SetSeekFront("<a>", true);
        Assert.Equal(1, reader.ReadInt());
        reader.SetSeekFront("<a>", true);
        // A block runs up to whichever breaker comes first and includes it. The final "z" has no
        // breaker and ends at the end of the text, after which ReadInt gives 0.
        Assert.Equal(" 2,", reader.ReadBlock(",", ";"));
        Assert.Equal(" x y;", reader.ReadBlock(",", ";"));
        Assert.Equal("z", reader.ReadBlock(",", ";"));
        Assert.Equal(0, reader.ReadInt());
        // GetTextCount counts every <a> in the text, whatever the read position.
        Assert.Equal(2, reader.GetTextCount("<a>"));
    }

    [Fact]
    public void CsvFromResourcesSavedAndLoadedAsTextAndBinary()
    {
        Play.Scene("Framework");
        bsCsvFiler csv = new bsCsvFiler();
        Assert.True(csv.LoadAssetFile(Resource("table", "id,name,hp\n1,スライム,8\n")));
        // GetLength() counts rows and GetLength(1) counts the cells of row 1; rows and cells are
        // indexed from 0.
        Assert.Equal(2, csv.GetLength());
        Assert.Equal(3, csv.GetLength(1));
        Assert.Equal("スライム", csv.GetData(1, 1));
        Assert.Equal(8, csv.GetIntData(1, 2));

        csv.SetData(1, 2, "9");
        string text = Path.Combine(Application.persistentDataPath, "table.csv");
        string binary = Path.Combine(Application.persistentDataPath, "table.bin");
        csv.SaveFile(text, false);
        csv.SaveFile(binary, true);

        Assert.Equal(new[] { "id,name,hp", "1,スライム,9" }, File.ReadAllLines(text));
        // The binary file does not hold the name as plain text, yet LoadFile with true reads it
        // back.
        Assert.DoesNotContain("スライム", File.ReadAllText(binary));
        bsCsvFiler back = new bsCsvFiler();
        Assert.True(back.LoadFile(binary, true));
        Assert.Equal("スライム", back.GetData(1, 1));
        Assert.Equal(9, back.GetIntData(1, 2));
        // The same object reloads from the text file, and row 0 is the header.
        Assert.True(back.LoadFile(text, false));
        Assert.Equal("hp", back.GetData(0, 2));
    }

    [Fact]
    public void CsvWithoutFileLoadsNothing()
    {
        Play.Scene("Framework");
        bsCsvFiler csv = new bsCsvFiler();

        Assert.False(csv.LoadAssetFile("bsTests/none"));
        Assert.False(csv.LoadFile(Path.Combine(Application.persistentDataPath, "none.csv"), false));
        Assert.Equal(0, csv.GetLength());
    }
}
