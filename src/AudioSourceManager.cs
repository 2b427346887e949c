/*
 * Creates itself on first request on a new GameObject and keeps one AudioSource per clip name in
 * sourceList, so every later play of a name reuses that source. It also listens for refreshSetting
 * so that switching music off stops "bgm" and switching it back on restarts it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the clips under Resources/music, each on an AudioSource of its own. Nothing plays while
/// music is off (_music 1).
/// </summary>
public class AudioSourceManager : MonoBehaviour
{
    private static AudioSourceManager instance;
    private Dictionary<string, AudioSource> sourceList = new Dictionary<string, AudioSource>();

    public static AudioSourceManager getInstance()
    {
        if (instance == null)
        {
            // Made on demand, so the first caller needs no object in the scene; later calls return
            // this same component.
            instance = new GameObject("AudioSourceManager").AddComponent<AudioSourceManager>();
        }
        return instance;
    }

    void Awake()
    {
        EventCenter.AddListener<int, int>(EventType.refreshSetting, refreshSetting);
    }

    public void PlayAudio(string name, float volume, bool loop = false)
    {
        if (UserDataMgr.getInstance()._music == 1)
        {
            return;
        }
        AudioSource source;
        // A repeated name skips the load and reuses its source, and Play starts it again from the
        // beginning.
        if (!sourceList.TryGetValue(name, out source))
        {
            source = gameObject.AddComponent<AudioSource>();
            source.clip = Resources.Load("music/" + name, typeof(AudioClip)) as AudioClip;
            sourceList[name] = source;
        }
        source.volume = volume;
        source.loop = loop;
        source.Play();
    }

    /// <summary>
    /// type 0 is music: state 1 stops the bgm and 0 plays it again.
    /// </summary>
    void refreshSetting(int type, int state)
    {
        if (type != 0)
        {
            return;
        }
        if (state == 1)
        {
            AudioSource bgm;
            if (sourceList.TryGetValue("bgm", out bgm))
            {
                bgm.Stop();
            }
        }
        else
        {
            // PlayAudio reads _music again, so the setting must already be stored as 0 before this
            // event is sent, or nothing plays.
            PlayAudio("bgm", 1, false);
        }
    }

    void OnDestroy()
    {
        // Without this, EventCenter would keep calling a delegate on a destroyed component.
        EventCenter.RemoveListener<int, int>(EventType.refreshSetting, refreshSetting);
    }
}
