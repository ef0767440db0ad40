/*
 * Tracks a stamina value that regains one point every GainTime seconds, up to MaxValue. The state
 * is stored under an id in one save file shared by all instances. LoadStamina reads the saved
 * state, or writes defaults when none exists, and uses server time to credit the seconds that
 * passed since the last save. UpdateTime runs on every StaminaValue read, turns elapsed whole
 * periods into points and saves.
 */
using UnityEngine;

/// <summary>
/// ゲーム用共通関数
/// </summary>
public class bsStamina
{
    /// <summary>
    /// Server-time seconds at which the current regain period began; UpdateTime advances it by
    /// whole periods.
    /// </summary>
    private double lastTime;
    /// <summary>
    /// Realtime clock value marking the start of the current period; it is moved back on load to
    /// count time spent away.
    /// </summary>
    private double startTime;

    private int maxValue = 100;
    private int staminaValue = 100;

    /// <summary>回復する秒数</summary>
    private int gainTime = 300;

    static bsSaveData saveFile = null;
    static bsSaveData SaveFile
    {
        get
        {
            if(saveFile == null)
            {
                saveFile = new bsSaveData();
                saveFile.LoadFile("SystemFile_StaminaTime", bsFolderType.Data, true);
            }
            return saveFile;
        }
    }
    /// <summary> 保存する場合の情報です 任意で関数を使用してください(Awake Start Update LateUpdateで行えばよい) </summary>
    public static bool SaveStaminaFile()
    {
        // Nothing is written until some stamina has created the save data.
        if(saveFile == null) { return false; }
        SaveFile.SaveFile(null, bsFolderType.Data, true);
        return true;
    }

    private string id = "1";

    /// <summary> 保存する場合の情報です </summary>
    private void Save()
    {
        SaveFile.SaveString(id, string.Empty + lastTime);
    }
    
    /// <summary> 保存する場合の情報です </summary>
    private bool Load()
    {
        string temp = SaveFile.LoadString(id);
        if (temp == null || temp == string.Empty)
        {
            // With no save under this id, the server time becomes the start, and the setters write
            // the current defaults under id_max, id_now and id_speed. The server text must parse
            // as a double.
            lastTime = double.Parse(bsSeverTime.GetSeverTime());
            Save();
            MaxValue = maxValue;
            StaminaValue = staminaValue;
            GainTime = gainTime;
            startTime = Time.realtimeSinceStartup;
            return false;
        }
        else
        {
            lastTime = double.Parse(SaveFile.LoadString(id));
            MaxValue = SaveFile.LoadInt(id + "_max");
            StaminaValue = SaveFile.LoadInt(id + "_now");
            GainTime = SaveFile.LoadInt(id + "_speed");
            return true;
        }
    }

    public bool LoadStamina(string id)
    {
        this.id = id;
        if (!Load())
        {
            return false;
        }

        double time = double.Parse(bsSeverTime.GetSeverTime());
        // Example: lastTime 1000 and server time 1700 put startTime 700 s in the past. With
        // GainTime 300, the next UpdateTime then adds 2 points and leaves 100 s toward the next
        // one.
        startTime = Time.realtimeSinceStartup - (time - lastTime);
        
        return true;
    }


    #region 使えるパラメータ

    /// <summary> 回復する数値の最大値 </summary>
    public int MaxValue
    {
        get { return maxValue; }
        set
        {
            maxValue = value;
            SaveFile.SaveInt(id + "_max", maxValue);
        }
    }
    
    /// <summary> 現在の数値 </summary>
    public int StaminaValue
    {
        get
        {
            UpdateTime();
            return staminaValue;
        }
        set
        {
            staminaValue = value;
            SaveFile.SaveInt(id + "_now", staminaValue);
        }
    }

    /// <summary>回復する秒数</summary>
    public int GainTime
    {
        get { return gainTime; }
        set
        {
            gainTime = value;
            SaveFile.SaveInt(id + "_speed", gainTime);
        }
    }

    /// <summary>次回回復するまでの時間</summary>
    public double NextGainTime
    {
        get { return GainTime - (Time.realtimeSinceStartup - startTime); }
    }

    /// <summary>回復し終えるまでの時間</summary>
    public double MaxGainTime
    {
        // StaminaValue is read before NextGainTime, so the update runs first. With max 100,
        // stamina 97, GainTime 300 and 200 s left, this gives 2 * 300 + 200 = 800.
        get { return ((double)(MaxValue - StaminaValue - 1) * GainTime) + NextGainTime; }
    }

    /// <summary>情報を更新する</summary>
    public void UpdateTime()
    {
        double time = Time.realtimeSinceStartup - startTime;
        if (time >= GainTime)
        {
            // time is cast to int before the division, so 700.9 s with GainTime 300 gives 2 whole
            // periods. startTime moves even when stamina is already at the cap.
            int gain = (int)time / GainTime;
            lastTime += gain * GainTime;

            staminaValue += gain;
            if (staminaValue > MaxValue) { staminaValue = MaxValue; }
            startTime += gain * GainTime;

            SaveFile.SaveInt(id + "_now", staminaValue);
            Save();
        }
    }

    #endregion
}
