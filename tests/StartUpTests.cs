/*
 * Loads the Framework scene and checks that the root object carries bsRootScript and that bsWindow
 * holds its World and Gui children, both camera scripts and the scene's width and height.
 */
using UnityEngine;
using Xunit;

/// <summary>F1: the root object starts the framework.</summary>
public class StartUpTests
{
    [Fact]
    public void RootScriptGivesWindowItsObjectsAndSize()
    {
        Play.Scene("Framework");

        GameObject root = bsWindow.root;
        Assert.NotNull(root.GetComponent<bsRootScript>());
        // Assert.Same requires the very objects found under the root, not equal copies.
        Assert.Same(root.transform.Find("World").gameObject, bsWindow.world);
        Assert.Same(root.transform.Find("Gui").gameObject, bsWindow.gui);
        Assert.Same(root.transform.Find("MainCamera").GetComponent<bsCameraScript>(), bsWindow.MainCamera);
        Assert.Same(root.transform.Find("GuiCamera").GetComponent<bsCameraScript>(), bsWindow.GuiCamera);
        Assert.Equal(Scenes.Width, bsWindow.width);
        Assert.Equal(Scenes.Height, bsWindow.height);
        Play.NoErrors();
    }
}
