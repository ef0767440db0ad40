/*
 * Builds and runs the choice menu. AddSelect adds a button sprite with a centred label and its
 * goto target, and Start stacks the buttons vertically on screen. Update returns the target of the
 * first tapped button. Init recreates the container and deletes the old buttons before a new set
 * is added.
 */
using UnityEngine;
using System.Collections.Generic;

public class bsAdvSelectWindowData {
    public bsGameObject bsObj = new bsGameObject();
    public List<bsSprite> BackTexture = new List<bsSprite>();
    public List<bsFontSprite> TextSprite = new List<bsFontSprite>();
    public List<string> GotoList = new List<string>();
    Color TextColor = new Color(1, 1, 1, 1);
    /// <summary>
    /// Font size as a percentage of half the button height.
    /// </summary>
    int TextSize = 100;
    Vector2 TextPosition = Vector2.zero;
    public bool isSelect {
        get {
            return TextSprite.Count > 0;
        }
    }
    public void AddSelect(string go, string text, bsTexture texture) {
        GotoList.Add(go);
        bsSprite sp = new bsSprite();
        sp.CreateSprite(bsObj.gameObject, texture);
        sp.z = -10;
        sp.SpriteScript.gameObject.AddComponent<bsButton>().PushColor = new Color(0.3f, 0.3f, 0.3f, 1);
        sp.gameObject.AddComponent<BoxCollider2D>();
        sp.gameObject.name = "Select_" + text;
        BackTexture.Add(sp);

        bsFontSprite fontSp = new bsFontSprite();
        fontSp.CreateFontSprite(sp.gameObject);
        fontSp.position = new Vector3(TextPosition.x, TextPosition.y, -1);
        // Sized from the first button, e.g. a 100 px tall button with TextSize 100 gives size 50.
        fontSp.FontSize = (int)(BackTexture[0].height / 2.0f * (TextSize / 100.0f));
        fontSp.text = text;
        fontSp.color = TextColor;
        fontSp.TextMeshData.anchor = TextAnchor.MiddleCenter;
        fontSp.gameObject.name = "SelectFont_" + text;
        TextSprite.Add(fontSp);
    }

    public void Start() {
        // Centres the stack with a 10 px gap, e.g. height 720 and three 100 px buttons: (720 -
        // 330) / 2 = 195, so y is 195, 305 and 415.
        int StartY = (bsWindow.height - TextSprite.Count * (BackTexture[0].height + 10)) / 2;
        for (int i = 0; i < TextSprite.Count; i++) {
            BackTexture[i].xy = new Vector2(bsWindow.width / 2, StartY + i * (BackTexture[0].height + 10));
        }
    }
    public string Update() {
        for (int i = 0; i < TextSprite.Count; i++) {
            // The first button tapped in list order wins.
            if (bsTouch.GetTouchObject(BackTexture[i].gameObject) == bsTouchStatus.End) {
                return GotoList[i];
            }
        }
        return null;
    }

    public void SetTextColor(int r, int g, int b, int a) {
        TextColor = new Color(r / 255.0f, g / 255.0f, b / 255.0f, a / 255.0f);
    }
    public void SetTextSize(int size) {
        TextSize = size;
    }
    public void SetTextPosition(int x, int y) {
        TextPosition = new Vector2(x, y);
    }

    public void Init() {
        bsObj.CreateObject(bsAdvGameScript.AdvGuiGameObject);
        bsObj.gameObject.name = "SelectWindow";
        GotoList.Clear();
        while (BackTexture.Count != 0) {
            BackTexture[0].Delete();
            BackTexture.RemoveAt(0);
        }
        while (TextSprite.Count != 0) {
            TextSprite[0].Delete();
            TextSprite.RemoveAt(0);
        }
        Resources.UnloadUnusedAssets();
    }
}
