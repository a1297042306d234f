/*
 * Plays music on the object's own AudioSource and one-shot effects on temporary objects, and fades
 * music volume in two ways driven from Update. Init must run first, because it fetches the main
 * source and stores the secondary one that the music calls and fades read. AudioGain fades the
 * main source alone. TransitionTo starts the secondary source silent and crossfades it in while
 * the main fades out, then hands the clip, volume, position and loop flag back to the main source.
 * Both fades share the same start, target, duration and progress fields.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{

    AudioSource _secondaryMusicSource;
    AudioSource _mainSource;
    /// <summary>
    /// Master, music and sound volumes are only stored and returned here; nothing in this class
    /// applies them to a source.
    /// </summary>
    float _volumeMaster = 1.0f;
    float _volumeMusic = 1.0f;
    float _volumeSound = 1.0f;
    /// <summary>
    /// True while a crossfade runs; Update then skips any gain fade, which is not advanced until
    /// the crossfade ends.
    /// </summary>
    bool _transition = false;

    public float MasterVolume
    {
        get { return _volumeMaster; }
        set { _volumeMaster = value; }
    }
    public float MusicVolume
    {
        get { return _volumeMusic; }
        set { _volumeMusic = value; }
    }
    public float SoundVolume
    {
        get { return _volumeSound; }
        set { _volumeSound = value; }
    }
    public AudioSource musicSource { get { return _mainSource; } }
    public AudioSource secondaryMusicSource { get { return _secondaryMusicSource; } }

    public void Init(AudioSource secondaryAudioSource)
    {
        _mainSource = GetComponent<AudioSource>();
        _secondaryMusicSource = secondaryAudioSource;
    }
    /// <summary>
    /// m_oldVolume is the fade's start volume, m_gain its target, m_gainTime its duration in
    /// seconds and m_gainProgress the fraction done, from 0 to 1.
    /// </summary>
    float m_gain = 0.0f;
    bool m_gainActive = false;
    float m_gainTime = 0.0f;
    float m_oldVolume = 0.0f;
    float m_gainProgress = 0.0f;

    private void Update()
    {
        if (!_transition)
        {
            if (m_gainActive)
            {
                // With m_gainTime 2 and a 0.016 s frame, progress grows by 0.008, so the fade ends
                // after about 125 frames, where it is clamped to 1.
                m_gainProgress += Time.deltaTime / m_gainTime;
                if (m_gainProgress >= 1.0f)
                {
                    m_gainProgress = 1.0f;
                    m_gainActive = false;
                }

                float value = Mathf.Lerp(m_oldVolume, m_gain, m_gainProgress);
                _mainSource.volume = value;
            }
        }
        else
        {
            // Progress is not clamped here, but Mathf.Lerp clamps t to 0..1, so overshoot on the
            // last frame still gives the exact end volumes.
            m_gainProgress += Time.deltaTime / m_gainTime;
            float valueMain = Mathf.Lerp(m_oldVolume, 0.0f, m_gainProgress);
            float valueSec = Mathf.Lerp(0.0f, m_gain, m_gainProgress);
            _mainSource.volume = valueMain;
            _secondaryMusicSource.volume = valueSec;
            if (m_gainProgress >= 1.0f)
            {
                // The main source takes the secondary's clip and playback position so the music
                // carries on without a jump, and the secondary is emptied for the next transition.
                _mainSource.clip = _secondaryMusicSource.clip;
                _mainSource.volume = _secondaryMusicSource.volume;
                _mainSource.time = _secondaryMusicSource.time;
                _mainSource.loop = _secondaryMusicSource.loop;
                _secondaryMusicSource.clip = null;
                _mainSource.Play();
                _transition = false;
            }
        }
    }
    /// <summary>
    /// Each effect gets its own GameObject, destroyed after the clip's length, so the returned
    /// source is usable only until then.
    /// </summary>
    public static AudioSource PlaySound(AudioClip clip, float volume = 1.0f)
    {
        GameObject instance = new GameObject("SoundEffect " + clip.name);
        AudioSource soundSource = instance.AddComponent<AudioSource>();
        soundSource.volume = volume;
        soundSource.clip = clip;
        soundSource.Play();
        Destroy(instance, clip.length);
        return soundSource;
    }
    public static void PlaySound(string name, float volume = 1.0f)
    {
        AudioClip clip = (AudioClip)Resources.Load(name, typeof(AudioClip));
        GameObject instance = new GameObject("SoundEffect " + clip.name);
        AudioSource soundSource = instance.AddComponent<AudioSource>();
        soundSource.volume = volume;
        soundSource.clip = clip;
        soundSource.Play();
        Destroy(instance, clip.length);
    }
    /// <summary>
    /// Crossfades to a clip loaded by Resources path over fadeDuration seconds, ending at toVolume.
    /// With no secondary source it only clears the flag and returns null.
    /// </summary>
    public AudioSource TransitionTo(string clipName, float fadeDuration = 1.0f, float toVolume = 1.0f, bool loop = true)
    {
        if (_secondaryMusicSource != null)
        {
            AudioClip clip = (AudioClip)Resources.Load(clipName, typeof(AudioClip));
            _secondaryMusicSource.clip = clip;
            _secondaryMusicSource.loop = loop;
            _secondaryMusicSource.volume = 0.0f;
            _secondaryMusicSource.Play();
            m_oldVolume = _mainSource.volume;
            m_gain = toVolume;
            m_gainTime = fadeDuration;
            m_gainProgress = 0.0f;
            _transition = true;
            return _secondaryMusicSource;
        }
        else
        {
            Debug.LogWarning("Error: No Secondary Audio Source");
            _transition = false;
            return null;
        }
    }
    public AudioSource TransitionTo(AudioClip clip, float fadeDuration = 1.0f, float toVolume = 1.0f, bool loop = true)
    {
        if (_secondaryMusicSource != null)
        {
            _secondaryMusicSource.clip = clip;
            _secondaryMusicSource.loop = loop;
            _secondaryMusicSource.volume = 0.0f;
            _secondaryMusicSource.Play();
            m_oldVolume = _mainSource.volume;
            m_gain = toVolume;
            m_gainTime = fadeDuration;
            m_gainProgress = 0.0f;
            _transition = true;
            return _secondaryMusicSource;
        }
        else
        {
            Debug.LogWarning("Error: No Secondary Audio Source");
            _transition = false;
            return null;
        }
    }
    public AudioSource PlayMusic(string name, bool loop = true, float volume = 1.0f)
    {

        AudioClip clip = (AudioClip)Resources.Load(name, typeof(AudioClip));
        _mainSource.clip = clip;
        _mainSource.loop = loop;
        _mainSource.volume = volume;
        _mainSource.Play();
        return _mainSource;
    }
    public AudioSource PlayMusic(AudioClip clip, bool loop = true, float volume = 1.0f)
    {
        _mainSource.clip = clip;
        _mainSource.loop = loop;
        _mainSource.volume = volume;
        _mainSource.Play();
        return _mainSource;
    }
    /// <summary>
    /// Unlike PlayMusic, this stops the main source and loads the clip without starting it.
    /// </summary>
    public AudioSource SetupMusicClip(AudioClip clip, bool loop = true, float volume = 1.0f)
    {
        _mainSource.Stop();
        _mainSource.clip = clip;
        _mainSource.loop = loop;
        _mainSource.volume = volume;
        return _mainSource;
    }
    /// <summary>
    /// AudioGain(1.5, -2) fades to 1 over 2 s. A zero time is rejected, but the start volume and
    /// progress are already reset, so a running fade restarts toward its old target.
    /// </summary>
    public void AudioGain(float gainTo, float gainTime)
    {
        bool accepted = true;
        m_oldVolume = _mainSource.volume;
        m_gainProgress = 0.0f;

        if (gainTo > 1.0f)
            gainTo = 1.0f;
        if (gainTo < 0.0f)
            gainTo = 0.0f;
        if (gainTime == 0.0f)
            accepted = false;
        else if (gainTime < 0.0f)
            gainTime *= -1.0f;

        if (accepted)
        {
            m_gainTime = gainTime;
            m_gain = gainTo;
            m_gainActive = true;
        }
    }
    public void StopMusic()
    {
        _mainSource.Stop();
    }
    public void PauseMusic()
    {
        _mainSource.Pause();
    }
    public void UnPauseMusic()
    {
        _mainSource.UnPause();
    }
}
