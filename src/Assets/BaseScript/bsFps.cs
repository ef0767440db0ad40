/*
 * Throttles the frame loop to a target rate and owns a small on-screen text sprite meant for
 * showing the rate. Setting must run first: it sets the target rate, which fixes the per-frame
 * interval, and it builds the sprite. Update is then called once per frame and busy-waits until
 * that interval has passed since its previous call.
 */
using UnityEngine;

public static class bsFps
{
	static float OldTime = 0;
	static int FrameCount = 0;
	static int FrameFPS = 0;
	static float FrameTime = 0;
	
	static int fpsValue = 30;

	/// <summary>
	/// Derived from FpsValue, e.g. 60 gives about 0.0167 seconds; it stays 0 until FpsValue is set,
	/// so Update would not wait.
	/// </summary>
	static float oneFrameTime = 0;  //1フレームが現実世界で何秒か

	static bsFontSprite fontSprite = null;
    static string text = string.Empty;
	
	public static bsFontSprite FontSprite
    {
        get { return fontSprite; }
    }

    /// <summary>
    /// 速度計算に使用されるフレーム速度
    /// </summary>
    public static float speed
    {
        get
        { 
            // Scale relative to a 30 fps baseline, e.g. 60 gives 2.0 and 15 gives 0.5.
            return (float)FpsValue / 30.0f;
        }
    }

    public static int FpsValue
    {
        set 
        { 
            fpsValue = value;
            oneFrameTime = 1.0f / (float)fpsValue;
        }

        get { return fpsValue; }
    }

    public static bool isDraw
    {
        set 
        { 
            if(value == true)
            { 
                bsDebug.Log("FPS表示するには'BS_DRAW_FPS'を定義してください");
                FontSprite.ActiveObject = false;
            }
            else
            { 
                FontSprite.ActiveObject = value;
            }
        }
        get { return FontSprite.ActiveObject; }
    }

	
	public static void Setting(int _fps)
    {
        FpsValue = _fps;

		fontSprite = new bsFontSprite ();
		fontSprite.CreateFontSprite (bsWindow.gui);
        fontSprite.gameObject.name = text;
        fontSprite.gameObject.name = "FpsText";
        fontSprite.position = new Vector3(0, 0, 0);
        fontSprite.SortingOrder = 1002;

        fontSprite.CreateShadowFontSprite(new Vector2(2, 2));
        fontSprite.text = "FPS計測中";
        fontSprite.FontSize = 24;

		fontSprite.gameObject.transform.hideFlags = HideFlags.HideInHierarchy;
		fontSprite.GameObjectScript.PositiontoUI ();
		
		FrameTime = OldTime;
		OldTime = FrameTime;
		OldTime = FrameCount;
		OldTime = 0;
		FrameTime = 0;
	}



	/// <summary>
	/// 時間がくるまでその場で止まる
	/// </summary>
	public static int Update()
	{ 
		while (true)
		{
			// Spins on the real-time clock rather than yielding, so the calling thread is fully
			// busy until the interval has elapsed.
			if(Time.realtimeSinceStartup - FrameTime >= oneFrameTime)
			{
				break;
			}	
		}

		// Stamps the time after the wait so the next call measures one interval from here.
		FrameTime = Time.realtimeSinceStartup;

		return FrameFPS;
	}

}
