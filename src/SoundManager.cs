/*
 * Keeps one persistent audio manager that other scripts reach through instance to play music,
 * clicks and effects on fixed AudioSources. On Start, music and effect volumes are read from
 * PlayerPrefs (defaulting to 1), applied to the sources and written back. Effect clips load from
 * Resources/Sounds by name. The looping point sound and the coin sound stop on a timer that
 * restarts with each call.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;
    public float musicVolumeValue;
    public float soundVolumeValue;
    public AudioSource bgmusicAudioSource;
    public AudioSource buttonClickAudioSource;
    public AudioSource CollectNumberAudioSource;
    public AudioSource soundEffectsAudioSource1;
    public AudioSource soundEffectsAudioSource2;
    public AudioClip releaseNumber;
    public AudioClip successChain;
    public AudioClip swipeMenu;

    void Awake()
    {
        // The first instance is kept across scene loads, and later copies destroy themselves.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);

    }

    private void InitSoundAndMusic()
    {
        if (!PlayerPrefs.HasKey("bgMusic"))
        {
            PlayerPrefs.SetFloat("bgMusic", 1f); // OPEN!
        }

        if (!PlayerPrefs.HasKey("soundEffects"))
        {
            PlayerPrefs.SetFloat("soundEffects", 1f); // OPEN!
        }

        musicVolumeValue = PlayerPrefs.GetFloat("bgMusic", 1f);
        soundVolumeValue = PlayerPrefs.GetFloat("soundEffects", 1f);

        setSoundEffectsVolume();
        setBgMusicVolume();

        bgmusicAudioSource.Play();
    }

    /// <summary>
    /// Applies musicVolumeValue and saves it at once, so callers set the field first.
    /// </summary>
    public void setBgMusicVolume()
    {
        bgmusicAudioSource.volume = musicVolumeValue;
        PlayerPrefs.SetFloat("bgMusic", musicVolumeValue);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// One effects volume covers both effect sources, the click source and the collect source.
    /// </summary>
    public void setSoundEffectsVolume()
    {
        soundEffectsAudioSource1.volume = soundVolumeValue;
        soundEffectsAudioSource2.volume = soundVolumeValue;
        buttonClickAudioSource.volume = soundVolumeValue;
        CollectNumberAudioSource.volume = soundVolumeValue;
        PlayerPrefs.SetFloat("soundEffects", soundVolumeValue);
        PlayerPrefs.Save();
    }

    void Start()
    {
        InitSoundAndMusic();

    }

    public void PlayCollectNumber()
    {
        CollectNumberAudioSource.Play();
    }

    public void ReleaseNumber()
    {
        soundEffectsAudioSource1.PlayOneShot(releaseNumber);
    }

    public void PlaySwipemenu()
    {
        // Swapping the clip and calling Play stops whatever this source was playing as its clip;
        // PlayOneShot sounds already playing continue.
        soundEffectsAudioSource1.clip = swipeMenu;
        soundEffectsAudioSource1.Play();
    }

    public void PlaySoundFx(string fxname)
    {
        // Loads the clip from Resources on every call and layers it over other sounds on source 1.
        soundEffectsAudioSource1.PlayOneShot(Resources.Load<AudioClip>("Sounds/" + fxname));
    }
    public void PlaySoundFx(string fxname, float delaytime)
    {
        // Sets the source's clip, so a later clip change or Play on source 1 replaces this sound.
        soundEffectsAudioSource1.clip = Resources.Load<AudioClip>("Sounds/" + fxname);
        soundEffectsAudioSource1.PlayDelayed(delaytime);
    }
    public void PlaySoundFx2(string fxname)
    {
        soundEffectsAudioSource2.PlayOneShot(Resources.Load<AudioClip>("Sounds/" + fxname));
    }
    public void PlaySoundFx2(string fxname, float delaytime)
    {
        soundEffectsAudioSource2.clip = Resources.Load<AudioClip>("Sounds/" + fxname);
        soundEffectsAudioSource2.PlayDelayed(delaytime);
    }

    public void PlayIncreasePoint(float duration)
    {
        // Loops until StopIncreasePoint runs. Cancelling any pending stop first means repeated
        // calls keep the sound going until duration after the last call.
        soundEffectsAudioSource1.loop = true;
        soundEffectsAudioSource1.clip = Resources.Load<AudioClip>("Sounds/increasepoint");
        soundEffectsAudioSource1.Play();
        CancelInvoke("StopIncreasePoint");
        Invoke("StopIncreasePoint", duration);
    }
    public void StopIncreasePoint()
    {
        soundEffectsAudioSource1.loop = false;
        soundEffectsAudioSource1.Stop();
    }
    /// <summary>
    /// ShopController calls this once per arriving coin with 0.75 s, so the sound restarts and its
    /// stop is pushed back while coins keep arriving.
    /// </summary>
    public void PlayIncreaseCoin(float duration)
    {
        CollectNumberAudioSource.Play();
        CancelInvoke("StopIncreaseCoin");
        Invoke("StopIncreaseCoin", duration);
    }
    public void StopIncreaseCoin()
    {
        CollectNumberAudioSource.Stop();
    }
    public void StopSoundFx()
    {
        soundEffectsAudioSource1.Stop();
    }
    public void PlayButtonClick()
    {

        buttonClickAudioSource.Play();
    }
}
