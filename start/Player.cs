using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The player's hands and eyes: touches on the screen, frames, and the screen as text.
/// Screen points are in the design's pixels, from the top left corner.
/// </summary>
public static class Player
{
    /// <summary>Runs frames; false once a scene without a builder was asked for.</summary>
    public static bool Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            if (!Engine.RunFrame()) { return false; }
        }
        return true;
    }

    /// <summary>A tap (touch down one frame, up the next) on a screen point.</summary>
    public static bool TouchAt(float x, float y)
    {
        Vector2 p = new Vector2(x, Screen.height - y);
        Input.SetTouches(new Touch { position = p, phase = TouchPhase.Began });
        if (!Frames(1)) { return false; }
        Input.SetTouches(new Touch { position = p, phase = TouchPhase.Ended });
        return Frames(1);
    }

    /// <summary>A tap on the middle of an object under gui (e.g. "ButtomStatus/Key0/ButtonA").</summary>
    public static bool Touch(string guiPath)
    {
        GameObject obj = bsWindow.FindGuiObject(guiPath);
        if (obj == null) { throw new ArgumentException("no object " + guiPath); }
        Collider2D collider = obj.GetComponent<Collider2D>();
        Renderer renderer = obj.GetComponent<Renderer>();
        Vector3 world = collider != null ? collider.bounds.center : renderer != null ? renderer.bounds.center : obj.transform.position;
        Vector3 screen = bsWindow.GuiCamera.GetComponent<Camera>().WorldToScreenPoint(world);
        return TouchAt(screen.x, Screen.height - screen.y);
    }

    /// <summary>Every text on screen, top to bottom then left to right: "x,y text".</summary>
    public static List<string> ScreenText()
    {
        List<KeyValuePair<Vector2, string>> texts = new List<KeyValuePair<Vector2, string>>();
        foreach (TextMesh mesh in Engine.RootObjects.SelectMany(r => r.GetComponentsInChildren<TextMesh>()))
        {
            Renderer renderer = mesh.GetComponent<Renderer>();
            if (mesh.name == "_ShadowFontSprite" || mesh.PlainText.Length == 0 || (renderer != null && !renderer.enabled)) { continue; }
            bsCameraScript camera = mesh.gameObject.layer == bsWindow.GuiCamera.gameObject.layer ? bsWindow.GuiCamera : bsWindow.MainCamera;
            Vector3 screen = camera.GetComponent<Camera>().WorldToScreenPoint(mesh.transform.position);
            Vector2 at = new Vector2(Mathf.RoundToInt(screen.x), Mathf.RoundToInt(Screen.height - screen.y));
            if (at.x < 0 || at.y < 0 || at.x >= Screen.width || at.y >= Screen.height) { continue; }
            texts.Add(new KeyValuePair<Vector2, string>(at, mesh.PlainText));
        }
        return texts.OrderBy(t => t.Key.y).ThenBy(t => t.Key.x).Select(t => t.Key.x + "," + t.Key.y + " " + t.Value.Replace("\n", " / ")).ToList();
    }
}
