/*
 * Uses bsFile for text and binary values in the persistent data folder, and for folder creation,
 * copying, deleting and reading by full path. Also tests bsSaveData key-value files, including
 * autosave, deletion and refusal of non-save files, and bsMetaFileReader lookups in an asset's
 * .meta text. DataFile gives the real path, so the tests can check results with System.IO.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>F26 bsFile (text and binary read/write, folders, copy, delete), F27 bsSaveData (key/value save files), F39 bsMetaFileReader.</summary>
public class FileTests
{
    /// <summary>
    /// Files opened by a bsFile with no folder type also land here: fields.txt, saves/a.txt and the
    /// CopyFile/DeleteFile checks all show it.
    /// </summary>
    static string DataFile(string name)
    {
        return Path.Combine(Application.persistentDataPath, name);
    }

    [Fact]
    public void TextFileInTheDataFolderReadsBackWhatWasWritten()
    {
        Play.Scene("Framework");
        bsFile file = new bsFile(bsFolderType.Data);

        Assert.True(file.Open("file.txt", bsFileOpenMode.Write));
        file.WriteInt(12);
        file.WriteString("ゆうしゃ");
        // The space is written by hand between the string and the bool; reading back needs no call
        // for it.
        file.WriteString(" ");
        file.WriteBool(true);
        file.WriteLong(-5);
        file.Close();
        Assert.True(File.Exists(DataFile("file.txt")));

        Assert.True(file.Open("file.txt", bsFileOpenMode.Read));
        Assert.Equal(12, file.ReadInt());
        Assert.Equal("ゆうしゃ", file.ReadString());
        Assert.True(file.ReadBool());
        Assert.Equal(-5, file.ReadLong());
        // EndofFile is true right after the last value is read.
        Assert.True(file.EndofFile);
        file.Close();
    }

    [Fact]
    public void TextFileKeepsAStringApartFromTheNextField()
    {
        Play.Scene("Framework");
        bsFile file = new bsFile();
        string text = "ゆうしゃ";
        int number = 3;
        Assert.True(file.Open("fields.txt", bsFileOpenMode.Write));
        // The File methods take a ref. In a write mode they write the variable, and in a read mode
        // they assign it, so the same call order serves both directions.
        file.FileString(ref text);
        file.FileInt(ref number);
        file.Close();

        // Cleared so that the final check proves the values came from the file.
        text = null;
        number = 0;
        Assert.True(file.Open("fields.txt", bsFileOpenMode.Read));
        file.FileString(ref text);
        file.FileInt(ref number);
        file.Close();
        Assert.Equal(new object[] { "ゆうしゃ", 3 }, new object[] { text, number });
    }

    [Fact]
    public void BinaryFileExchangesTheSameValuesBothWays()
    {
        Play.Scene("Framework");
        bsFile file = new bsFile();
        int number = 7;
        string text = "ゆうしゃ の けん";
        bool flag = true;
        // -1L << 40 is -1099511627776 and ulong.MaxValue is 18446744073709551615, covering the
        // 64-bit range of both signs.
        long big = -1L << 40;
        ulong huge = ulong.MaxValue;

        Assert.True(file.Open("file.bin", bsFileOpenMode.WriteBinary));
        file.FileInt(ref number);
        file.FileString(ref text);
        file.FileBool(ref flag);
        file.FileLong(ref big);
        file.FileuLong(ref huge);
        file.Close();

        int number2 = 0;
        string text2 = null;
        bool flag2 = false;
        long big2 = 0;
        ulong huge2 = 0;
        Assert.True(file.Open("file.bin", bsFileOpenMode.ReadBinary));
        file.FileInt(ref number2);
        file.FileString(ref text2);
        file.FileBool(ref flag2);
        file.FileLong(ref big2);
        file.FileuLong(ref huge2);
        // Past the last value in ReadBinary, ReadString gives null and ReadInt gives 0.
        Assert.Null(file.ReadString());
        Assert.Equal(0, file.ReadInt());
        file.Close();
        Assert.Equal(new object[] { 7, "ゆうしゃ の けん", true, -1L << 40, ulong.MaxValue }, new object[] { number2, text2, flag2, big2, huge2 });
    }

    [Fact]
    public void FoldersCopyAndDelete()
    {
        Play.Scene("Framework");
        bsFile.CreateDirectory("saves");
        Assert.True(Directory.Exists(DataFile("saves")));
        bsFile file = new bsFile();
        file.Open("saves/a.txt", bsFileOpenMode.Write);
        file.WriteString("first");
        file.Close();

        // CopyFile takes full paths, while DeleteFile and Open take paths relative to the data
        // folder.
        bsFile.CopyFile(DataFile("saves/a.txt"), DataFile("saves/b.txt"));
        bsFile.DeleteFile("saves/a.txt");
        Assert.False(File.Exists(DataFile("saves/a.txt")));

        // bsFolderType.Full opens the given path as it stands; ReadAll returns the whole text.
        bsFile full = new bsFile(bsFolderType.Full);
        Assert.True(full.Open(DataFile("saves/b.txt"), bsFileOpenMode.Read));
        Assert.Equal("first", full.ReadAll());
        full.Close();
    }

    [Fact]
    public void MissingFilesWrongModesAndRewritesAnswerSafely()
    {
        Play.Scene("Framework");
        bsFile file = new bsFile();

        Assert.False(file.Open("none.txt", bsFileOpenMode.Read));
        Assert.False(file.Open("none.bin", bsFileOpenMode.ReadBinary));

        file.Open("rewrite.bin", bsFileOpenMode.WriteBinary);
        file.WriteString("a long first text");
        file.WriteString("more");
        // Reads in a write mode give an empty string and 0.
        Assert.Equal(string.Empty, file.ReadString());
        Assert.Equal(0, file.ReadInt());
        file.Close();
        // Reopening in WriteBinary replaces the file: reading back gives "short" and then null,
        // with nothing left of the longer first texts.
        file.Open("rewrite.bin", bsFileOpenMode.WriteBinary);
        file.WriteString("short");
        file.Close();

        file.Open("rewrite.bin", bsFileOpenMode.ReadBinary);
        // WriteInt returns false when the file is open for reading.
        Assert.False(file.WriteInt(1));
        Assert.Equal("short", file.ReadString());
        Assert.Null(file.ReadString());
        file.Close();
    }

    [Fact]
    public void SaveDataKeepsValuesInASaveFile()
    {
        Play.Scene("Framework");
        bsSaveData save = new bsSaveData();
        save.SaveString("name", "ゆうしゃ の なまえ");
        save.SaveInt("gold", 120);
        save.SaveFloat("speed", 1.5f);
        save.SaveBool("clear", true);
        Assert.True(save.SaveFile("player.sav"));
        Assert.True(File.Exists(DataFile("player.sav")));

        bsSaveData load = new bsSaveData();
        Assert.True(load.LoadFile("player.sav"));
        Assert.Equal("ゆうしゃ の なまえ", load.LoadString("name"));
        Assert.Equal(120, load.LoadInt("gold"));
        Assert.Equal(1.5f, load.LoadFloat("speed"));
        Assert.True(load.LoadBool("clear"));
        // A key that was never saved loads as null or 0.
        Assert.Null(load.LoadString("none"));
        Assert.Equal(0, load.LoadInt("none"));
    }

    [Fact]
    public void SaveDataNamedByAFailedLoadAutoSavesInItsTextMode()
    {
        Play.Scene("Framework");
        bsSaveData save = new bsSaveData();
        // The failed load still names the data auto.txt, in text mode (false), so SaveUpdate with
        // isAutoSave writes it there as plain text.
        Assert.False(save.LoadFile("auto.txt", bsFolderType.Data, false));
        save.isAutoSave = true;
        save.SaveInt("turn", 5);
        // Saving an existing key replaces it, so 6 is kept.
        save.SaveInt("turn", 6);
        save.SaveString("hero", "ゆうしゃ");
        save.SaveBool("gone", true);
        // DeleteData returns true only while the key exists, and the deleted key never reaches the
        // file.
        Assert.True(save.DeleteData("gone"));
        Assert.False(save.DeleteData("gone"));
        Assert.True(save.SaveUpdate());
        Assert.Contains("hero ゆうしゃ", File.ReadAllText(DataFile("auto.txt")));

        bsSaveData load = new bsSaveData();
        Assert.True(load.LoadFile("auto.txt", bsFolderType.Data, false));
        Assert.Equal(6, load.LoadInt("turn"));
        Assert.Equal("ゆうしゃ", load.LoadString("hero"));
        Assert.Null(load.LoadString("gone"));
    }

    [Fact]
    public void SaveDataRefusesForeignFilesAndSavingWithoutAName()
    {
        Play.Scene("Framework");
        File.WriteAllText(DataFile("foreign.sav"), "not a save file");
        bsSaveData save = new bsSaveData();

        // A file not in save format is refused. SaveFile with no name fails, as does SaveUpdate
        // after Close.
        Assert.False(save.LoadFile("foreign.sav"));
        Assert.False(new bsSaveData().SaveFile());
        save.Close();
        Assert.False(save.SaveUpdate());
    }

    [Fact]
    public void MetaReaderFindsAnAssetsSetting()
    {
        Play.Scene("Framework");
        string asset = DataFile("hero.png");
        // GetStatus reads the asset path plus ".meta" and finds the key on any line, including
        // indented ones, returning the text after "key: ".
        File.WriteAllText(asset + ".meta", "fileFormatVersion: 2\nguid: 0123abcd\nTextureImporter:\n  spritePixelsToUnits: 100\n");

        Assert.Equal("0123abcd", bsMetaFileReader.GetStatus(asset, "guid"));
        Assert.Equal("100", bsMetaFileReader.GetStatus(asset, "spritePixelsToUnits"));
        Assert.Null(bsMetaFileReader.GetStatus(asset, "textureType"));
    }

    [Fact]
    public void MetaReaderAnswersNullForAnAssetWithoutMeta()
    {
        Play.Scene("Framework");

        Assert.Null(bsMetaFileReader.GetStatus(DataFile("none.png"), "guid"));
    }
}
