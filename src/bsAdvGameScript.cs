/*
 * Runs a text-adventure script as one Unity component. The static StartScript builds the world,
 * GUI and script root objects and then loads the entry script. Each Update reads command names
 * from the active script reader and dispatches them with SendMessage. Registered function names go
 * to the caller's MessageObject, and all other names go to this component's own methods. The
 * private parameterless methods read their arguments from the reader and pass them to the public
 * overloads, which do the work. Waiting commands hold the interpreter through WaitLoadComand or
 * WaitLoadComandTime, and stacked scripts take over from the base script until ScriptEnd pops
 * them.
 */
using UnityEngine;
using System.Collections.Generic;

public class bsAdvGameScript : MonoBehaviour {
    private static bool debugMode;
    /// <summary>
    /// Static handles to the single running instance and its two scene roots; StartScript sets them
    /// and end clears runScript.
    /// </summary>
    private static GameObject advWorldGameObject;
    private static GameObject advGuiGameObject = null;
    private static bsAdvGameScript runScript;

    private GameObject MessageObject;
    /// <summary>
    /// When true, Update re-runs the stored command each frame instead of reading a new one, so
    /// waiting commands can poll until they clear it.
    /// </summary>
    private bool WaitLoadComand;
    /// <summary>
    /// Frames left to skip before reading commands again; set by WaitTime and counted down once per
    /// Update.
    /// </summary>
    private int WaitLoadComandTime;
    private string StartScriptPath;
    /// <summary>
    /// Index into TextWindow used by every text and name-window command; it starts at 0, and -1
    /// turns off tap-to-advance in Update.
    /// </summary>
    private int TargetTextWindowID;
    /// <summary>
    /// Set by commands that load or push a script, so LoadComandFrame does not call NextComand on
    /// the newly active reader.
    /// </summary>
    private bool ReturnFlag;
    private bsScriptReader scriptFile;
    /// <summary>
    /// Scripts pushed by StackScript; the last one is the active reader returned by ScriptFile.
    /// </summary>
    private List<bsScriptReader> StackScriptFile = new List<bsScriptReader>();
    private string comand = string.Empty;
    /// <summary>
    /// Four full-screen background layers, built in Awake and driven by bgt.
    /// </summary>
    private bsSprite[] BackTexture = new bsSprite[4];
    /// <summary>
    /// Scratch argument slots reused by many commands; WaitTextWindowEnd and WaitCharMoveEnd keep
    /// their wait target in slot 0 between frames.
    /// </summary>
    private int[] ArgumentIntData = new int[10];
    private string[] ArgumentData = new string[10];
    private bsAdvTextWindowData[] TextWindow = new bsAdvTextWindowData[5];
    private List<bsAdvCharSpriteData> CharSpriteList = new List<bsAdvCharSpriteData>();
    private bsTexture SelectWindowTextureData = new bsTexture();
    private bsAdvSelectWindowData SelectWindow = new bsAdvSelectWindowData();
    private bsSound BgmData = new bsSound();
    private string folderPath = string.Empty;

    public static GameObject AdvGuiGameObject {
        get { return advGuiGameObject; }
    }
    public static bool DebugMode {
        get { return debugMode; }
        set { debugMode = value; }
    }
    public static GameObject AdvWorldGameObject {
        get { return advWorldGameObject; }
    }
    public static bsAdvGameScript RunScript {
        get { return runScript; }
    }

    /// <summary>
    /// Tears down any running instance, creates the roots, and always loads "StartScript";
    /// ScriptPath is only stored for a later StartScript() call. AddComponent runs Awake at once,
    /// and Awake needs AdvWorldGameObject, so the world object must be created first.
    /// </summary>
    public static bsAdvGameScript StartScript(GameObject pobj, string FolderPath, string ScriptPath) {
        end();
        advWorldGameObject = bsWindow.CreateGameObject(bsWindow.world, "AdvWorldObject");
        advGuiGameObject = bsWindow.CreateGameObject(bsWindow.gui, "AdvGameObject");
        GameObject obj = bsWindow.CreateGameObject(bsWindow.root, "AdvGameScript");
        runScript = obj.AddComponent<bsAdvGameScript>();
        runScript.Init();
        runScript.MessageObject = pobj;
        runScript.StartScriptPath = ScriptPath;
        // An empty folder stays empty; otherwise a slash is appended, e.g. "Adv" becomes "Adv/",
        // so FolderPath + "bg01" gives "Adv/bg01".
        if (FolderPath == string.Empty) {
            runScript.folderPath = string.Empty;
        }
        else {
            runScript.folderPath = FolderPath + "/";
        }
        runScript.LoadScript("StartScript");
        return runScript;
    }
    /// <summary>
    /// Reloads a script into the existing instance and reactivates the objects hidden by Stop; it
    /// needs the other StartScript overload to have run first.
    /// </summary>
    public static void StartScript(string ScriptPath) {
        RunScript.LoadScript(ScriptPath);
        RunScript.gameObject.SetActive(true);
        AdvWorldGameObject.SetActive(true);
        AdvGuiGameObject.SetActive(true);
    }
    public static void Stop() {
        RunScript.gameObject.SetActive(false);
        AdvWorldGameObject.SetActive(false);
        AdvGuiGameObject.SetActive(false);
    }
    public static void end() {
        if (runScript == null)
            return;
        // Setting the target to -1 stops tap handling in any Update that runs before the deferred
        // Destroy takes effect.
        RunScript.TargetTextWindowID = -1;
        Destroy(runScript.gameObject);
        Destroy(AdvWorldGameObject);
        Destroy(AdvGuiGameObject);
        runScript = null;
    }

