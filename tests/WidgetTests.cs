/*
 * Builds each widget under the gui window, sets its size, colors and values, then checks where its
 * sprites land in pixels and which masks, rotations and texture pixels result. Positions are read
 * back from renderer bounds, where one world unit is 100 px and y is flipped so that it grows
 * downward. Several tests trace values that fall outside their allowed range to show that the
 * widget clamps them.
 */
using UnityEngine;
using Xunit;

/// <summary>F5 bsGaugeSprite, F6 bsCircleGauge, F7 bsWindowSprite, F8 bsLineSprite, F9 bsGraph (radar),
/// F10 bsParticle: create them and set their values.</summary>
public class WidgetTests
{
    /// <summary>
    /// Rounds to whole pixels so float error in the bounds cannot break the exact Rect comparisons.
    /// </summary>
    static float R(float v) { return (float)System.Math.Round(v); }

    /// <summary>Drawn rectangle in px: x, y of the top left, width, height.</summary>
    static Rect Drawn(GameObject obj)
    {
        // World y grows upward, so the top edge is -max.y; for example, min.x 0.1 and max.y -0.2
        // give a top left of (10, 20).
        Bounds b = obj.GetComponent<Renderer>().bounds;
        return new Rect(R(b.min.x * 100), R(-b.max.y * 100), R(b.size.x * 100), R(b.size.y * 100));
    }

    [Fact]
    public void GaugeFillsItsShareInsideTheFrame()
    {
        Play.Scene("Framework");
        bsGaugeSprite gauge = new bsGaugeSprite();
        gauge.CreateGaugeSprite(bsWindow.gui);
        gauge.xy = new Vector2(10, 20);
        gauge.width = 100;
        gauge.height = 12;
        gauge.LineWidth = 1;
        gauge.GaugeValueMax = 50;
        gauge.GaugeValue = 25;
        gauge.color = new Color(1, 0, 0, 1);
        gauge.BackColor = new Color(0, 0, 1, 1);

        Assert.Equal(new Rect(10, 20, 100, 12), Drawn(gauge.BackSprite.gameObject));
        // The fill sits inside the 1 px frame line on each side, so it can use 98 by 10, and 25 of
        // 50 fills 49.
        Assert.Equal(new Rect(11, 21, 49, 10), Drawn(gauge.GaugeSprite.gameObject));   // half of 98
        Assert.Equal(new Color(1, 0, 0, 1), gauge.GaugeSprite.color);
        Assert.Equal(new Color(0, 0, 1, 1), gauge.BackSprite.color);

        gauge.GaugeValue = 80;   // kept within 0..max
        Assert.Equal(50, gauge.GaugeValue);
        Assert.Equal(98f, Drawn(gauge.GaugeSprite.gameObject).width);
        gauge.GaugeValue = -5;
        Assert.Equal(0f, Drawn(gauge.GaugeSprite.gameObject).width);
        Play.NoErrors();
    }

