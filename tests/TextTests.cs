/*
 * Exercises bsText's placeholder table, tag-aware typing cut, arithmetic and conditions, and
 * bsTextCode's encoding guess and Shift_JIS-to-UTF-8 file conversion. The file tests write one
 * Japanese line in a given encoding to the persistent data folder, call FileEncodeToUtf8 and
 * compare what is left on disk. The last theory feeds hex byte strings to GetCode and compares the
 * guessed code page.
 */
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>F29 bsText (replacement table, typed-out cut keeping tags, expressions, conditions), F30 bsTextCode (encoding guess, Shift_JIS file to UTF-8).</summary>
public class TextTests
{
    const string Story = "ゆうしゃ は まおう を たおした\n";

    [Fact]
    public void TextReplacesCutsKeepingTagsAndEvaluates()
    {
        Play.Scene("Framework");
        // The key is itself a %...% token, so any string containing it is substituted before
        // cutting or evaluating.
        bsText.SetString("%TextTestsHero%", "ゆうしゃ");

        Assert.Equal("ゆうしゃ は すすんだ", bsText.GetString("%TextTestsHero% は すすんだ"));
        // The cut of 2 counts only visible characters; with true the closing color tag is still
        // written, so the prefix stays well-formed.
        Assert.Equal("<color=red>ゆう</color>", bsText.GetString("<color=red>%TextTestsHero%</color> は", 2, true));
        Assert.Equal("ゆう", bsText.GetString("<color=red>%TextTestsHero%</color> は", 2, false));
        Assert.Equal("ゆうしゃ は", bsText.GetStringSrc("<b>%TextTestsHero%</b> は"));
        // A lone < that is not shaped like a tag is kept as text.
        Assert.Equal("HP < 10", bsText.GetStringSrc("HP < 10"));
        // Parentheses first: 3 + 4 = 7, then 2 * 7 = 14.
        Assert.Equal(14, bsText.strtonum("2 * (3 + 4)"));
        Assert.True(bsText.Checkif("1 + 1 == 2"));
        Assert.Equal("はい", bsText.GetCheckString("(3 > 2?はい:いいえ)"));
        Assert.Equal("いいえ", bsText.GetCheckString("(3 < 2?はい:いいえ)"));
    }

    [Theory]
    [InlineData("1 + 2 * 3", 7)]
    [InlineData("10 - 4 / 2", 8)]
    [InlineData("-3 + 5", 2)]
    [InlineData("7 % 4 + ((1 + 1) * 3)", 9)]
    public void ExpressionsKeepPrecedenceAndParentheses(string expression, int value)
    {
        Assert.Equal(value, bsText.strtonum(expression));
    }

    [Theory]
    [InlineData("3 != 3", false)]
    [InlineData("2 >= 3", false)]
    [InlineData("2 <= 2 && 4 > 3", true)]
    [InlineData("4 > 3 && 2 < 1", false)]
    [InlineData("1 == 2 || 2 == 2", true)]
    [InlineData("1 == 1 || 2 == 3", true)]
    public void ConditionsCombineComparisons(string condition, bool result)
    {
        Assert.Equal(result, bsText.Checkif(condition));
    }

    [Fact]
    public void ShiftJisFileBecomesUtf8()
    {
        Play.Scene("Framework");
        string path = Path.Combine(Application.persistentDataPath, "sjis.txt");
        File.WriteAllBytes(path, Encoding.GetEncoding(932).GetBytes(Story));

        Assert.True(bsTextCode.FileEncodeToUtf8(path));
        // The strict decoder (second argument true) throws on invalid sequences, so leftover
        // Shift_JIS bytes fail here instead of passing as replacement characters.
        Assert.Equal(Story, File.ReadAllText(path, new UTF8Encoding(false, true)));
    }

    [Fact]
    public void Utf8FileIsLeftAsItIs()
    {
        Play.Scene("Framework");
        string path = Path.Combine(Application.persistentDataPath, "utf8.txt");
        File.WriteAllText(path, Story, new UTF8Encoding(false));

        Assert.False(bsTextCode.FileEncodeToUtf8(path));
        Assert.Equal(Story, File.ReadAllText(path));
    }

    [Fact]
    public void OtherJapaneseFilesAreLeftAsTheyAre()
    {
        Play.Scene("Framework");
        string path = Path.Combine(Application.persistentDataPath, "other.txt");
        byte[] bytes = Encoding.GetEncoding(51932).GetBytes(Story);   // EUC-JP
        File.WriteAllBytes(path, bytes);

        Assert.False(bsTextCode.FileEncodeToUtf8(path));
        // Comparing raw bytes shows that a false return left the EUC-JP file untouched.
        Assert.Equal(bytes, File.ReadAllBytes(path));
    }

    [Theory]
    [InlineData("61 62 63", 20127)]                          // ASCII
    [InlineData("E3 82 86 20", 65001)]                       // ゆ in UTF-8
    [InlineData("82 E4 82 A4", 932)]                         // ゆう in Shift_JIS
    [InlineData("A4 E6 A4 A6", 51932)]                       // ゆう in EUC-JP
    [InlineData("1B 24 42 24 66 24 26 1B 28 42", 50220)]     // ゆう in ISO-2022-JP
    [InlineData("61 00 62 00", 1200)]                        // UTF-16
    [InlineData("FF 01", 0)]                                 // binary: no guess
    public void EncodingIsGuessedFromTheBytes(string hex, int codePage)
    {
        byte[] bytes = hex.Split(' ').Select(b => System.Convert.ToByte(b, 16)).ToArray();
        Encoding guess = bsTextCode.GetCode(bytes);

        // GetCode returns null for bytes it cannot classify; mapping null to 0 lets the binary row
        // share this assertion.
        Assert.Equal(codePage, guess == null ? 0 : guess.CodePage);
    }
}