    /// <summary>
    /// Top of the script stack, or the base reader when nothing is stacked.
    /// </summary>
    public bsScriptReader ScriptFile {
        get {
            if (StackScriptFile.Count > 0) {
                return StackScriptFile[StackScriptFile.Count - 1];
            }
            else {
                return scriptFile;
            }
        }
    }
    public string FolderPath {
        get { return folderPath; }
    }
    /// <summary>
    /// e.g. with folderPath "Adv/" scripts load from "Adv/AdvScripts/".
    /// </summary>
    public string ScriptFolderPath {
        get { return FolderPath + "AdvScripts/"; }
    }


    /// <summary>
    /// Loads into the active reader, which is the top stacked script if there is one. In DebugMode
    /// it first tries the Data-folder file path + ".txt"; otherwise, or if that fails, it loads
    /// from ScriptFolderPath. Returns whether a file was loaded.
    /// </summary>
    public bool LoadScript(string path) {
        WaitLoadComand = false;
        ReturnFlag = false;
        if (scriptFile == null) {
            scriptFile = new bsScriptReader();
        }
        bool flag = false;
        if (DebugMode) {
            bsFile file = new bsFile();
            file.FolderType = bsFolderType.Data;
            flag = file.Open(path + ".txt", bsFileOpenMode.Read);
            if (flag) {
                ScriptFile.LoadFileString(file.ReadAll());
                file.Close();
            }
        }
        if (!flag) {
            flag = ScriptFile.LoadFile(ScriptFolderPath + path);
        }
        // The variable list is reset on every load, whether or not a file was found.
        ScriptFile.InitVariavleList();
        // On failure the reader gets a small text built from the path and ScriptEnd, e.g. path
        // "intro" gives "intro;\nScriptEnd;".
        if (!flag) {
            ScriptFile.LoadFileString(path + ";\nScriptEnd;");
        }
        Resources.UnloadUnusedAssets();
        return flag;
    }
    /// <summary>
    /// On success it pushes a new reader that becomes ScriptFile; on failure it reports through the
    /// current reader and leaves the stack unchanged.
    /// </summary>
    public bool LoadStackScript(string path) {
        bsScriptReader file = new bsScriptReader();
        if (!file.LoadFile(ScriptFolderPath + path)) {
            ScriptFile.ComandError(ScriptFolderPath + path + " 読み込めません");
            return false;
        }
        StackScriptFile.Add(file);
        return true;
    }
    /// <summary>
    /// Holds the interpreter; Update then re-runs only the current command each frame.
    /// </summary>
    public void StopScript() {
        WaitLoadComand = true;
    }
    public void PlayScript() {
        WaitLoadComand = false;
    }

    private void Init() {
        // On a fresh instance the stack is empty and scriptFile is null, so the static lists are
        // rebuilt each time StartScript creates a new instance.
        if (ScriptFile != null)
            return;
        bsScriptReader.InitGlobalVariavleList();
        //時間毎に生成される必要はないから
        bsScriptReader.InitFunctionList();
        bsScriptReader.InitDefineList();
    }

    /// <summary>
    /// Runs during AddComponent in StartScript. Each background layer covers the window, is centred
    /// at z 10 and starts hidden.
    /// </summary>
    private void Awake() {
        BgmData.CreateSoundObject(gameObject);
        for (int i = 0; i < BackTexture.Length; i++) {
            BackTexture[i] = new bsSprite();
            BackTexture[i].CreateSprite(AdvWorldGameObject, bsGame.BoxTexture);
            BackTexture[i].gameObject.name = "BackTexture" + i;
            BackTexture[i].SetSize(bsWindow.width, bsWindow.height);
            BackTexture[i].position = new Vector3(bsWindow.width / 2, bsWindow.height / 2, 10);
            BackTexture[i].ActiveObject = false;
        }
    }

