/*
 * HelloScript builds a box sprite with a collider, a label and a text window in Start. Each Update
 * it relabels when a touch on the box ends. The test adds the script, runs 60 frames, reads the
 * screen texts, touches the box and checks the new label one frame later.
 */
using UnityEngine;
using Xunit;

/// <summary>The README's example of the framework's calls: a sprite, a font sprite, a text window and a touch.</summary>
public class HelloScript : MonoBehaviour
{
    bsSprite box = new bsSprite();
    bsFontSprite label = new bsFontSprite();
    bsTextWindow window = new bsTextWindow();

    void Start()
    {
        box.CreateSprite(bsWindow.gui, bsGame.BoxTexture);
        box.SetSize(100, 100);
        box.xy = new Vector2(270, 430);
        // The test's touch at (320, 470) lands on this box.
        box.gameObject.AddComponent<BoxCollider2D>();
        label.CreateFontSprite(bsWindow.gui);
        label.xy = new Vector2(20, 20);
        label.text = "Touch the box";
        window.CreateTextWindow(bsWindow.gui);
        window.SetText("Hello, BaseScript!");
    }

    void Update()
    {
        // Only the End status changes the label, so the change shows on the frame after the touch.
        if (bsTouch.GetTouchObject(box.gameObject) == bsTouchStatus.End)
        {
            label.text = "Touched!";
        }
    }
}

public class ReadmeExampleTests
{
    [Fact]
    public void ExampleShowsItsTextsAndAnswersATouch()
    {
        Play.Scene("Framework");
        bsWindow.CreateGameObject(bsWindow.root, "Hello").AddComponent<HelloScript>();
        Player.Frames(60);
        // Screen texts read as "x,y text". The window's position is not fixed, so its text is
        // matched by its end.
        Assert.Contains("20,20 Touch the box", Player.ScreenText());
        Assert.Contains(Player.ScreenText(), t => t.EndsWith(" Hello, BaseScript!"));

        Player.TouchAt(320, 470);
        Player.Frames(1);
        Assert.Contains("20,20 Touched!", Player.ScreenText());
        Play.NoErrors();
    }
}
