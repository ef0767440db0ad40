/*
 * Holds game-wide static helpers: a lazily loaded box texture, a registry of texture packing
 * groups gathered under the window root during Init, name lookups into that registry, and thin
 * wrappers for time, sleep and scene loading. bsAnimation creates animated sprite objects under a
 * given parent and keeps a list of them so Play and Stop reach each one. Each bsAnimationScript
 * either hands frame stepping to an auto-animation component or steps frames itself, and on
 * destruction removes itself from the bsAnimation that created it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// ゲーム毎で異なるコードを入れて、各クラス共通のコードはbsBaseScriptにまとめる
/// </summary>
public static class bsGame
{
    static Texture2D boxTexture = null;

    public static Texture2D BoxTexture
    {
        get 
        {
            // Loaded on first access and then reused; if the resource is missing the field stays
            // null and each access tries to load it again.
            if (boxTexture == null)
            {
                boxTexture = (Texture2D)Resources.Load("BaseScript/Texture/BoxTexture");
            }
            return boxTexture;
        }
    }


    /// <summary>
    /// Filled by CreatePackingTexture during Init; until then it is null and every lookup below
    /// returns null.
    /// </summary>
    static bsPackingTextureScript[] packingGroup = null;
    
	/// <summary>
	/// 最初の1回だけ行う初期化
	/// </summary>
	public static void Init()
    {
		//念の為新規フォルダを作っておく
        bsFile.CreateDirectory("", true);

        //ウインドウサイズを変更
        bsWindow.SetWindowSize(bsWindow.RootScript.WindowWidth, bsWindow.RootScript.WindowHeight);

        // Runs after the directory is created and the window is sized, so packing sees the final
        // window setup.
        CreatePackingTexture();
	}

    /// <summary>
    /// テクスチャグループを検索
    /// </summary>
    public static bsPackingTextureScript GetPackingTextureGroup(string name)
    {
        if (packingGroup == null) return null;

        // Linear search; if several groups share a name, the first one found wins.
        for (int i = 0; i < packingGroup.Length; ++i)
        {
            if (packingGroup[i].name == name)
            {
                return packingGroup[i];
            }
        }
        return null;
    }

    /// <summary>
    /// パッキングテーブルを取得
    /// </summary>
    /// <param name="name">テクスチャグループの名前</param>
    public static bsPackingTexture GetPackingTexture(string name)
    {
        if(packingGroup == null) return null;

        for (int i = 0; i < packingGroup.Length; ++i)
        {
            // Groups with isPacking false are skipped, so a name that GetPackingTextureGroup finds
            // can still give null here.
            if(packingGroup[i].isPacking == false) continue;
            
            if (packingGroup[i].name == name)
            {
                return packingGroup[i].PackTexture;
            }
        }
        return null;
    }

    /// <summary>
    /// テクスチャ設定を取得
    /// </summary>
    /// <param name="group">グループ名(SystemならnullでもOK)</param>
    /// <param name="name">テクスチャ名</param>
    public static bsTextureSettingScript GetTextureSetting(string group, string name)
    {
        bsPackingTextureScript PackTextureScript = bsGame.GetPackingTextureGroup(group);

        // An unknown group is logged and yields null instead of throwing, so callers must check
        // the result.
        if(PackTextureScript == null)
        {
            bsDebug.LogError("Not Found TextureSettingGroup " + group);
            return null;
        }

        return PackTextureScript.GetTextureSetting(name);
    }


    /// <summary>
    /// パックテクスチャを作成して登録する
    /// </summary>
    static void CreatePackingTexture()
    {
        // GetComponentsInChildren includes the root object itself and, by default, only active
        // objects.
        packingGroup = bsWindow.root.GetComponentsInChildren<bsPackingTextureScript>();
        if (packingGroup.Length == 0)
        {
            return;
        }

        //ロード画面のデータを読み込んでおく
        if(bsWindow.RootScript.MessageObject != null)
        {
            // Sent before any packing so the receiver can prepare loading-screen data;
            // DontRequireReceiver means no error when nothing handles the message.
            bsWindow.RootScript.MessageObject.SendMessage("OnbsCreateTexture", SendMessageOptions.DontRequireReceiver);
        }

        for (int i = 0; i < packingGroup.Length; ++i)
        {
            //自動作成
            if (packingGroup[i].isAutoPacking)
            {
                // Only groups marked for automatic packing are built here; the rest are left for
                // later UpdatePackTexture calls.
                packingGroup[i].UpdatePackTexture(false);
            }
        }

        
        //未使用の画像は捨てる
        Resources.UnloadUnusedAssets();
    }



    /// <summary>
	/// ミリ秒で時間を返す
	/// </summary>
	public static long timeGetTime()
    {
		// DateTime ticks are 100 ns, so dividing by 10000 gives milliseconds; e.g. 25,000,000
		// ticks gives 2500. This is local wall-clock time, so it moves if the system clock
		// changes.
		return DateTime.Now.Ticks / 10000;
	}



	/// <summary>
	/// スリープする
	/// </summary>
	public static void Sleep(int time)
    {
		// Blocks the calling thread for the given milliseconds; on Unity's main thread this stalls
		// the whole frame.
		System.Threading.Thread.Sleep(time);
	}



	/// <summary>
	/// シーン切り替え
	/// </summary>
	/// <param name="SceneName">シーン名</param>
	public static void LoadScene(string SceneName)
    {
        // Loads the named scene in place of the current one.
        Application.LoadLevel(SceneName);
	}
}

/// <summary>
/// Tracks the animation scripts it creates so Play and Stop reach each one still alive; scripts
/// remove themselves through Delete when destroyed.
/// </summary>
public class bsAnimation
{
    List<bsAnimationScript> animationList = new List<bsAnimationScript>();

    /// <summary>
    /// Static, so one loaded prefab is shared by every bsAnimation instance.
    /// </summary>
    static GameObject prefabCash = null;

    /// <summary>
    /// アニメーション生成
    /// </summary>
    /// <param name="texture">テクスチャ</param>
    /// <param name="loop">ループするか</param>
    public bsAnimationScript CreateAnimetion(GameObject obj, bsTextureSettingScript texture, Vector3 position, bool loop)
    {
        bsAnimationScript script = CreateAnimetion(obj, texture, loop);
        script.position = position;
        return script;
    }

    /// <summary>
    /// アニメーション生成
    /// </summary>
    /// <param name="texture">テクスチャ</param>
    /// <param name="loop">ループするか</param>
    public bsAnimationScript CreateAnimetion(GameObject obj, bsTextureSettingScript texture, Vector3 position, Vector2 size, bool loop)
    {
        // Size is cast to int, which truncates toward zero, e.g. 31.9 becomes 31.
        bsAnimationScript script = CreateAnimetion(obj, texture, position, loop);
        script.width = (int)size.x;
        script.height = (int)size.y;
        return script;
    }

    /// <summary>
    /// アニメーション生成
    /// </summary>
    /// <param name="texture">テクスチャ</param>
    /// <param name="loop">ループするか</param>
    public bsAnimationScript CreateAnimetion(GameObject obj, bsTextureSettingScript texture, bool loop)
    {
        // Builds a bare GameObject, not the prefab; because TextureSetting is assigned below,
        // Start hands frame stepping to an auto-animation component.
        GameObject newobj = new GameObject("bsAnimetionSprite");

        bsAnimationScript sprite = newobj.AddComponent<bsAnimationScript>();
        sprite.SetTexture(texture);
        sprite.gameObject.transform.SetParent(obj.transform);

        // The flag is set before position, so the zero position is relative to the new parent.
        sprite.isLocalPosition = true;
        sprite.position = new Vector3(0, 0, 0);
        sprite.isLoop = loop;
        sprite.AnimetionSpeed = 1;
        sprite.TextureSetting = texture;

        // Back-reference used by OnDestroy to unregister from this list.
        sprite.parentScript = this;

        animationList.Add(sprite);

        return sprite;
    }
    
    /// <summary>
    /// アニメーション生成
    /// </summary>
    /// <param name="texture">テクスチャ</param>
    /// <param name="loop">ループするか</param>
    public bsAnimationScript CreateAnimetion(GameObject obj, bsTexture texture, Vector2 size, int speed, bool loop)
    {
        bsAnimationScript script = CreateAnimetion(obj, texture, speed, loop);
        script.SetTexture(texture);
        script.width = (int)size.x;
        script.height = (int)size.y;
        return script;
    }

    /// <summary>
    /// アニメーション生成(プレハブから作成)
    /// </summary>
    /// <param name="texture">テクスチャ</param>
    /// <param name="loop">ループするか</param>
    public bsAnimationScript CreateAnimetion(GameObject obj, bsTexture texture, int speed, bool loop)
    {
        // Prefab path: TextureSetting is not assigned, so the script steps frames itself, holding
        // each cell for speed updates.
        if (prefabCash == null)
        {
            prefabCash = (GameObject)Resources.Load("BaseScript/Prefab/bsAnimetionPrefab");
        }
        GameObject newObj = GameObject.Instantiate(prefabCash);

        // The prefab is expected to carry a bsAnimationScript; the setup below is applied to that
        // component.
        bsAnimationScript sprite = newObj.GetComponent<bsAnimationScript>();
        sprite.SetTexture(texture);
        sprite.gameObject.transform.SetParent(obj.transform);
        sprite.isLocalPosition = true;
        sprite.position = new Vector3(0, 0, 0);
        sprite.isLoop = loop;
        sprite.AnimetionSpeed = speed;
        
        sprite.parentScript = this;

        animationList.Add(sprite);

        return sprite;
    }
    
	/// <summary>
	/// 止める
	/// </summary>
	public void Stop()
    {
		// Only scripts still in the list are affected; destroyed ones have removed themselves.
		for (int i = 0; i < animationList.Count; ++i)
        {
			animationList[i].isPlay = false;
		}
	}
	
	/// <summary>
	/// 動かす
	/// </summary>
	public void Play()
    {
		for (int i = 0; i < animationList.Count; ++i) {
			animationList[i].isPlay = true;
		}
	}

    /// <summary>
    /// 削除
    /// </summary>
    public void Delete(bsAnimationScript script)
    {
        // Removal is by reference and does nothing if the script is not in the list.
        animationList.Remove(script);
    }
}

public class bsAnimationScript : bsSpriteScript
{
    bool play = true;
    public bool isPlay
    {
        get { return play; } 
        set { play = value; } 
    }

    int animetionSpeed = 1;
    public int AnimetionSpeed
    {
        get { return animetionSpeed; }
        set { animetionSpeed = value; }
    }

    public bsAnimation parentScript { get; set; }   //このscriptを作ったアニメーションクラス

    bsTextureSettingScript textureSetting = null;
    public bsTextureSettingScript TextureSetting
    {
        get { return textureSetting; }
        set { textureSetting = value; }
    }

    bool loopFlag = false;
    public bool isLoop
    {
        get { return loopFlag; }
        set { loopFlag = value; }
    }

    void OnDestroy()
    {
        // Skipped outside play mode, such as when objects are torn down in the editor.
        if (!Application.isPlaying)
        {
            return;
        }

        parentScript.Delete(this);
    }

    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// 最初のUpdateの前に呼び出されます
    /// </summary>
    protected override void Start()
    {
        base.Start();

        // Cell count is TextureCountX × TextureCountY, e.g. 4 × 2 gives 8 frames; isLoop is copied
        // only here, so later changes to it do not reach the auto-animation.
        if (TextureSetting != null)
        {
            bsSpriteAutoAnimationScript aas = this.gameObject.AddComponent<bsSpriteAutoAnimationScript>();
            aas.SetAutoAnimationX(0, TextureSetting.TextureCountX * TextureSetting.TextureCountY, false);
            aas.isLoop = isLoop;
        }
    }
    
    /// <summary>
    /// Counts updates, not cells; each cell is held for AnimetionSpeed updates.
    /// </summary>
    int FrameCount = 0;

    protected override void Update()
    {
        if (!Application.isPlaying)
        {
            return;
        }

        // In auto-animation mode this only mirrors isPlay onto that component and returns before
        // base.Update and manual stepping.
        if (TextureSetting != null)
        {
            if (AutoAnimation != null) { AutoAnimation.AutoAnimation = isPlay; }
            return;
        }
        
        base.Update();

        if (!isPlay)
        {
            return;
        }

        //アニメーションを変更
        if (isLoop) { FrameCount %= TextureCountX * TextureCountY * AnimetionSpeed; }
        // Cell index is FrameCount / AnimetionSpeed. With 4 × 2 cells and speed 3 there are 24
        // updates per cycle, and FrameCount 7 shows cell 2. When looping, the modulo just above
        // keeps FrameCount in 0–23, so the end check below never fires.
        SetUV(FrameCount / AnimetionSpeed);
		//最後まで行っていれば終了
		if(FrameCount >= TextureCountX * TextureCountY * AnimetionSpeed)
        {
			// Without looping, the object is destroyed once FrameCount reaches the cycle length.
			// Unity defers destruction to the end of the frame, so the increment below still runs;
			// OnDestroy then unregisters from the parent.
			Destroy(this.gameObject);
		}

		FrameCount++;
    }
}
