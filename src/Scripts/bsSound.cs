/*
 * Wraps a GameObject that carries a bsSoundScript and hands sound loading, muting and indexed
 * lookup to that script, which it fetches on first use and caches. CreateSoundObject, or setting
 * gameObject, must come first, because every other member reads from that object.
 */
using UnityEngine;

/// <summary>
/// 音楽バッチングクラス
/// </summary>
public class bsSound
{
    /// <summary>SEを管理するオブジェクト</summary>
    private GameObject bsObj;

    /// <summary>SEを管理するオブジェクト</summary>
    public GameObject gameObject
    {
        get { return bsObj; }
        set { bsObj = value; }
    }

    /// <summary>SEを管理するオブジェクト</summary>
    private bsSoundScript soundScript;

    private bsSoundScript SoundScript
    {
        get
        {
            if (soundScript == null)
            {
                soundScript = gameObject.GetComponent<bsSoundScript>();
            }
            return soundScript;
        }
    }

    /// <summary>SEを流すオブジェクトの数</summary>
    public int SoundCount
    {
        get { return SoundScript.SoundCount; }
    }

    /// <summary>ミュートしてるかどうか</summary>
    public bool Mute
    {
        get { return SoundScript.Mute; }
        set { SoundScript.Mute = value; }
    }

    /// <summary>
    /// SEをロードする
    /// </summary>
    /// <param name="path">ファイルのパス</param>
    /// <param name="name">別の名前で登録する場合</param>
    public bool LoadSound(string path, string name = null)
    {
        return SoundScript.LoadSound(path, name);
    }

    /// <summary>
    /// 子オブジェクトから名前が同じSEを検索して返す
    /// </summary>
    /// <param name="name">検索する名前</param>
    /// <returns>見つからないとnull</returns>
    public AudioSource GetSound(string name)
    {
        // Looks only at direct children by name and returns null when no child matches or the
        // child has no AudioSource.
        Transform tr = gameObject.transform;
        if (tr == null)
        {
            return null;
        }
        else
        {
            Transform child = tr.Find(name);
            return child == null ? null : child.GetComponent<AudioSource>();
        }
    }

    /// <summary>
    /// SE用のSourceを取得する
    /// </summary>
    /// <param name="index">取得する番号</param>
    public AudioSource GetSound(int index)
    {
        // The index follows the script's list order; an index outside 0 to SoundCount - 1 makes
        // the list indexer throw.
        return SoundScript[index];
    }

    /// <summary>
    /// Sound用のオブジェクト作成
    /// </summary>
    /// <param name="pObj">親オブジェクト</param>
    public void CreateSoundObject(GameObject pObj)
    {
        // The new object is parented under pObj and given the bsSoundScript that later loads and
        // mute changes go through.
        GameObject obj = new GameObject("bsSound");
        obj.transform.SetParent(pObj.transform);
        obj.AddComponent<bsSoundScript>();

        gameObject = obj;
    }
}
