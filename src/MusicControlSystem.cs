/*
 * Plays the background music, the environment sound, speech, sounds and looped sounds through
 * AudioSources on one object kept across scenes, at the volumes of SoundSettingSystem. Fades run as
 * coroutines on the application; a new music call cancels a running music fade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MusicControlSystem
{
    private const float EnvironmentFadeTime = 1f;

    private static GameObject m_Root;
    private static AudioSource m_Music;
    private static AudioSource m_Environment;
    private static AudioSource m_Speech;
    private static AudioSource m_Sound;
    private static Dictionary<string, AudioSource> m_LoopSounds = new Dictionary<string, AudioSource>();
    // Fade levels (0 to 1) on top of the set volume rates.
    private static float m_MusicLevel = 1f;
    private static float m_EnvironmentLevel = 1f;
    private static Coroutine m_MusicFade;
    private static Coroutine m_EnvironmentFade;

    public void Initialize()
    {
        m_Root = new GameObject("MusicControlSystem");
        Object.DontDestroyOnLoad(m_Root);
        m_Music = m_Root.AddComponent<AudioSource>();
        m_Environment = m_Root.AddComponent<AudioSource>();
        m_Speech = m_Root.AddComponent<AudioSource>();
        m_Sound = m_Root.AddComponent<AudioSource>();
        m_LoopSounds.Clear();
        m_MusicLevel = 1f;
        m_EnvironmentLevel = 1f;
    }

    private static float Rate(int rate)
    {
        return rate / 100f;
    }

    /// <summary>
    /// Sets every source to the volume of the current settings and fade levels.
    /// </summary>
    public static void UpdateVolume()
    {
        SoundSetting setting = SoundSettingSystem.Instance.GetSoundSetting();
        m_Music.volume = Rate(setting.m_MusicVolumeRate) * m_MusicLevel;
        m_Environment.volume = Rate(setting.m_EnvironmentVolumeRate) * m_EnvironmentLevel;
        m_Speech.volume = Rate(setting.m_SpeechVolumeRate);
        m_Sound.volume = Rate(setting.m_EffectVolumeRate);
        foreach (AudioSource source in m_LoopSounds.Values)
        {
            source.volume = m_Sound.volume;
        }
        NGUITools.soundVolume = m_Sound.volume;
    }

    private static void StopFade(ref Coroutine fade)
    {
        if (fade != null)
        {
            EOA4Application.instance.StopCoroutine(fade);
            fade = null;
        }
    }

    private static IEnumerator FadeMusicLevel(float to, float time)
    {
        float from = m_MusicLevel;
        for (float t = 0f; t < time; t += Time.deltaTime)
        {
            m_MusicLevel = Mathf.Lerp(from, to, t / time);
            UpdateVolume();
            yield return null;
        }
        m_MusicLevel = to;
        UpdateVolume();
    }

    private static void StartMusic(AudioClip clip, bool loop)
    {
        m_Music.Stop();
        m_Music.clip = clip;
        m_Music.loop = loop;
        UpdateVolume();
        m_Music.Play();
    }

    public static void PlayBackgroundMusic(AudioClip clip, bool loop = false)
    {
        StopFade(ref m_MusicFade);
        m_MusicLevel = 1f;
        StartMusic(clip, loop);
    }

    public static void StopBackgroundMusic()
    {
        StopFade(ref m_MusicFade);
        m_Music.Stop();
    }

    /// <summary>
    /// Fades the music out if another clip plays, then starts the clip and fades it in; the clip
    /// that already plays is only faded back to full.
    /// </summary>
    public static void Fade_PlayBackgroundMusic(AudioClip clip, float fadeTime, bool loop)
    {
        StopFade(ref m_MusicFade);
        m_MusicFade = EOA4Application.instance.StartCoroutine(FadePlay(clip, fadeTime, loop));
    }

    private static IEnumerator FadePlay(AudioClip clip, float fadeTime, bool loop)
    {
        if (m_Music.isPlaying && m_Music.clip != clip)
        {
            yield return FadeMusicLevel(0f, fadeTime);
        }
        if (!m_Music.isPlaying || m_Music.clip != clip)
        {
            m_MusicLevel = 0f;
            StartMusic(clip, loop);
        }
        yield return FadeMusicLevel(1f, fadeTime);
        m_MusicFade = null;
    }

    public static void Fade_StopBackgroundMusic(float fadeTime)
    {
        StopFade(ref m_MusicFade);
        m_MusicFade = EOA4Application.instance.StartCoroutine(FadeStop(fadeTime));
    }

    private static IEnumerator FadeStop(float fadeTime)
    {
        yield return FadeMusicLevel(0f, fadeTime);
        m_Music.Stop();
        m_MusicLevel = 1f;
        m_MusicFade = null;
    }

    /// <summary>
    /// Fades the music to a level of its set volume, 0 to 1.
    /// </summary>
    public static void FadeBackgroundMusic(float volume, float fadeTime)
    {
        StopFade(ref m_MusicFade);
        m_MusicFade = EOA4Application.instance.StartCoroutine(FadeMusicLevel(volume, fadeTime));
    }

    public static void PlayEnvironmentSound(AudioClip clip, float volume, bool loop)
    {
        StopFade(ref m_EnvironmentFade);
        m_Environment.Stop();
        m_Environment.clip = clip;
        m_Environment.loop = loop;
        m_EnvironmentLevel = volume;
        UpdateVolume();
        m_Environment.Play();
    }

    public static void StopEnvironmentSound()
    {
        StopFade(ref m_EnvironmentFade);
        m_Environment.Stop();
    }

    public static void FadeStopEnvironmentSound()
    {
        StopFade(ref m_EnvironmentFade);
        m_EnvironmentFade = EOA4Application.instance.StartCoroutine(FadeStopEnvironment());
    }

    private static IEnumerator FadeStopEnvironment()
    {
        float from = m_EnvironmentLevel;
        for (float t = 0f; t < EnvironmentFadeTime; t += Time.deltaTime)
        {
            m_EnvironmentLevel = Mathf.Lerp(from, 0f, t / EnvironmentFadeTime);
            UpdateVolume();
            yield return null;
        }
        m_Environment.Stop();
        m_EnvironmentFade = null;
    }

    public static void PlaySpeech(AudioClip clip)
    {
        m_Speech.Stop();
        m_Speech.clip = clip;
        UpdateVolume();
        m_Speech.Play();
    }

    public static void StopSpeech()
    {
        m_Speech.Stop();
    }

    public static bool IsSpeechPlaying()
    {
        return m_Speech.isPlaying;
    }

    /// <summary>
    /// Plays the clip the given number of times, one after another.
    /// </summary>
    public static void PlaySound(AudioClip clip, int times)
    {
        if (clip != null)
        {
            EOA4Application.instance.StartCoroutine(PlaySoundTimes(clip, times));
        }
    }

    private static IEnumerator PlaySoundTimes(AudioClip clip, int times)
    {
        for (int i = 0; i < times; i++)
        {
            m_Sound.PlayOneShot(clip, 1f);
            yield return new WaitForSeconds(clip.length);
        }
    }

    public static void PlaySound(string name, int times = 1)
    {
        PlaySound(ResourceManager.Instance.GetSound(name), times);
    }

    /// <summary>
    /// Loops the named sound until StopLoopSound; a name already looping goes on as it is.
    /// </summary>
    public static void PlayLoopSound(string name)
    {
        AudioSource source;
        if (m_LoopSounds.TryGetValue(name, out source))
        {
            return;
        }
        source = m_Root.AddComponent<AudioSource>();
        source.clip = ResourceManager.Instance.GetSound(name);
        source.loop = true;
        m_LoopSounds.Add(name, source);
        UpdateVolume();
        source.Play();
    }

    public static void StopLoopSound(string name)
    {
        AudioSource source;
        if (m_LoopSounds.TryGetValue(name, out source))
        {
            source.Stop();
            Object.Destroy(source);
            m_LoopSounds.Remove(name);
        }
    }

    public static void StopAllLoopSound()
    {
        foreach (string name in new List<string>(m_LoopSounds.Keys))
        {
            StopLoopSound(name);
        }
    }

    /// <summary>
    /// A movie's music is the movie's own sound track, and no movie plays here (see MovieSystem),
    /// so there is none to stop.
    /// </summary>
    public static void StopMovieMusic()
    {
    }
}
