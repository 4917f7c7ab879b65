using UnityEngine;

/// <summary>
/// Plays sound effects at the sounds volume and one music track at the music volume; the
/// settings sliders set both volumes.
/// </summary>
public static class SoundManager
{
    private static float soundsVolume = 1f;
    private static float musicVolume = 1f;
    private static AudioSource music;

    public static float globalSoundsVolume
    {
        get
        {
            return soundsVolume;
        }
        set
        {
            soundsVolume = Mathf.Clamp01(value);
        }
    }

    public static float globalMusicVolume
    {
        get
        {
            return musicVolume;
        }
        set
        {
            musicVolume = Mathf.Clamp01(value);
            if (music != null)
            {
                music.volume = musicVolume;
            }
        }
    }

    /// <summary>
    /// Plays the clip on a new object under parent; a clip that does not loop removes its object
    /// when it ends.
    /// </summary>
    public static AudioSource PlaySound(AudioClip clip, float volume, bool loop, Transform parent)
    {
        if (clip == null)
        {
            return null;
        }
        GameObject soundObject = new GameObject("Sound " + clip.name);
        if (parent != null)
        {
            soundObject.transform.SetParent(parent);
            soundObject.transform.localPosition = Vector3.zero;
        }
        AudioSource source = soundObject.AddComponent<AudioSource>();
        source.clip = clip;
        source.loop = loop;
        source.volume = volume * soundsVolume;
        source.Play();
        if (!loop)
        {
            Object.Destroy(soundObject, clip.length);
        }
        return source;
    }

    /// <summary>
    /// The music object lives across scene loads; the same clip already playing goes on.
    /// </summary>
    public static void PlayMusic(AudioClip clip)
    {
        if (music == null)
        {
            music = new GameObject("Music").AddComponent<AudioSource>();
            music.loop = true;
            Object.DontDestroyOnLoad(music.gameObject);
        }
        music.volume = musicVolume;
        if (music.clip == clip)
        {
            return;
        }
        music.clip = clip;
        if (clip != null)
        {
            music.Play();
        }
    }
}
