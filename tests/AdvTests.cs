using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// F28: the ADV engine. bsAdvGameScript.StartScript runs a bsScriptReader script from
/// tests/Resources/AdvTest/AdvScripts with its commands (background, text window, name box,
/// characters, choice, script files, waits, sound) and the reader's labels, Goto, flags,
/// variables, defines, if and functions.
/// </summary>
public class AdvTests
{
    /// <summary>The game's object that the script reports to.</summary>
    public class Story : MonoBehaviour
    {
        public int starts, ends, hellos;
        void OnAdvScriptStart() { starts++; }
        void OnAdvScriptEnd() { ends++; }
        void OnHello() { hellos++; }
    }

    static Story Start(string script, bool freshScene = true)
    {
        if (freshScene) { Play.Scene("Framework"); }
        string folder = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(AdvTests).Assembly.Location), "../../../Resources"));
        if (!Resources.Folders.Contains(folder)) { Resources.Folders.Add(folder); }
        Story story = bsWindow.CreateGameObject(bsWindow.root, "Story").AddComponent<Story>();
        bsAdvGameScript.StartScript(story.gameObject, "AdvTest", script);
        return story;
    }

    static void RunToEnd(Story story)
    {
        for (int i = 0; i < 200 && story.ends == 0; i++) { Player.Frames(1); }
        Assert.Equal(1, story.ends);
    }

    static string[] Texts()
    {
        return Player.ScreenText().Select(t => t.Substring(t.IndexOf(' ') + 1)).ToArray();
    }

    static bsScriptReader Reader
    {
        get { return bsAdvGameScript.RunScript.ScriptFile; }
    }

    [Fact]
    public void ScenePlaysTextAndChoiceToTheEnd()
    {
        Story story = Start("Scene");
        Player.Frames(3);
        Assert.True(bsWindow.FindWorldObject("AdvWorldObject/BackTexture0").activeInHierarchy);
        Assert.True(bsWindow.FindGuiObject("AdvGameObject/CharSprite_girl/sprite").activeInHierarchy);

        Player.TouchAt(320, 480);
        Assert.Equal(new[] { "Mika", "Hello! I am Mika.", "Where shall we go?" }, Texts());
        Player.TouchAt(320, 480);
        Player.Frames(30);
        Assert.Equal(new[] { "Mika", "The forest or the town?" }, Texts());
        Player.TouchAt(320, 480);
        Player.Frames(1);
        Assert.Equal(new[] { "Forest", "Town", "Mika", "The forest or the town?" }, Texts());

        Player.Touch("AdvGameObject/SelectWindow/Select_Town");
        Player.Frames(30);
        Assert.Equal(new[] { "Mika", "We took route 2." }, Texts());
        Assert.Equal(0, story.ends);
        Player.TouchAt(320, 480);
        Player.Frames(10);
        Assert.Equal(1, story.starts);
        Assert.Equal(1, story.ends);
        Play.NoErrors();
    }

    /// <summary>Quoted text keeps its commas and semicolons, a touch shows it whole at any speed; the end of the file ends the script.</summary>
    [Fact]
    public void TextKeepsItsPunctuationAndTheFileEndEndsTheScript()
    {
        Story story = Start("Open");
        Player.Frames(3);
        Player.TouchAt(320, 480);
        Assert.Contains("Hello, I am here; hi!", Texts());
        Player.TouchAt(320, 480);
        RunToEnd(story);
        Play.NoErrors();
    }

    [Fact]
    public void SoundCommandsPlayAndStopTheBgm()
    {
        Start("Sound");
        Player.Frames(2);
        AudioSource bgm = bsAdvGameScript.RunScript.transform.Find("bsSound/bgm").GetComponent<AudioSource>();
        Assert.True(bgm.isPlaying);
        Assert.True(bgm.loop);
        Assert.Equal("click", bsAdvGameScript.RunScript.transform.Find("bsSound/se").GetComponent<AudioSource>().clip.name);
        Assert.True(bsAdvGameScript.RunScript.transform.Find("bsSound/voice").GetComponent<AudioSource>().isPlaying);

        Player.Frames(40);
        Assert.True(bgm.isPlaying);
        Player.Frames(10);
        Assert.False(bgm.isPlaying);
        Play.NoErrors();
    }

    [Fact]
    public void DebugModeRunsTheScriptFromTheDataFolder()
    {
        Play.Scene("Framework");
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "DebugStory.txt"), "SetFlag d_run, 1;\nScriptEnd;\n");
        bsAdvGameScript.DebugMode = true;
        try
        {
            Story story = Start("DebugStory", false);
            RunToEnd(story);
            Assert.Equal(1, Reader.GetFlag("d_run"));
            Play.NoErrors();
        }
        finally
        {
            bsAdvGameScript.DebugMode = false;
        }
    }

    [Fact]
    public void CharactersStandWalkHideAndLeave()
    {
        TextWriter error = Console.Error;
        StringWriter log = new StringWriter();
        Console.SetError(log);
        try
        {
            Start("Chars");
            Player.Frames(4);
            GameObject girl = bsWindow.FindGuiObject("AdvGameObject/CharSprite_girl/sprite");
            GameObject boy = bsWindow.FindGuiObject("AdvGameObject/CharSprite_boy/sprite");
            Assert.Equal(new Vector2(320, Scenes.Height), ScreenPoint(girl));

            for (int i = 0; i < 30 && Reader.GetFlag("c_arrived") == 0; i++)
            {
                Assert.True(ScreenPoint(boy).x <= 300);
                Player.Frames(1);
            }
            Assert.Equal(new Vector2(300, Scenes.Height), ScreenPoint(boy));
            Player.Frames(5);
            Assert.False(girl.activeInHierarchy);
            Assert.Null(bsWindow.FindGuiObject("AdvGameObject/CharSprite_boy"));
            Play.NoErrors();
        }
        finally
        {
            Console.SetError(error);
        }
        Assert.DoesNotContain("ScriptError", log.ToString());
    }

    static Vector2 ScreenPoint(GameObject obj)
    {
        Vector3 p = bsWindow.GuiCamera.GetComponent<Camera>().WorldToScreenPoint(obj.transform.position);
        return new Vector2(Mathf.RoundToInt(p.x), Mathf.RoundToInt(Screen.height - p.y));
    }

    [Fact]
    public void StackedScriptReturnsAndMovedScriptReplaces()
    {
        Story story = Start("Files");
        RunToEnd(story);
        Assert.Equal(1, Reader.GetFlag("f_sub"));
        Assert.Equal(1, Reader.GetFlag("f_v"));
        Assert.Equal(0, Reader.GetFlag("f_not_here"));
        Assert.Equal("AdvTest/AdvScripts/Next", Reader.LoadFilePath);
        Assert.Equal("$v 1", Reader.GetVariable("$probe"));
        Play.NoErrors();
    }

    [Fact]
    public void ReaderRulesBranchAndAStoryStartsClean()
    {
        Story story = Start("Rules");
        RunToEnd(story);
        Assert.Equal(7, Reader.GetFlag("r_count"));
        Assert.Equal(5, Reader.GetFlag("r_none"));
        Assert.Equal(6, Reader.GetFlag("r_set"));
        Assert.Equal(3, Reader.GetFlag("r_loops"));
        Assert.Equal(0, Reader.GetFlag("r_if"));
        Assert.Equal(1, Reader.GetFlag("r_else"));
        Assert.Equal(3, Reader.GetFlag("r_route"));
        Assert.Equal("7", Reader.GetVariable("$local"));
        Assert.Equal("x", Reader.GetGlobalVariable("$$global"));
        Assert.Equal("Hi x seven", Reader.GetVariable("$shown"));
        Assert.Equal(1, story.hellos);

        Story next = Start("Fresh", false);
        RunToEnd(next);
        Assert.Equal("GREETING $$global", Reader.GetVariable("$shown"));
        Assert.Equal(0, next.hellos);
        Play.NoErrors();
    }
}
