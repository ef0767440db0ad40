using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Test helper: a fresh player with its own save folder, on a scene of the start's.</summary>
public static class Play
{
    static Play()
    {
        // The GUID gives each test run its own save folder.
        string data = Path.Combine(Path.GetTempPath(), "bsgame-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data);
        Environment.SetEnvironmentVariable("BS_DATA_PATH", data);
        ResourceFolder = Path.Combine(data, "Resources");
        Resources.Folders.Add(ResourceFolder);
        Scenes.Register();
        // The bare root at the design size; most tests start from this scene.
        Engine.RegisterScene("Framework", () => Scenes.Root(Scenes.Width, Scenes.Height));
    }

    /// <summary>A folder the tests write their own Resources into (the path under it is the Resources path).</summary>
    public static readonly string ResourceFolder;

    /// <summary>Clears the player and the saved records, loads the scene and runs its first frame.</summary>
    public static void Scene(string name)
    {
        // Reset and DeleteAll come first, so nothing from the previous test is carried into the
        // loaded scene or into NoErrors.
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        Assert.True(Engine.LoadScene(name));
        Assert.True(Player.Frames(1));
    }

    /// <summary>No script threw since the scene was loaded.</summary>
    public static void NoErrors()
    {
        Assert.Empty(Engine.Exceptions);
    }
}