    [Fact]
    public void CircleGaugeTurnsItsMasksToTheValue()
    {
        Play.Scene("Framework");
        bsCircleGauge gauge = new bsCircleGauge();
        gauge.CreateCircleGauge(bsWindow.gui);
        Assert.True(Player.Frames(1));
        gauge.width = 80;
        gauge.height = 60;
        gauge.color = new Color(0, 1, 0, 1);
        Transform t = gauge.gameObject.transform;
        // The 80 by 60 gauge is centred on its origin, so each half is 40 wide and the top edge is
        // at -30.
        Assert.Equal(new Rect(0, -30, 40, 60), Drawn(t.Find("_RightSprite").gameObject));   // halves either side of the centre
        Assert.Equal(new Rect(-40, -30, 40, 60), Drawn(t.Find("_LeftSprite").gameObject));
        Assert.Equal(128f, t.Find("_RightSprite").GetComponent<SpriteRenderer>().sprite.rect.x);
        Assert.Equal(new Color(0, 1, 0, 1), t.Find("_LeftSprite").GetComponent<SpriteRenderer>().color);

        GameObject right = t.Find("_RightMask").gameObject, left = t.Find("_LeftMask").gameObject;
        // This is with the default spin to the right and a full turn of 360.
        gauge.GaugeValue = 25;   // a quarter: the right mask is off, the left one turned back a quarter
        Assert.False(right.activeSelf);
        Assert.Equal(Quaternion.Euler(0, 0, 270), left.transform.localRotation);
        // At three quarters the right mask is back on and turned to 270, while the left mask
        // returns to 0.
        gauge.GaugeValue = 75;
        Assert.True(right.activeSelf);
        Assert.Equal(Quaternion.Euler(0, 0, 270), right.transform.localRotation);
        Assert.Equal(Quaternion.Euler(0, 0, 0), left.transform.localRotation);
        gauge.MaxAngle = 180;   // the full value now fills half the circle
        gauge.GaugeValue = 100;
        Assert.False(right.activeSelf);
        Assert.Equal(Quaternion.Euler(0, 0, 0), left.transform.localRotation);

        // Spinning left swaps the roles of the two masks: at a quarter the left mask is off and
        // the right one is turned to 90.
        gauge.isSpinRight = false;
        gauge.MaxAngle = 360;
        gauge.GaugeValue = 25;
        Assert.False(left.activeSelf);
        Assert.Equal(Quaternion.Euler(0, 0, 90), right.transform.localRotation);
        gauge.GaugeValueMax = 20;   // the value is kept within the new maximum: the circle is full
        Assert.Equal(20, gauge.GaugeValue);
        Assert.Equal(Quaternion.Euler(0, 0, 0), left.transform.localRotation);
        Play.NoErrors();
    }

    [Fact]
    public void WindowSpriteFramesItsCentre()
    {
        Play.Scene("Framework");
        bsWindowSprite window = new bsWindowSprite();
        window.CreateWindowSprite(bsWindow.gui);
        window.xy = new Vector2(100, 200);
        window.width = 300;
        window.height = 120;
        window.LineWidth = 4;
        window.color = new Color(0, 0, 0, 1);
        window.WindowSpriteScript.LineColor = new Color(1, 1, 1, 1);

        bsWindowSpriteScript s = window.WindowSpriteScript;
        // The centre is inset by the line width of 4 on each side: 300 − 8 = 292 wide and 120 − 8
        // = 112 high, starting at (104, 204).
        Assert.Equal(new Rect(104, 204, 292, 112), Drawn(s.CenterSprite.gameObject));
        Assert.Equal(new Rect(100, 200, 300, 4), Drawn(s.TopSprite.gameObject));
        // The bottom line starts at 200 + 120 − 4 = 316, and the right line starts at 100 + 300 −
        // 4 = 396.
        Assert.Equal(new Rect(100, 316, 300, 4), Drawn(s.ButtomSprite.gameObject));
        Assert.Equal(new Rect(100, 200, 4, 120), Drawn(s.LeftSprite.gameObject));
        Assert.Equal(new Rect(396, 200, 4, 120), Drawn(s.RightSprite.gameObject));
        Assert.Equal(new Color(0, 0, 0, 1), s.CenterSprite.color);
        Assert.Equal(new Color(1, 1, 1, 1), s.RightSprite.color);
        // A width of 0 is raised to 1.
        window.width = 0;
        Assert.Equal(1, window.width);
        Play.NoErrors();
    }

    /// <summary>The far end of the line sprite (its top edge before the spin), in px.</summary>
    static Vector2 FarEnd(bsLineSprite line)
    {
        Sprite sprite = line.gameObject.GetComponent<SpriteRenderer>().sprite;
        // Takes the local point at x 0 with y equal to the sprite's height in units, then moves it
        // through the object's rotation and scale into world space and converts it to px.
        Vector3 p = line.gameObject.transform.TransformPoint(new Vector3(0, sprite.rect.height / 100f, 0));
        return new Vector2(R(p.x * 100), R(-p.y * 100));
    }

