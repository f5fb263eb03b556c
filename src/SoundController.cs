/*
 * A single instance persists across scenes; it plays one-shot effects on soundSource and music on
 * musicSource, finding each clip by SoundType in the serialized sounds list. Awake reads the
 * volumes from PlayerPrefs, and the setters write them back while also updating the AudioSource,
 * so the public fields, the sources and the stored values agree. Look sensitivity is only stored
 * and read here.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Music and sound effects, kept across scenes; volumes and look sensitivity are stored in
/// PlayerPrefs.
/// </summary>
public class SoundController : MonoBehaviour
{
    public static SoundController Instance;
    public enum SoundType
    {
        Click,
        GamePlay
    }
    [System.Serializable]
    public class Sound
    {
        public SoundType type;
        public AudioClip clip;
    }
    [SerializeField]
    private List<Sound> sounds;
    [SerializeField]
    private AudioSource musicSource;
    [SerializeField]
    private AudioSource soundSource;
    public float musicVolume;
    public float soundVolume;

    void Awake()
    {
        // A second copy, made when the menu scene loads again, removes itself.
        if (Instance && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
        // The default of 1 applies on first run, before any value has been saved.
        musicSource.volume = musicVolume = PlayerPrefs.GetFloat("MusicVolume", 1);
        soundSource.volume = soundVolume = PlayerPrefs.GetFloat("SoundVolume", 1);
    }

    public float getSensitivity()
    {
        return PlayerPrefs.GetFloat("Sensitivity", 0.5f);
    }

    public void SetSensitivity(float value)
    {
        PlayerPrefs.SetFloat("Sensitivity", value);
    }

    public void SetMusicVolume(float value)
    {
        musicSource.volume = musicVolume = value;
        PlayerPrefs.SetFloat("MusicVolume", value);
    }

    public void SetSoundVolume(float value)
    {
        soundSource.volume = soundVolume = value;
        PlayerPrefs.SetFloat("SoundVolume", value);
    }

    public void PlaySound(SoundType type)
    {
        // PlayOneShot leaves the music playing, and effects can overlap one another.
        soundSource.PlayOneShot(GetClip(type));
    }

    public void PlayMusic(SoundType type)
    {
        musicSource.clip = GetClip(type);
        musicSource.Play();
    }

    AudioClip GetClip(SoundType type)
    {
        // The first entry of a type is used; later entries with the same type are never reached.
        Sound sound = sounds.Find(s => s.type.Equals(type));
        return sound != null ? sound.clip : null;
    }
}
