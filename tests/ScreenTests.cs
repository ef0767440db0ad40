/*
 * Tests the screen-dependent parts of the framework: a camera that follows a target within scroll
 * limits, anchors and resizers that adjust to a screen whose shape differs from the 640x960
 * design, and a 2D sprite that tracks a 3D object's projected position. The static constructor
 * writes two prefab text files, built by Anchored and Resized, before any test runs, and the
 * anchor and resizer tests load them from there. Screen plays a scene with a design-size root and
 * a forced resolution, so each canvas test starts from a freshly sized window. Expected values are
 * pixels, y growing downward, 100 pixels to a scene unit.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>F17 bsCameraScript (follow, offset, clamps, size, zoom), F18 bsPositionAnchor and bsResizer
/// (placing and scaling against the real screen), F38 bs3DObjectLink (a 2D object on a 3D object's screen
/// position).</summary>
public class ScreenTests
{
    /// <summary>
    /// Prefab files go here so that bsWindow.CreatePrefab can load them by a path relative to it,
    /// such as "ScreenTests/Anchors".
    /// </summary>
    static readonly string Res = Play.ResourceFolder;

    /// <summary>
    /// A static constructor runs once before the first test of the class, so both prefab files
    /// exist before a prefab test loads them.
    /// </summary>
    static ScreenTests()
    {
        Directory.CreateDirectory(Path.Combine(Res, "ScreenTests"));
        // Positions are in scene units: 0.1 -0.1 is 10 px right of and 10 px below the design's
        // top left, 6.3 -9.5 is 630, 950.
        File.WriteAllText(Path.Combine(Res, "ScreenTests/Anchors.prefab"), string.Join("\n",
            "object Anchors",
            Anchored("TopLeft", "0.1 -0.1 0", "FixedLeft", "FixedTop"),
            Anchored("BottomRight", "6.3 -9.5 0", "FixedRight", "FixedButtom"),
            Anchored("Middle", "3.2 -1 0", "Center", "Viewport"),
            Anchored("Relative", "1.6 -4.8 0", "Viewport", "Center")));
        // All six children start at scale 2 3; the last has isResize off and must keep that scale.
        File.WriteAllText(Path.Combine(Res, "ScreenTests/Resizers.prefab"), string.Join("\n",
            "object Resizers",
            Resized("Width", "Width", true),
            Resized("Height", "Height", true),
            Resized("WidthAndHeight", "WidthAndHeight", true),
            Resized("WidthWithHeight", "WidthWithHeight", true),
            Resized("HeightWithWidth", "HeightWithWidth", true),
            Resized("Off", "Height", false)));
    }

    static string Anchored(string name, string position, string x, string y)
    {
        return string.Join("\n", "  object " + name, "    position " + position, "    + bsGameObjectScript",
            "      LocalPositionFlag = true", "    + bsPositionAnchor", "      positionTypeX = " + x, "      positionTypeY = " + y);
    }

    static string Resized(string name, string type, bool on)
    {
        return string.Join("\n", "  object " + name, "    scale 2 3 1", "    + bsResizer", "      resizeType = " + type, "      isResize = " + (on ? "true" : "false"));
    }

    /// <summary>The 640x960 root scene on a screen of another shape.</summary>
    static void Screen(int width, int height)
    {
        // The name carries the size, so each resolution gets a scene name of its own.
        string name = "Framework" + width + "x" + height;
        Engine.RegisterScene(name, () =>
        {
            // The root is built at the design size, then SetResolution gives the screen another
            // shape; the canvas is derived from the two.
            Scenes.Root(Scenes.Width, Scenes.Height);
            UnityEngine.Screen.SetResolution(width, height, false);
        });
        Play.Scene(name);
    }

    static bsSprite Sprite(GameObject parent, int x, int y)
    {
        // A box sprite at pixel coordinates under the given parent, used as a camera target and as
        // the label linked to a 3D object.
        bsSprite sprite = new bsSprite();
        sprite.CreateSprite(parent, bsGame.BoxTexture);
        sprite.xy = new Vector2(x, y);
        return sprite;
    }

    [Fact]
    public void CameraFollowsItsTargetWithinItsLimits()
    {
        Play.Scene("Framework");
        bsCameraScript camera = bsWindow.MainCamera;
        Assert.Equal(new Vector2(640, 960), new Vector2(camera.width, camera.height));
        Assert.Equal(1f, camera.Zoom, 4);
        bsSprite hero = Sprite(bsWindow.world, 1000, 500);
        camera.TargetObject = hero.GameObjectScript;
        camera.TargetPositionOffset = new Vector2(0, -100);

        // After one frame the camera sits on the target plus its offset: 1000 + 0 and 500 - 100.
        Assert.True(Player.Frames(1));
        Assert.Equal(new Vector2(1000, 400), new Vector2(camera.x, camera.y));
        bsWindow.SetWindowSize(640, 960);   // sized by the design's shape, not by where the camera stands
        Assert.Equal(1f, camera.Zoom, 4);
        // A limit applies only with its flag set: x is held at ScrollMaxX 800, and y, at 400, is
        // raised to ScrollMinY 480.
        camera.ScrollMaxXFlag = true;
        camera.ScrollMaxX = 800;
        camera.ScrollMinYFlag = true;
        camera.ScrollMinY = 480;
        Assert.True(Player.Frames(1));
        Assert.Equal(new Vector2(800, 480), new Vector2(camera.x, camera.y));
        hero.xy = new Vector2(100, 2000);
        camera.isScrollY = false;
        camera.ScrollMinXFlag = true;
        camera.ScrollMinX = 320;
        // With isScrollY off, y stays 480 though the hero went to 2000; x, 100, is below
        // ScrollMinX and is raised to 320.
        Assert.True(Player.Frames(1));
        Assert.Equal(new Vector2(320, 480), new Vector2(camera.x, camera.y));

        camera.GetComponent<Camera>().orthographicSize = 2.4f;   // zoomed in twice
        // The default orthographicSize is 960 / 200 = 4.8, so 2.4 gives zoom 2 and halves the
        // visible width and height.
        Assert.Equal(2f, camera.Zoom, 4);
        Assert.Equal(new Vector2(320, 480), new Vector2(camera.width, camera.height));
        Play.NoErrors();
    }

    /// <summary>The design is kept whole on a screen of another shape: the cameras show the canvas.</summary>
    [Theory]
    [InlineData(640, 1136, 640, 1136)]
    [InlineData(768, 1024, 720, 960)]
    public void CameraShowsTheCanvasOnAnyScreen(int screenWidth, int screenHeight, int canvasWidth, int canvasHeight)
    {
        // The taller 640x1136 screen keeps width 640 and takes height 1136; the wider 768x1024
        // keeps height 960 and widens to 960 * 768 / 1024 = 720.
        Screen(screenWidth, screenHeight);
        Assert.Equal(new Vector2(canvasWidth, canvasHeight), new Vector2(bsWindow.CanvasWidth, bsWindow.CanvasHeight));
        // Orthographic size is half the visible height in units at 100 px a unit, hence canvas
        // height / 200.
        Assert.Equal(canvasHeight / 200f, bsWindow.GuiCamera.GetComponent<Camera>().orthographicSize, 3);
        Assert.Equal(new Vector2(canvasWidth, canvasHeight), new Vector2(bsWindow.MainCamera.width, bsWindow.MainCamera.height));
        Assert.Equal(1f, bsWindow.MainCamera.Zoom, 3);
        Play.NoErrors();
    }

    /// <summary>
    /// Extra space splits evenly: 1136 - 960 = 176 puts the top-fixed object at 10 - 88 = -78 and
    /// the bottom one at 950 + 88; 80 extra width moves x 10 to -30 and 630 to 670.
    /// </summary>
    [Theory]
    [InlineData(640, 1136, 10, -78, 630, 1038)]   // taller screen: 88 px above and below the design
    [InlineData(768, 1024, -30, 10, 670, 950)]    // wider screen: 40 px left and right
    public void AnchorsPlaceObjectsAgainstTheScreenEdges(int screenWidth, int screenHeight, int left, int top, int right, int bottom)
    {
        Screen(screenWidth, screenHeight);
        GameObject anchors = bsWindow.CreatePrefab(bsWindow.gui, "ScreenTests/Anchors", "Anchors");
        Func<string, Vector2> at = name =>
        {
            // Positions are read in pixels from bsGameObjectScript, not from the transform.
            bsGameObjectScript s = anchors.transform.Find(name).GetComponent<bsGameObjectScript>();
            return new Vector2(s.x, s.y);
        };
        Assert.Equal(new Vector2(left, top), at("TopLeft"));
        Assert.Equal(new Vector2(right, bottom), at("BottomRight"));
        // Center keeps the design position; Viewport keeps the share of the screen
        float scaleY = bsWindow.CanvasHeight / 960f, scaleX = bsWindow.CanvasWidth / 640f;
        // On the taller screen Middle's y is 100 * 1136/960 ≈ 118.3 less 88 of space above,
        // rounded to 30.
        Assert.Equal(new Vector2(320, Mathf.RoundToInt(100 * scaleY - bsWindow.SpaceTop)), at("Middle"));
        // On the wider screen Relative's x is 160 * 720/640 = 180 less 40 at the left, so 140; on
        // the taller one the factor is 1 and SpaceLeft 0, keeping 160.
        Assert.Equal(new Vector2(Mathf.RoundToInt(160 * scaleX - bsWindow.SpaceLeft), 480), at("Relative"));
        Play.NoErrors();
    }

    [Fact]
    public void ResizerScalesToTheScreen()
    {
        Screen(640, 1136);
        GameObject resizers = bsWindow.CreatePrefab(bsWindow.gui, "ScreenTests/Resizers", "Resizers");
        Action<float, float, string> scaled = (sx, sy, name) =>
        {
            Vector3 s = resizers.transform.Find(name).localScale;
            Assert.Equal(sx, s.x, 4);
            Assert.Equal(sy, s.y, 4);
        };
        float x = 1.005f, y = 1136 / 960f + 0.005f;   // canvas over design, a hair more
        // The width factor is 1 plus the hair, since the canvas is as wide as the design, while
        // Height gives 3 * (1136/960 + 0.005) ≈ 3.565.
        scaled(2 * x, 3, "Width");
        scaled(2, 3 * y, "Height");
        scaled(2 * x, 3 * y, "WidthAndHeight");
        scaled(2 * x, 3 * x, "WidthWithHeight");
        scaled(2 * y, 3 * y, "HeightWithWidth");
        scaled(2, 3, "Off");
        Play.NoErrors();
    }

    /// <summary>Within a pixel: screen positions are worked out in floating point.</summary>
    static readonly System.Collections.Generic.IEqualityComparer<Vector2> Near = new NearComparer();

    class NearComparer : System.Collections.Generic.IEqualityComparer<Vector2>
    {
        /// <summary>
        /// Two vectors match when each axis differs by at most 1; a constant hash can never
        /// disagree with this tolerant Equals.
        /// </summary>
        public bool Equals(Vector2 a, Vector2 b) { return Mathf.Abs(a.x - b.x) <= 1 && Mathf.Abs(a.y - b.y) <= 1; }
        public int GetHashCode(Vector2 v) { return 0; }
    }

    /// <summary>
    /// Makes a plain GameObject as the 3D target and a GUI sprite carrying bs3DObjectLink aimed at
    /// it; both are handed back so a test can move or destroy the target and read the label.
    /// </summary>
    static bs3DObjectLink Link(out GameObject thing, out bsSprite label)
    {
        thing = new GameObject("thing");
        thing.transform.position = new Vector3(4.2f, -4.8f, 0);   // 1 unit right of the main camera's centre, 10 in front
        label = Sprite(bsWindow.gui, 0, 0);
        bs3DObjectLink link = label.gameObject.AddComponent<bs3DObjectLink>();
        link.Link3DGameObject = thing;
        return link;
    }

    [Fact]
    public void LinkedObjectFollowsTheScreenPositionOfA3DObject()
    {
        Play.Scene("Framework");
        // The expected label positions assume Camera.main is the framework's main camera.
        Assert.Same(bsWindow.MainCamera.GetComponent<Camera>(), Camera.main);
        GameObject thing;
        bsSprite label;
        bs3DObjectLink link = Link(out thing, out label);
        link.Link3DGameObjectOffset = new Vector3(0, 50, 0);   // 50 px up

        Assert.True(Player.Frames(1));
        // The camera centre is 320, 480 px, that is 3.2, -4.8 units; the target at x 4.2 is 100 px
        // right, so 420, and 480 - 50 = 430.
        Assert.Equal(new Vector2(420, 430), label.xy, Near);
        bsWindow.MainCamera.x += 100;   // the camera moves right: the object is drawn further left
        Assert.True(Player.Frames(1));
        Assert.Equal(new Vector2(320, 430), label.xy, Near);

        UnityEngine.Object.Destroy(thing);
        Assert.True(Player.Frames(2));
        // Unity's overloaded != reports a destroyed object as null, so this checks the label went
        // with its target within two frames.
        Assert.False(label.gameObject != null);
        Play.NoErrors();
    }

    /// <summary>Size from the distance (AutoResize), hidden past DrawDistance, faded from AutoAlpha, hidden behind the camera.</summary>
    [Fact]
    public void LinkedObjectSizesAndFadesWithDistance()
    {
        Play.Scene("Framework");
        GameObject thing;
        bsSprite label;
        bs3DObjectLink link = Link(out thing, out label);
        link.AutoResize = true;
        link.DrawDistance = 0.3f;   // distances in hundreds of units: 10 units = 0.1
        Assert.True(Player.Frames(1));
        // At 10 units, 0.1, AutoResize gives scale 1 and the label is fully opaque.
        Assert.Equal(new Vector3(1, 1, 1), label.gameObject.transform.localScale);
        Assert.Equal(1f, label.color.a);

        thing.transform.position = new Vector3(4.2f, -4.8f, 30);   // 40 units away
        Assert.True(Player.Frames(1));
        // At 0.4 the scale is 0.1 / 0.4 = 0.25, and being past DrawDistance 0.3 the label has
        // alpha 0.
        Assert.Equal(0.25f, label.gameObject.transform.localScale.x, 4);
        Assert.Equal(0f, label.color.a);

        link.AutoAlpha = 0.2f;
        thing.transform.position = new Vector3(4.2f, -4.8f, 15);   // 25 units: half way from 0.2 to 0.3
        Assert.True(Player.Frames(1));
        // Alpha falls from 1 at AutoAlpha to 0 at DrawDistance.
        Assert.Equal(0.5f, label.color.a, 3);

        thing.transform.position = new Vector3(4.2f, -4.8f, -20);   // behind the camera
        Assert.True(Player.Frames(1));
        Assert.Equal(0f, label.color.a);
        Play.NoErrors();
    }
}