    [Fact]
    public void LineSpriteRunsFromStartToEnd()
    {
        Play.Scene("Framework");
        bsLineSprite line = new bsLineSprite();
        line.CreateLine(bsWindow.gui, new Vector2(100, 100), new Vector2(130, 140));
        // From (100, 100) to (130, 140) the distance is √(30² + 40²) = 50, and the default width
        // is 2.
        Assert.Equal(new Vector2(2, 50), new Vector2(line.width, line.height));
        Assert.Equal(new Vector2(130, 140), FarEnd(line));

        // From (100, 100) to (40, 100) the distance is 60, pointing left.
        line.SetEndPosition(new Vector2(40, 100));   // to the left
        Assert.Equal(60, line.height);
        Assert.Equal(new Vector2(40, 100), FarEnd(line));
        line.SetWidth(6);
        Assert.Equal(6, line.width);

        Assert.True(Player.Frames(1));
        // The frames around the move let the update run; from (40, 20) to the kept end (40, 100)
        // the distance is 80.
        line.xy = new Vector2(40, 20);   // moving the start keeps the end
        Assert.True(Player.Frames(1));
        Assert.Equal(80, line.height);
        Assert.Equal(new Vector2(40, 100), FarEnd(line));
        Assert.Equal(new Vector2(40, 100), line.EndPoint);
        Play.NoErrors();
    }

    /// <summary>Alpha of the graph's polygon at a point from the graph's top left.</summary>
    static float Filled(bsSprite sprite, int x, int y)
    {
        Texture2D t = sprite.gameObject.GetComponent<SpriteRenderer>().sprite.texture;
        // Texture rows count up from the bottom, so y measured from the top is flipped as height −
        // 1 − y.
        return t.GetPixel(x, t.height - 1 - y).a;
    }

    [Fact]
    public void GraphDrawsTheRadarOfItsValues()
    {
        Play.Scene("Framework");
        bsGraph graph = new bsGraph();
        graph.CreateGraph(bsWindow.gui);
        Assert.Same(bsWindow.gui, graph.parent);
        Assert.Equal("status0", graph[0].GraphName);
        Assert.Equal(300, graph.GraphSize);
        // (150, 10) lies near the top centre, on the outline's first corner.
        Assert.Equal(1f, Filled(graph.GraphScript.BackSprite, 150, 10));   // the outline reaches the top
        Assert.Equal(0f, Filled(graph.GraphScript.GraphSprite, 150, 10));  // 100 of 500: near the centre

        // Raising the value to its maximum pushes the first corner out to the outline, while (280,
        // 100), toward the next corner, stays empty.
        graph[0].GraphValue = 400;
        graph[0].GraphMaxValue = 400;
        graph.UpdateGraph();
        Assert.Equal(1f, Filled(graph.GraphScript.GraphSprite, 150, 10));
        Assert.Equal(0f, Filled(graph.GraphScript.GraphSprite, 280, 100));   // the next value is still low

        graph.AddStatus("speed", 0);   // six corners now; below 10% still shows 10%
        graph.GraphSize = 200;
        graph.UpdateGraph();
        Assert.Equal(6, graph.GraphScript.GraphCount);
        // With GraphSize 200 the texture is 200 wide, and (100, 98) lies at its centre, which the
        // polygon covers.
        Assert.Equal(1f, Filled(graph.GraphScript.GraphSprite, 100, 98));
        Assert.Equal(200, graph.GraphScript.GraphSprite.texture.width);
        Play.NoErrors();
    }

    [Fact]
    public void ParticleGetsItsSystemUnderItsParent()
    {
        Play.Scene("Framework");
        bsParticle particle = new bsParticle();
        particle.CreateParticle(bsWindow.gui);
        particle.xy = new Vector2(30, 40);
        Assert.NotNull(particle.pSystem);
        Assert.Same(bsWindow.gui, particle.parent);
        // A position of (30, 40) in px becomes (0.3, -0.4) in local units: divided by 100, with y
        // negated.
        Assert.Equal(new Vector3(0.3f, -0.4f, 0), particle.gameObject.transform.localPosition);
        Play.NoErrors();
    }
}