    //イベント
    private void Start() {
        // MessageObject is assigned right after AddComponent, so it is set by the time Start runs.
        MessageObject.SendMessage("OnAdvScriptStart", SendMessageOptions.DontRequireReceiver);
    }
    /// <summary>
    /// Per-frame order: tap to advance the target window, animate windows and characters, handle
    /// choices, then execute commands. A tapped choice jumps the reader to its target and releases
    /// the wait started by Select.
    /// </summary>
    private void Update() {
        // A tap anywhere on screen advances text only while no choices are shown and a window is
        // targeted.
        if (!SelectWindow.isSelect && TargetTextWindowID != -1) {
            if (bsTouch.GetRectStatus(new Rect(0, 0, bsWindow.width, bsWindow.height)) == bsTouchStatus.End) {
                if (TextWindow[TargetTextWindowID] != null) {
                    TextWindow[TargetTextWindowID].NextText();
                }
            }
        }
        for (int i = 0; i < TextWindow.Length; i++) {
            if (TextWindow[i] == null)
                continue;
            TextWindow[i].Update();
        }
        for (int i = 0; i < CharSpriteList.Count; i++) {
            CharSpriteList[i].Update();
        }
        // A non-null result is the goto target of the tapped choice.
        string go = SelectWindow.Update();
        if (go != null) {
            ScriptFile.GotoFront(go);
            SelectWindow.Init();
            WaitLoadComand = false;
        }
        if (ScriptFile == null)
            return;
        // While a timed wait runs, no commands are read; e.g. WaitTime 30 skips the next 30
        // frames.
        if (WaitLoadComandTime > 0) {
            WaitLoadComandTime--;
            return;
        }
        // Without a wait, commands run back to back in one frame until no command is left, a
        // command starts a wait, or the reader is gone; while waiting, the pending command is
        // re-run once per frame.
        if (!WaitLoadComand) {
            while (!LoadComandFrame() && !WaitLoadComand && WaitLoadComandTime <= 0 && ScriptFile != null) ;
        }
        else {
            LoadComandFrame();
        }
        MessageObject.SendMessage("OnAdvScriptUpdate", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Deletes every character sprite's object and empties the list.
    /// </summary>
    public void DeleteCharSprite() {
        while (CharSpriteList.Count != 0) {
            CharSpriteList[0].sprite.Delete();
            CharSpriteList.RemoveAt(0);
        }
    }
    /// <summary>
    /// Removes only the first character with a matching id; an unknown id does nothing.
    /// </summary>
    public void DeleteCharSprite(string id) {
        for (int i = 0; i < CharSpriteList.Count; i++) {
            if (CharSpriteList[i].id == id) {
                CharSpriteList[i].sprite.Delete();
                CharSpriteList.RemoveAt(i);
                break;
            }
        }
    }
    /// <summary>
    /// Linear search by id that returns null when the id is absent; the character commands below
    /// dereference the result directly.
    /// </summary>
    public bsAdvCharSpriteData GetCharSprite(string id) {
        for (int i = 0; i < CharSpriteList.Count; i++) {
            if (CharSpriteList[i].id == id)
                return CharSpriteList[i];
        }
        return null;
    }
    /// <summary>
    /// Creates the character on first use; otherwise it swaps the texture and moves the sprite. y
    /// is measured from the window height, e.g. height 720 and y -100 place the sprite at 620, and
    /// the pivot (0.5, 1) anchors the image at its top centre.
    /// </summary>
    public void CreateCharSprite(string id, string TexturePath, int x, int y) {
        bsAdvCharSpriteData data = GetCharSprite(id);

        if (data == null) {
            data = new bsAdvCharSpriteData();
            data.id = id;
            data.sprite.CreateObject(AdvGuiGameObject);
            data.sprite.gameObject.name = "CharSprite_" + id;
            data.sprite.position = new Vector3(x, bsWindow.height + y, 0);
            data.texture.CreateSprite(data.sprite.gameObject, new bsTexture(TexturePath));
            data.texture.TexturePivot = new Vector2(0.5f, 1);
            data.texture.gameObject.name = "sprite";
            CharSpriteList.Add(data);
        }
        else {
            data.texture.SetTexture(new bsTexture(TexturePath));
            data.sprite.xy = new Vector2(x, bsWindow.height + y);
        }
    }
    /// <summary>
    /// Shows the speaker at full colour and dims all others to 25%; an unknown id dims everyone.
    /// </summary>
    public void SetTolkChar(string id) {
        bsAdvCharSpriteData sp = GetCharSprite(id);
        for (int i = 0; i < CharSpriteList.Count; i++) {
            if (sp == null || CharSpriteList[i].id != sp.id) {
                CharSpriteList[i].SetColor(0.25f, 0.25f, 0.25f, 1);
            }
            else {
                CharSpriteList[i].SetColor(1, 1, 1, 1);
            }
        }
    }

    /// <summary>
    /// Pops a stacked script, so the reader below becomes active again; OnAdvScriptEnd is sent only
    /// when the base script ends.
    /// </summary>
    public void ScriptEnd() {
        Debug.Log(ScriptFile.LoadFilePath + " is end");
        if (StackScriptFile.Count > 0) {
            StackScriptFile.RemoveAt(StackScriptFile.Count - 1);
        }
        else
        {
            MessageObject.SendMessage("OnAdvScriptEnd", SendMessageOptions.DontRequireReceiver);
        }
    }
    /// <summary>
    /// Reloads the path that was given to the static StartScript.
    /// </summary>
    public void StartScript() {
        LoadScript(StartScriptPath);
    }

    /// <summary>
    /// Reads one or two arguments. With one, it is the action and layer "0" is used; if the reader
    /// reports another argument, the first becomes the layer and the next the action, e.g. "2,
    /// bg01" sets layer 2's texture.
    /// </summary>
    public void bgt() {
        ArgumentData[0] = ScriptFile.LoadArgument(string.Empty);
        if (!ScriptFile.isArgumentFlag) {
            ArgumentData[1] = "0";
        }
        else {
            ArgumentData[1] = ArgumentData[0];
            ArgumentData[0] = ScriptFile.LoadArgument(string.Empty);
        }
        bgt(ArgumentData[1], ArgumentData[0]);
    }
    /// <summary>
    /// data1 is the layer index (0-3) and data2 the action. "true" or "false" shows or hides the
    /// layer, and SetPosition and SetSize read two more ints from the script. Any other value is a
    /// texture path under FolderPath.
    /// </summary>
    public void bgt(string data1, string data2) {
        ArgumentData[0] = data1;
        ArgumentIntData[0] = int.Parse(data1);
        ArgumentData[0] = data2;
        if (ArgumentData[0] == "false") {
            BackTexture[ArgumentIntData[0]].ActiveObject = false;
            return;
        }
        if (ArgumentData[0] == "true") {
            BackTexture[ArgumentIntData[0]].ActiveObject = true;
            return;
        }
        if (ArgumentData[0] == "SetPosition") {
            BackTexture[ArgumentIntData[0]].xy = new Vector2(ScriptFile.LoadArgumentInt(), ScriptFile.LoadArgumentInt());
            return;
        }
        if (ArgumentData[0] == "SetSize") {
            BackTexture[ArgumentIntData[0]].SetSize(ScriptFile.LoadArgumentInt(), ScriptFile.LoadArgumentInt());
            return;
        }
        // The current size is saved and reapplied after SetTexture, so a new image keeps the
        // layer's size.
        ArgumentIntData[1] = BackTexture[ArgumentIntData[0]].width;
        ArgumentIntData[2] = BackTexture[ArgumentIntData[0]].height;
        BackTexture[ArgumentIntData[0]].ActiveObject = true;
        BackTexture[ArgumentIntData[0]].SetTexture(new bsTexture(FolderPath + ArgumentData[0]));
        BackTexture[ArgumentIntData[0]].SetSize(ArgumentIntData[1], ArgumentIntData[2]);
    }

    private void ShowTextWindow() {
        ShowTextWindow(ScriptFile.LoadArgumentBool());
    }
    public void ShowTextWindow(bool flag) {
        TextWindow[TargetTextWindowID].bsObj.ActiveObject = flag;
    }
    private void TextWindowCreate() {
        TextWindowCreate(ScriptFile.LoadArgumentInt(), ScriptFile.LoadArgument(string.Empty));
    }
    /// <summary>
    /// Creates the window slot (ids 0-4) on first use and sets its type; an existing window keeps
    /// its other settings.
    /// </summary>
    public void TextWindowCreate(int id, string type) {
        if (TextWindow[id] == null) {
            TextWindow[id] = new bsAdvTextWindowData();
        }
        TextWindow[id].WindowType = type;
    }
    private void TextWindowTexture() {
        TextWindowTexture(ScriptFile.LoadArgument(string.Empty));
    }
    /// <summary>
    /// The first call builds the window root under the GUI root at z -1, with a centred back sprite
    /// offset by half its size so its corner sits at the window origin; later calls only swap the
    /// texture.
    /// </summary>
    public void TextWindowTexture(string path) {
        bsAdvTextWindowData window = TextWindow[TargetTextWindowID];
        if (!window.bsObj.isCreate) {
            window.bsObj.CreateObject(AdvGuiGameObject);
            window.bsObj.gameObject.name = "TextWindow" + TargetTextWindowID;
            window.bsObj.z = -1;
            window.BackTexture.CreateSprite(window.bsObj.gameObject, new bsTexture(FolderPath + path));
            window.BackTexture.position = new Vector3(window.BackTexture.width / 2, window.BackTexture.height / 2, 0);
            window.BackTexture.TexturePivot = new Vector2(0.5f, 0.5f);
            window.BackTexture.z = 0;
            window.BackTexture.gameObject.name = "BackSprite";
        }
        else {
            window.BackTexture.SetTexture(new bsTexture(FolderPath + path));
        }
    }
    private void TextWindowShake() {
        TextWindowShake(ScriptFile.LoadArgumentInt(), ScriptFile.LoadArgumentInt(), ScriptFile.LoadArgumentInt());
    }
    public void TextWindowShake(int shakeX, int shakeY, int time) {
        TextWindow[TargetTextWindowID].SetShake(shakeX, shakeY, time);
    }
    private void TextWindowSize() {
        TextWindowSize(ScriptFile.LoadArgumentInt(), ScriptFile.LoadArgumentInt());
    }
    /// <summary>
    /// Re-centres after resizing so the corner stays at the window origin, e.g. 800x200 places the
    /// sprite at (400, 100).
    /// </summary>
    public void TextWindowSize(int width, int height) {
        bsAdvTextWindowData window = TextWindow[TargetTextWindowID];
        window.BackTexture.SetSize(width, height);
        window.BackTexture.xy = new Vector2(window.BackTexture.width / 2, window.BackTexture.height / 2);
    }
    private void TextWindowTextColor() {
        TextWindowTextColor(ScriptFile.LoadArgumentInt(), ScriptFile.LoadArgumentInt(), ScriptFile.LoadArgumentInt(), ScriptFile.LoadArgumentInt());
    }
    public void TextWindowTextColor(int r, int g, int b, int a) {
        TextWindow[TargetTextWindowID].SetTextColor(r, g, b, a);
    }
    private void TextWindowPosition() {
        TextWindowPosition(ScriptFile.LoadArgumentInt(), ScriptFile.LoadArgumentInt());
    }
    public void TextWindowPosition(int x, int y) {
        TextWindow[TargetTextWindowID].bsObj.xy = new Vector2(x, y);
    }
    private void TextWindowTextPosition() {
        TextWindowTextPosition(ScriptFile.LoadArgumentInt(), ScriptFile.LoadArgumentInt());
    }
    public void TextWindowTextPosition(int x, int y) {
        TextWindow[TargetTextWindowID].SetTextPosition(x, y);
    }
    private void TextWindowTextSize() {
        TextWindowTextSize(ScriptFile.LoadArgumentInt());
    }
    public void TextWindowTextSize(int size) {
        TextWindow[TargetTextWindowID].SetTextSize(size);
    }
    private void TextWindowTurn() {
        TextWindowTurn(ScriptFile.LoadArgumentBool());
    }
    public void TextWindowTurn(bool flag) {
        TextWindow[TargetTextWindowID].TurnX(flag);
    }
    private void TextWindowTextSpace() {
        TextWindowTextSpace(ScriptFile.LoadArgumentInt());
    }
    public void TextWindowTextSpace(int space) {
        TextWindow[TargetTextWindowID].SetTextSpace(space);
    }
    private void TextWindowTextCount() {
        TextWindowTextCount(ScriptFile.LoadArgumentInt());
    }
    public void TextWindowTextCount(int count) {
        TextWindow[TargetTextWindowID].TextCount = count;
    }
    private void TextWindowMessageSpeed() {
        TextWindowMessageSpeed(ScriptFile.LoadArgumentInt());
    }
    /// <summary>
    /// The speed is stored before the check, so a value of 0 or less is still applied and only
    /// reported as an error.
    /// </summary>
    public void TextWindowMessageSpeed(int speed) {
        TextWindow[TargetTextWindowID].TextSpeed = speed;
        if (TextWindow[TargetTextWindowID].TextSpeed <= 0) {
            ScriptFile.ComandError(" 0以下は設定できません");
        }
    }
    private void NameWindowCreate() {
        NameWindowCreate(ScriptFile.LoadArgument(string.Empty), ScriptFile.LoadArgumentInt(), ScriptFile.LoadArgumentInt(), ScriptFile.LoadArgumentInt(), ScriptFile.LoadArgumentInt());
    }
    /// <summary>
    /// The literal "null" creates the name window without a texture.
    /// </summary>
    public void NameWindowCreate(string TexturePath, int x, int y, int width, int height) {
        if (TexturePath == "null") {
            TextWindow[TargetTextWindowID].CreateNameWindow(null, x, y, width, height);
        }
        else {
            TextWindow[TargetTextWindowID].CreateNameWindow(FolderPath + TexturePath, x, y, width, height);
        }
    }
    private void NameWindowTexture() {
        NameWindowTexture(ScriptFile.LoadArgument(string.Empty));
    }
    public void NameWindowTexture(string TexturePath) {
        TextWindow[TargetTextWindowID].CreateNameWindow(FolderPath + TexturePath);
    }
    private void NameWindowName() {
        NameWindowName(ScriptFile.LoadArgument(string.Empty));
    }
    public void NameWindowName(string name) {
        TextWindow[TargetTextWindowID].SetName(name);
    }
    private void NameWindowNameColor() {
        NameWindowNameColor(ScriptFile.LoadArgumentInt(), ScriptFile.LoadArgumentInt(), ScriptFile.LoadArgumentInt(), ScriptFile.LoadArgumentInt());
    }
    public void NameWindowNameColor(int r, int g, int b, int a) {
        TextWindow[TargetTextWindowID].SetNameColor(r, g, b, a);
    }

    /// <summary>
    /// Clears the target window, then adds each following argument as a line until TextEnd;
    /// _NOTEXT_ stands for an empty line.
    /// </summary>
    private void Text() {
        string text = string.Empty;
        TextWindow[TargetTextWindowID].Init();
        while (true) {
            text = ScriptFile.LoadArgument(string.Empty);
            if (text == "TextEnd")
                break;
            if (text == "_NOTEXT_") {
                text = string.Empty;
            }
            Text(text);
        }
    }
    public void Text(string text) {
        TextWindow[TargetTextWindowID].AddText(text);
    }
    /// <summary>
    /// Like Text, but keeps the existing contents: the first argument goes through AddTextLast and
    /// later ones through AddText.
    /// </summary>
    private void AddText() {
        string text = string.Empty;
        bool added = false;
        while (true) {
            text = ScriptFile.LoadArgument(string.Empty);
            if (text == "TextEnd")
                break;
            if (text == "_NOTEXT_") {
                text = string.Empty;
            }
            if (!added) {
                added = true;
                AddTextLast(text);
            }
            else {
                AddText(text);
            }
        }
    }
    public void AddText(string text) {
        TextWindow[TargetTextWindowID].AddText(text);
    }
    public void AddTextLast(string text) {
        TextWindow[TargetTextWindowID].AddTextLast(text);
    }

    private void MoveScriptFile() {
        MoveScriptFile(ScriptFile.LoadArgument(string.Empty));
    }
    /// <summary>
    /// ReturnFlag stops LoadComandFrame from calling NextComand on the newly loaded script.
    /// </summary>
    public void MoveScriptFile(string path) {
        LoadScript(path);
        ReturnFlag = true;
    }
    private void StackScript() {
        StackScript(ScriptFile.LoadArgument(string.Empty));
    }
    /// <summary>
    /// ReturnFlag is set even when the push fails, so NextComand is not called on the current
    /// reader in either case.
    /// </summary>
    public void StackScript(string path) {
        LoadStackScript(path);
        ReturnFlag = true;
    }
    private void WaitTime() {
        WaitTime(ScriptFile.LoadArgumentInt());
    }
    public void WaitTime(int time) {
        WaitLoadComandTime = time;
    }
    private void TargetTextWindow() {
        TargetTextWindow(ScriptFile.LoadArgumentInt());
    }
    /// <summary>
    /// Later text-window commands index TextWindow with this id.
    /// </summary>
    public void TargetTextWindow(int id) {
        TargetTextWindowID = id;
    }
    private void TextWindowMaxLength() {
        TextWindowMaxLength(ScriptFile.LoadArgumentInt());
    }
    public void TextWindowMaxLength(int length) {
        TextWindow[TargetTextWindowID].TextMaxLength = length;
    }
    /// <summary>
    /// Two-phase wait. The first call records the target window and starts the wait; re-runs then
    /// clear the wait once that window reports isEnd. The saved id keeps the wait on the original
    /// window.
    /// </summary>
    public void WaitTextWindowEnd() {
        if (!WaitLoadComand) {
            ArgumentIntData[0] = TargetTextWindowID;
            WaitLoadComand = true;
        }
        else if (TextWindow[ArgumentIntData[0]].isEnd) {
            WaitLoadComand = false;
        }
    }

    private void bgm() {
        bgm(ScriptFile.LoadArgument(string.Empty));
    }
    /// <summary>
    /// Each sound is kept under a fixed key in BgmData ("bgm", "se" or "voice"); only bgm loops,
    /// and a failed load returns without playing.
    /// </summary>
    public void bgm(string path) {
        if (!BgmData.LoadSound(FolderPath + path, "bgm")) return;
        BgmData.GetSound("bgm").Play();
        BgmData.GetSound("bgm").loop = true;
    }
    public void StopBgm() {
        BgmData.GetSound("bgm").Stop();
    }
    private void se() {
        se(ScriptFile.LoadArgument(string.Empty));
    }
    public void se(string path) {
        if (!BgmData.LoadSound(FolderPath + path, "se")) return;
        BgmData.GetSound("se").Play();
    }
    private void voice() {
        voice(ScriptFile.LoadArgument(string.Empty));
    }
    public void voice(string path) {
        if (!BgmData.LoadSound(FolderPath + path, "voice")) return;
        BgmData.GetSound("voice").Play();
    }

    private void LoadCharTexture() {
        // Arguments are read in the order name, path, x, y; the FolderPath prefix is added here,
        // not in CreateCharSprite.
        LoadCharTexture(ScriptFile.LoadArgument(string.Empty), FolderPath + ScriptFile.LoadArgument(string.Empty), ScriptFile.LoadArgumentInt(), ScriptFile.LoadArgumentInt());
    }
    public void LoadCharTexture(string name, string TexturePath, int x, int y) {
        CreateCharSprite(name, TexturePath, x, y);
    }
    private void SetCharTextureSize() {
        SetCharTextureSize(ScriptFile.LoadArgument(string.Empty), ScriptFile.LoadArgumentInt());
    }
    public void SetCharTextureSize(string name, int size) {
        ArgumentData[0] = name;
        ArgumentIntData[0] = size;
        GetCharSprite(ArgumentData[0]).SetSize(ArgumentIntData[0]);
    }
    private void SetCharTextureUV() {
        SetCharTextureUV(ScriptFile.LoadArgument(string.Empty), ScriptFile.LoadArgumentInt(), ScriptFile.LoadArgumentInt());
    }
    private void SetCharTextureUV(string name, int tu, int tv) {
        GetCharSprite(name).SetUV(tu, tv);
    }
    private void SetCharTextureWay() {
        SetCharTextureWay(ScriptFile.LoadArgument(string.Empty), ScriptFile.LoadArgumentBool());
    }
    public void SetCharTextureWay(string name, bool flag) {
        GetCharSprite(name).TurnX(flag);
    }
    private void MoveCharTexture() {
        MoveCharTexture(ScriptFile.LoadArgument(string.Empty), ScriptFile.LoadArgumentInt(), ScriptFile.LoadArgumentInt());
    }
    public void MoveCharTexture(string name, int x, int mx) {
        GetCharSprite(name).SetMove(x, mx);
    }
    private void ShadowCharTexture() {
        ShadowCharTexture(ScriptFile.LoadArgument(string.Empty), ScriptFile.LoadArgumentBool());
    }
    /// <summary>
    /// true adds an opaque black shadow; false removes it.
    /// </summary>
    public void ShadowCharTexture(string name, bool flag) {
        ArgumentData[0] = name;
        if (!flag) {
            GetCharSprite(ArgumentData[0]).DeleteShadow();
        }
        else {
            GetCharSprite(ArgumentData[0]).SetShadow(0, 0, 0, 1);
        }
    }
    private void ShowCharTexture() {
        ShowCharTexture(ScriptFile.LoadArgument(string.Empty), ScriptFile.LoadArgumentBool());
    }
    public void ShowCharTexture(string name, bool flag) {
        GetCharSprite(name).sprite.ActiveObject = flag;
    }
    private void DeleteCharTexture() {
        DeleteCharTexture(ScriptFile.LoadArgument(string.Empty));
    }
    public void DeleteCharTexture(string name) {
        DeleteCharSprite(name);
    }
    private void SetCharTexture() {
        SetCharTexture(ScriptFile.LoadArgument(string.Empty), ScriptFile.LoadArgument(string.Empty));
    }
    /// <summary>
    /// Swapping the texture also makes the character visible.
    /// </summary>
    public void SetCharTexture(string name, string TexturePath) {
        ArgumentData[0] = name;
        GetCharSprite(ArgumentData[0]).SetTexture(new bsTexture(FolderPath + TexturePath));
        GetCharSprite(ArgumentData[0]).sprite.ActiveObject = true;
    }
    private void WaitCharMoveEnd() {
        // On re-runs during the wait, no argument is read and the name saved in ArgumentData[0] is
        // reused, so the reader does not consume a second argument.
        WaitCharMoveEnd(WaitLoadComand ? ArgumentData[0] : ScriptFile.LoadArgument(string.Empty));
    }
    /// <summary>
    /// Two-phase wait as in WaitTextWindowEnd: the first call saves the name, and re-runs release
    /// the wait once the character stops moving.
    /// </summary>
    public void WaitCharMoveEnd(string name) {
        if (!WaitLoadComand) {
            ArgumentData[0] = name;
            WaitLoadComand = true;
        }
        else if (!GetCharSprite(ArgumentData[0]).isMove) {
            WaitLoadComand = false;
        }
    }
    private void SetTolkChar() {
        SetTolkChar(ScriptFile.LoadArgument(string.Empty));
    }

    private void SelectWindowTexture() {
        SelectWindowTexture(ScriptFile.LoadArgument(string.Empty));
    }
    public void SelectWindowTexture(string TexturePath) {
        SelectWindowTextureData.LoadTexture(FolderPath + TexturePath);
    }
    private void SelectWindowTextSize() {
        SelectWindowTextSize(ScriptFile.LoadArgumentInt());
    }
    public void SelectWindowTextSize(int size) {
        SelectWindow.SetTextSize(size);
    }
    private void SelectWindowTextColor() {
        SelectWindowTextColor(ScriptFile.LoadArgumentInt(), ScriptFile.LoadArgumentInt(), ScriptFile.LoadArgumentInt(), ScriptFile.LoadArgumentInt());
    }
    public void SelectWindowTextColor(int r, int g, int b, int a) {
        SelectWindow.SetTextColor(r, g, b, a);
    }
    private void SelectWindowTextPosition() {
        SelectWindowTextPosition(ScriptFile.LoadArgumentInt(), ScriptFile.LoadArgumentInt());
    }
    private void SelectWindowTextPosition(int x, int y) {
        SelectWindow.SetTextPosition(x, y);
    }
    private void NameWindowNameSize() {
        NameWindowNameSize(ScriptFile.LoadArgumentInt());
    }
    public void NameWindowNameSize(int size) {
        TextWindow[TargetTextWindowID].SetNameTextSize(size);
    }
    private void NameWindowNamePosition() {
        NameWindowNamePosition(ScriptFile.LoadArgumentInt(), ScriptFile.LoadArgumentInt());
    }
    public void NameWindowNamePosition(int x, int y) {
        TextWindow[TargetTextWindowID].SetNamePosition(x, y);
    }
    /// <summary>
    /// Reads text/target pairs until SelectEnd, e.g. "Yes, L1, No, L2, SelectEnd" makes two
    /// choices. It returns at once while a wait is active so that re-runs do not read more
    /// arguments. Update clears the wait when a choice is tapped.
    /// </summary>
    private void Select() {
        if (WaitLoadComand)
            return;
        WaitLoadComand = true;
        SelectWindow.Init();
        while (true) {
            ArgumentData[0] = ScriptFile.LoadArgument(string.Empty);
            if (ArgumentData[0] == "SelectEnd") {
                SelectWindow.Start();
                break;
            }
            SelectWindow.AddSelect(ScriptFile.LoadArgument(string.Empty), ArgumentData[0], SelectWindowTextureData);
        }
    }

    /// <summary>
    /// Returns true only when the reader has no command left, which ends Update's loop. When not
    /// waiting, it reads the next command name; while waiting, it re-runs the stored one.
    /// </summary>
    private bool LoadComandFrame() {
        if (!WaitLoadComand) {
            ReturnFlag = false;
            comand = ScriptFile.LoadComand();
        }
        if (comand == null)
            return true;
        // Names in the global function list go to MessageObject and return without NextComand.
        if (bsScriptReader.FunctionName.IndexOf(comand) != -1) {
            MessageObject.SendMessage(comand);
            return false;
        }
        // Other names call the matching method on this component, private ones included; an
        // unmatched name is ignored.
        gameObject.SendMessage(comand, SendMessageOptions.DontRequireReceiver);
        if (ReturnFlag)
            return false;
        // Arguments left over after dispatch mean the command was not recognised or did not use
        // them all, so an error is reported.
        if (ScriptFile.isArgumentFlag) {
            ScriptFile.ComandError(" が認識できません");
        }
        Resources.UnloadUnusedAssets();
        ScriptFile.NextComand();
        return false;
    }
}
