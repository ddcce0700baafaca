/*
 * Plays a named Resources clip as a one-shot on an AudioSource that is created lazily. Nothing
 * plays unless the sound setting is exactly 1. A destroyed AudioSource compares equal to null and
 * is rebuilt on the next call.
 */
using UnityEngine;

/// <summary>
/// 播放 Resources 里的音效；设置里关闭声音（pSound 为 0）时不播放。
/// </summary>
public class SoundManager
{
    private static SoundManager m_instance = null;
    //场景重新加载后会被销毁，用时重新创建
    private AudioSource m_audioSource;

    public static SoundManager GetInstance()
    {
        if (m_instance == null)
        {
            m_instance = new SoundManager();
        }
        return m_instance;
    }

    public void PlaySound(string _name)
    {
        if (PlayerData.Instance.pSound != 1)
        {
            return;
        }
        if (m_audioSource == null)
        {
            m_audioSource = new GameObject("SoundManager").AddComponent<AudioSource>();
        }
        m_audioSource.PlayOneShot(Resources.Load<AudioClip>(_name));
    }
}
