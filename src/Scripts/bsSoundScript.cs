/*
 * Keeps a list of the AudioSources under its GameObject and adds one child per loaded clip, named
 * after the clip or a given name. Awake builds the list from the hierarchy, LoadSound appends to
 * it, and Mute pushes its value to every listed source. UpdateSounData rebuilds the list after
 * outside changes.
 */
using System.Collections.Generic;
using UnityEngine;

//EditModeで使える
[ExecuteInEditMode]
public class bsSoundScript : MonoBehaviour
{
    /// <summary>SEのリスト</summary>
    private List<AudioSource> soundList = new List<AudioSource>();

    /// <summary>ミュートしてるかどうか</summary>
    private bool mute;

    /// <summary>SEのリスト</summary>
    public AudioSource this[int index]
    {
        get { return soundList[index]; }
    }

    /// <summary>SEのリストの要素数</summary>
    public int SoundCount
    {
        get { return soundList.Count; }
    }

    /// <summary>SEのミュート</summary>
    public bool Mute
    {
        get { return mute; }
        set
        {
            mute = value;
            for (int i = 0; i < SoundCount; ++i)
            {
                this[i].mute = mute;
            }
        }
    }

    /// <summary>
    /// 外部から情報が書き。複数あった場合のリストを更新する
    /// </summary>
    public void UpdateSounData()
    {
        soundList.Clear();
        // GetComponentsInChildren also includes this object's own AudioSource, if it has one.
        AudioSource[] sounds = gameObject.GetComponentsInChildren<AudioSource>();
        for (int i = 0; i < sounds.Length; ++i)
        {
            soundList.Add(sounds[i]);
        }
    }

    private void Awake()
    {
        UpdateSounData();
    }

    /// <summary>
    /// Resourcesから音源を取得。このクラスに追加する
    /// 同じクリップの名前がある場合は上書きされる
    /// </summary>
    /// <param name="path">Resource以下のパス</param>
    /// <param name="name">名前を別名にしたいとき。nullならファイル名</param>
    public bool LoadSound(string path, string name = null)
    {
        //音源を取得
        AudioClip clip = (AudioClip)Resources.Load(path);
        // A missing resource returns false; the cast expects the asset at path to be an AudioClip.
        if (clip == null) { return false; }

        //同じ名前のオブジェクトがあったら削除
        name = name == null ? clip.name : name;
        Transform tr = gameObject.transform.Find(name);
        // An existing child with the same name is removed from the list and destroyed at once, so
        // the name maps to one source. DestroyImmediate also works in edit mode, where this script
        // runs.
        if (tr != null)
        {
            soundList.Remove(tr.GetComponent<AudioSource>());
            DestroyImmediate(tr.gameObject);
        }

        //オブジェクト作成
        GameObject obj = new GameObject(name == null ? clip.name : name);
        obj.transform.SetParent(gameObject.transform);
        AudioSource source = obj.AddComponent<AudioSource>();
        source.clip = clip;
        // The new source takes the current mute so it matches the sources Mute already set.
        source.mute = mute;
        source.playOnAwake = false;

        //リストに残しておく
        soundList.Add(source);

        return true;
    }
}
