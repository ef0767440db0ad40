/*
 * Drives bsTouch, bsButton, bsScreenPad and bsScrollArea by feeding a synthetic touch per frame
 * through Input.SetTouches and reading the results either directly or through Reader components
 * that sample a value in their own Update every frame. Key builds 100x100 pixel boxes with a
 * BoxCollider2D placed in top-left pixel coordinates, so touch points inside them are easy to
 * choose. Fresh reloads the scene and clears bsTouch's static lock before each test, because the
 * lock outlives scene loads. Scroll values are compared within a pixel since moves are read in
 * floating point.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>F13 bsButton, F14 bsTouch, F15 bsScreenPad, F16 bsScrollArea.</summary>
public class TouchTests
{
    /// <summary>A game script that reads a value in its Update every frame (after the root has read the touches).</summary>
    class Reader : MonoBehaviour
    {
        /// <summary>
        /// Called once per Update; its result is appended to Seen, giving one entry per frame in
        /// frame order.
        /// </summary>
        public Func<object> Read;
        public List<object> Seen = new List<object>();
        void Update() { Seen.Add(Read()); }
    }

    /// <summary>A script that records the touch messages its object gets.</summary>
    class Receiver : MonoBehaviour
    {
        public List<string> Got = new List<string>();
        /// <summary>
        /// Unity calls this by message name, so the spelling must match exactly; each call records
        /// the status's enum name.
        /// </summary>
        void OnbsTouch(bsTouchStatus status) { Got.Add(status.ToString()); }
        /// <summary>
        /// Its entry is expected right after End in the recorded sequence.
        /// </summary>
        void OnbsTouchEnd() { Got.Add("TouchEnd"); }
    }

    static Reader Read(Func<object> read)
    {
        Reader reader = bsWindow.CreateGameObject(null, "reader").AddComponent<Reader>();
        reader.Read = read;
        return reader;
    }

    /// <summary>A 100x100 sprite with a collider, its top left at (x,y) px.</summary>
    static bsSprite Key(GameObject parent, string name, int x, int y)
    {
        bsSprite sprite = new bsSprite();
        sprite.CreateSprite(parent, bsGame.BoxTexture);
        sprite.gameObject.name = name;
        // With this pivot xy is the top left, so for example Key(parent, name, 100, 200) covers
        // 100..200 across and 200..300 down.
        sprite.TexturePivot = new Vector2(0, 0);
        sprite.SetSize(100, 100);
        sprite.xy = new Vector2(x, y);
        // Added after SetSize; a BoxCollider2D added to an object with a SpriteRenderer sizes
        // itself to the sprite.
        sprite.gameObject.AddComponent<BoxCollider2D>();
        return sprite;
    }

    /// <summary>Puts one finger at a screen point (px from the top left) for one frame.</summary>
    static void Finger(float x, float y, TouchPhase phase)
    {
        // Unity measures touches from the bottom left, so y is flipped with Screen.height to keep
        // the helpers in top-left pixels; on a screen 960 high, y 230 becomes 730.
        Input.SetTouches(new Touch { position = new Vector2(x, Screen.height - y), phase = phase });
        // Each call advances exactly one frame, so consecutive Finger calls give consecutive touch
        // phases.
        Assert.True(Player.Frames(1));
    }

    /// <summary>
    /// Rounds each axis so small floating-point error in a move vector does not break exact
    /// comparisons.
    /// </summary>
    static Vector2 Px(Vector2 v) { return new Vector2(Mathf.RoundToInt(v.x), Mathf.RoundToInt(v.y)); }

    /// <summary>Within a pixel: moves are read from the touches in floating point.</summary>
    static readonly IEqualityComparer<Vector2> Near = new NearComparer();

    class NearComparer : IEqualityComparer<Vector2>
    {
        /// <summary>
        /// Up to one pixel apart per axis counts as equal, so a scroll of -19.6 matches -20.
        /// </summary>
        public bool Equals(Vector2 a, Vector2 b) { return Mathf.Abs(a.x - b.x) <= 1 && Mathf.Abs(a.y - b.y) <= 1; }
        /// <summary>
        /// A constant hash puts every vector in one bucket; Equals alone decides, since nearness is
        /// not transitive.
        /// </summary>
        public int GetHashCode(Vector2 v) { return 0; }
    }

    static void Fresh()
    {
        Play.Scene("Framework");
        bsTouch.LockFlag = false;   // static: a lock left by an earlier scene would still hold
    }

    [Fact]
    public void TouchGivesStatesPositionsObjectsAndMessages()
    {
        Fresh();
        bsSprite key = Key(bsWindow.gui, "key", 100, 200);
        Receiver receiver = key.gameObject.AddComponent<Receiver>();
        // Three readers sample the same touch by object, by a rect matching the key's area and by
        // raw finger position.
        Reader onKey = Read(() => bsTouch.GetTouchObject(key.gameObject));
        Reader inRect = Read(() => bsTouch.GetRectStatus(new Rect(100, 200, 100, 100)));
        Reader at = Read(() => bsTouch.GetPosition(0));

        Finger(120, 230, TouchPhase.Began);
        Finger(120, 230, TouchPhase.Stationary);
        // From (120,230) to (200,250) is +80 across and +20 down, the move checked next.
        Finger(200, 250, TouchPhase.Moved);
        Assert.Equal(new Vector2(80, 20), Px(bsTouch.GetMoveValue(0)));   // right and down
        Finger(200, 250, TouchPhase.Ended);
        // A fifth frame gives the readers the None entry and the (-1,-1) position expected below.
        Assert.True(Player.Frames(1));

        object[] states = { bsTouchStatus.Start, bsTouchStatus.On, bsTouchStatus.Move, bsTouchStatus.End, bsTouchStatus.None };
        Assert.Equal(states, onKey.Seen.ToArray());
        Assert.Equal(states, inRect.Seen.ToArray());
        Assert.Equal(new object[] { new Vector2(120, 230), new Vector2(120, 230), new Vector2(200, 250), new Vector2(200, 250), new Vector2(-1, -1) }, at.Seen.ToArray());
        Assert.Equal(new[] { "Start", "On", "Move", "End", "TouchEnd" }, receiver.Got.ToArray());
        Play.NoErrors();
    }

    /// <summary>Touches outside, on a font sprite (by its anchor), on the world layer, and the two locks.</summary>
    [Fact]
    public void TouchFindsFontSpritesKeepsLayersAndLocks()
    {
        Fresh();
        bsFontSprite menu = new bsFontSprite();
        menu.CreateFontSprite(bsWindow.gui);
        menu.text = "MENU";
        menu.xy = new Vector2(300, 400);
        bsFontSprite centred = new bsFontSprite();
        centred.CreateFontSprite(bsWindow.gui);
        centred.text = "OK";
        centred.TextMeshData.anchor = TextAnchor.MiddleCenter;
        centred.xy = new Vector2(300, 600);
        bsSprite worldKey = Key(bsWindow.world, "worldKey", 0, 0);
        bsSprite guiKey = Key(bsWindow.gui, "guiKey", 0, 0);

        // Two pixels inside MENU's bottom-right corner, since by default the text extends right
        // and down from xy; the centred OK lies far below, so only MENU reports Start.
        Finger(300 + menu.width - 2, 400 + menu.height - 2, TouchPhase.Began);
        Assert.Equal(bsTouchStatus.Start, bsTouch.GetTouchObject(menu));
        Assert.Equal(bsTouchStatus.None, bsTouch.GetTouchObject(centred));
        // With MiddleCenter anchoring, xy is the text's centre, so its top left is xy minus half
        // the size; one pixel in from there lands on OK.
        Finger(300 - centred.width / 2 + 1, 600 - centred.height / 2 + 1, TouchPhase.Began);
        Assert.Equal(bsTouchStatus.Start, bsTouch.GetTouchObject(centred));
        Assert.Equal(bsTouchStatus.None, bsTouch.GetTouchObject(menu));

        Finger(50, 50, TouchPhase.Began);   // both keys are under the finger, each seen by its own camera
        Assert.Equal(bsTouchStatus.Start, bsTouch.GetTouchObject(guiKey.gameObject));
        Assert.Equal(bsTouchStatus.Start, bsTouch.GetTouchObject(worldKey.gameObject));
        // (50,50) lies outside the rect spanning 60..70, so it stays None; the overload that takes
        // a status answers with a bool.
        Assert.Equal(bsTouchStatus.None, bsTouch.GetRectStatus(new Rect(60, 60, 10, 10)));
        Assert.True(bsTouch.GetRectStatus(new Rect(0, 0, 100, 100), bsTouchStatus.Start));

        // LockFlag is static, which is why Fresh resets it before each test.
        bsTouch.LockFlag = true;
        Assert.Equal(bsTouchStatus.None, bsTouch.GetTouchObject(guiKey.gameObject));
        Assert.Equal(-1, bsTouch.x(0));
        bsTouch.LockFlag = false;
        bsTouch.SetLock();   // holds until a frame without touches
        Finger(50, 50, TouchPhase.Stationary);
        Assert.Equal(bsTouchStatus.None, bsTouch.GetTouchObject(guiKey.gameObject));
        // A frame with an empty touch list is what releases SetLock, so the Began that follows is
        // seen again.
        Input.SetTouches();
        Assert.True(Player.Frames(1));
        Finger(50, 50, TouchPhase.Began);
        Assert.Equal(bsTouchStatus.Start, bsTouch.GetTouchObject(guiKey.gameObject));
        Play.NoErrors();
    }

    /// <summary>A world object under a main camera that has scrolled is found where it is drawn.</summary>
    [Fact]
    public void TouchFindsWorldObjectsUnderAScrolledCamera()
    {
        Fresh();
        bsSprite worldKey = Key(bsWindow.world, "worldKey", 400, 300);
        bsWindow.MainCamera.x += 200;   // the view moves right: the key is drawn at (200,300)
        bsWindow.MainCamera.y += 100;   // and down: at (200,200)
        // (250,250) is inside the key's drawn square at 200..300 by 200..300, not its unscrolled
        // place at 400..500 by 300..400.
        Finger(250, 250, TouchPhase.Began);
        Assert.Equal(bsTouchStatus.Start, bsTouch.GetTouchObject(worldKey.gameObject));
        Play.NoErrors();
    }

    static bsButton Button(bsSprite sprite)
    {
        // The button shares the sprite's object, which is where colour, rotation and scale are
        // read back.
        bsButton button = sprite.gameObject.AddComponent<bsButton>();
        return button;
    }

    [Fact]
    public void ButtonShowsThePressAndReportsItsStatus()
    {
        Fresh();
        bsSprite key = Key(bsWindow.gui, "key", 100, 100);
        bsButton button = Button(key);
        button.PushColor = new Color(1, 0, 0, 1);
        button.PushSpin = new Vector3(0, 0, 15);
        // Saved before any press so the release can be checked against the original scale.
        Vector3 scale = key.gameObject.transform.localScale;
        Reader status = Read(() => button.TouchStatus);

        // The press shows after this one frame: red colour and a 15 degree turn about z.
        Finger(150, 150, TouchPhase.Began);
        Assert.Equal(new Color(1, 0, 0, 1), key.color);
        Assert.Equal(Quaternion.Euler(0, 0, 15), key.gameObject.transform.localRotation);
        Finger(150, 150, TouchPhase.Ended);
        // The extra frame lets the reader record None, after which the button is back to white,
        // its scale and no rotation.
        Assert.True(Player.Frames(1));
        Assert.Equal(new object[] { bsTouchStatus.Start, bsTouchStatus.End, bsTouchStatus.None }, status.Seen.ToArray());
        Assert.Equal(new Color(1, 1, 1, 1), key.color);
        Assert.Equal(scale, key.gameObject.transform.localScale);
        Assert.Equal(Quaternion.Euler(0, 0, 0), key.gameObject.transform.localRotation);
        Play.NoErrors();
    }

    /// <summary>The default PushSize (1,1) leaves a pressed button its size.</summary>
    [Fact]
    public void PushSizeScalesThePressedButton()
    {
        Fresh();
        bsSprite key = Key(bsWindow.gui, "key", 100, 100);
        bsButton button = Button(key);
        Finger(150, 150, TouchPhase.Began);
        Assert.Equal(new Vector2(100, 100), new Vector2(key.width, key.height));
        Finger(150, 150, TouchPhase.Ended);
        // Set between presses; the next press scales 100x100 by 0.5 to 50x50.
        button.PushSize = new Vector2(0.5f, 0.5f);
        Finger(150, 150, TouchPhase.Began);
        Assert.Equal(new Vector2(50, 50), new Vector2(key.width, key.height));
        Play.NoErrors();
    }

    /// <summary>Touch swaps the texture while pressed, Change toggles it each tap; CheckStartTouch ignores a
    /// touch that slid onto the button.</summary>
    [Fact]
    public void ButtonSwapsSpritesAndChecksWhereTheTouchStarted()
    {
        Fresh();
        Texture2D pushed = new Texture2D(16, 16);
        bsSprite touch = Key(bsWindow.gui, "touch", 0, 0);
        bsButton touchButton = Button(touch);
        // Touch mode shows PushSprite only while pressed; Change mode flips between PushSprite and
        // the box texture on each tap, with SpriteColor on the pushed side.
        touchButton.SpriteChangeType = bsButtonSpriteChangeType.Touch;
        touchButton.PushSprite = pushed;
        bsSprite change = Key(bsWindow.gui, "change", 200, 0);
        bsButton changeButton = Button(change);
        changeButton.SpriteChangeType = bsButtonSpriteChangeType.Change;
        changeButton.PushSprite = pushed;
        changeButton.SpriteColor = new Color(0, 0, 1, 1);

        Finger(50, 50, TouchPhase.Began);
        Assert.Same(pushed, touch.texture);
        Finger(50, 50, TouchPhase.Ended);
        Assert.True(Player.Frames(1));
        Assert.Same(bsGame.BoxTexture, touch.texture);

        // The change key covers 200..300 across, so (250,50) lands on it and the first tap
        // switches it to the pushed texture and blue.
        Player.TouchAt(250, 50);
        Assert.True(Player.Frames(1));
        Assert.Same(pushed, change.texture);
        Assert.Equal(new Color(0, 0, 1, 1), change.color);
        // A second tap switches back to the box texture and white.
        Player.TouchAt(250, 50);
        Assert.True(Player.Frames(1));
        Assert.Same(bsGame.BoxTexture, change.texture);
        Assert.Equal(new Color(1, 1, 1, 1), change.color);

        touchButton.CheckStartTouch = true;
        Reader status = Read(() => touchButton.TouchStatus);
        // The touch begins at y 300, below the key's 0..100 span, then slides onto it; with
        // CheckStartTouch the button never reports End and keeps its texture.
        Finger(50, 300, TouchPhase.Began);
        Finger(50, 50, TouchPhase.Moved);
        Finger(50, 50, TouchPhase.Ended);
        Assert.DoesNotContain(bsTouchStatus.End, status.Seen);
        Assert.Same(bsGame.BoxTexture, touch.texture);
        Play.NoErrors();
    }

    [Fact]
    public void ScreenPadGivesEachButtonsStatusByName()
    {
        Fresh();
        GameObject padObject = bsWindow.CreateGameObject(bsWindow.gui, "Pad");
        padObject.AddComponent<bsScreenPadScript>();
        Button(Key(padObject, "A", 0, 0));
        Button(Key(padObject, "B", 200, 0));
        // The wrapper is pointed at the object holding bsScreenPadScript, and buttons are looked
        // up among its children by object name.
        bsScreenPad pad = new bsScreenPad();
        pad.gameObject = padObject;
        Reader a = Read(() => pad.GetButton("A"));
        Reader b = Read(() => pad.GetButton("B"));

        // One tap on A: its reader gets Start then End while B stays None over the same two
        // frames.
        Player.TouchAt(50, 50);
        Assert.Equal(new object[] { bsTouchStatus.Start, bsTouchStatus.End }, a.Seen.ToArray());
        Assert.Equal(new object[] { bsTouchStatus.None, bsTouchStatus.None }, b.Seen.ToArray());
        // An unknown name gives None.
        Assert.Equal(bsTouchStatus.None, pad.GetButton("C"));
        Assert.Same(padObject.transform.Find("B").GetComponent<bsSpriteScript>(), pad.GetSprite("B"));
        Assert.NotNull(pad.PadScript);
        Play.NoErrors();
    }

    static bsScrollArea ScrollArea()
    {
        GameObject obj = bsWindow.CreateGameObject(bsWindow.gui, "Scroll");
        obj.AddComponent<bsScrollAreaScript>();
        bsScrollArea area = new bsScrollArea();
        area.gameObject = obj;
        // TouchRect bounds where a drag may begin; ScrollRect holds the minimums with zero width
        // and height, so each axis stays between its minimum and 0.
        area.TouchRect = new Rect(0, 0, 640, 480);
        area.ScrollRect = new Rect(-300, -100, 0, 0);   // x from -300 to 0, y from -100 to 0
        return area;
    }

    [Fact]
    public void ScrollAreaFollowsADragWithinItsLimits()
    {
        Fresh();
        bsScrollArea area = ScrollArea();
        bsGameObject content = area.ScrollAreaScript.ScrollObject;
        Assert.Same(area.ScrollObject, content.gameObject);

        // (300,600) is below the 480-high touch rect, so the drag that follows leaves ScrollValue
        // at zero.
        Finger(300, 600, TouchPhase.Began);   // outside the touch rect: no scrolling
        Finger(200, 560, TouchPhase.Moved);
        Finger(200, 560, TouchPhase.Ended);
        Assert.Equal(Vector2.zero, area.ScrollValue);

        Finger(300, 200, TouchPhase.Began);
        // 20 left and 10 up from the start scrolls by (-20,-10): the content follows the finger.
        Finger(280, 190, TouchPhase.Moved);
        Assert.Equal(new Vector2(-20, -10), area.ScrollValue, Near);
        Assert.Equal(bsTouchStatus.None, bsTouch.GetRectStatus(new Rect(0, 0, 640, 960)));   // locked while scrolling
        // (100,100) is (-200,-100) from the start at (300,200), which puts y exactly on its limit.
        Finger(100, 100, TouchPhase.Moved);
        Assert.Equal(new Vector2(-200, -100), area.ScrollValue, Near);   // y stops at -100
        // (0,100) is -300 across from the start, the x limit; y stays clamped at -100.
        Finger(0, 100, TouchPhase.Moved);
        Assert.Equal(new Vector2(-300, -100), area.ScrollValue, Near);   // x stops at -300

        // Setting ScrollValue directly jumps there without a drag.
        area.ScrollValue = new Vector2(-50, 0);   // scrolling to a point
        Assert.Equal(new Vector2(-50, 0), area.ScrollValue);
        Play.NoErrors();
    }

    /// <summary>Lifting the finger ends the scroll, frees the touch, and AutoScroll glides on and slows down.</summary>
    [Fact]
    public void ScrollAreaStopsGlidesAndFreesTheTouch()
    {
        Fresh();
        bsScrollArea area = ScrollArea();
        area.ScrollAreaScript.AutoScroll = 2;
        Finger(300, 200, TouchPhase.Began);
        Finger(280, 200, TouchPhase.Moved);
        // The Ended touch still moves: 280 to 240 is -40, making -60 in all, and that last -40 is
        // the step the glide starts from.
        Finger(240, 200, TouchPhase.Ended);
        Assert.Equal(new Vector2(-60, 0), area.ScrollValue, Near);
        // With AutoScroll 2 the step halves each frame: -40 gives -100, then -20 gives -120.
        Assert.True(Player.Frames(1));
        Assert.Equal(new Vector2(-100, 0), area.ScrollValue, Near);   // glides by the last move
        Assert.True(Player.Frames(1));
        Assert.Equal(new Vector2(-120, 0), area.ScrollValue, Near);   // then half of it
        // After 20 more frames the halved steps fall below a pixel, so five further frames leave x
        // the same to zero decimals.
        Assert.True(Player.Frames(20));
        float stop = area.ScrollValue.x;
        Assert.True(Player.Frames(5));
        Assert.Equal(stop, area.ScrollValue.x, 0);
        // A touch far outside the area reports Start, showing that lifting the finger released the
        // lock taken while scrolling.
        Finger(10, 900, TouchPhase.Began);
        Assert.Equal(bsTouchStatus.Start, bsTouch.GetRectStatus(new Rect(0, 800, 100, 160)));
        Play.NoErrors();
    }
}
