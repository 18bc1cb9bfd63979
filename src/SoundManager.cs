/*
 * Plays the game's sound effects, music and drift sound, and keeps the sound and music on/off
 * choices across runs. Awake keeps one instance in the static field and carries it through scene
 * loads. PlayerPrefs keys "sound" and "music" hold 1 for on and 0 for off. Start applies them to
 * volumes and button sprites, and SoundBtn and MusicBtn flip them. The sound flag mutes both
 * efxSource and driftSource, and the music flag mutes only musicSource. The playback methods pick
 * clips and random pitches, but muting works only through volume.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SoundManager : MonoBehaviour {

    /// <summary>
    /// Shared handle other scripts use to reach the one kept manager.
    /// </summary>
    public static SoundManager instance = null;
    public AudioSource efxSource;
    public AudioSource musicSource;
    public AudioSource driftSource;
    public AudioClip driftClip;
    /// <summary>
    /// Index 0 is the "off" sprite and index 1 the "on" sprite, so at least two entries are needed.
    /// </summary>
    public Sprite [] soundBtnArr;
    public Button soundBtn;
    public Button musicBtn;

    /// <summary>
    /// Float Random.Range includes both ends, so pitch falls between 0.8 and 0.83, about three
    /// percent of variation.
    /// </summary>
    public float lowPitchRange = .8f;
    public float highPitchRange = .83f;

    void Awake()
    {
        // The first manager to wake claims the field; a later copy, for example from reloading the
        // scene, destroys its own GameObject.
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

    void Start()
    {
        // A stored value other than 0 or 1 matches neither branch, so the volumes and sprites keep
        // their Inspector values.
        if (PlayerPrefs.HasKey("sound"))
        {
            if (PlayerPrefs.GetInt("sound") == 1)
            {
                driftSource.volume = .4f;
                efxSource.volume = .5f;
                soundBtn.GetComponent<Image>().sprite = soundBtnArr[1];
            }
            else if (PlayerPrefs.GetInt("sound") == 0)
            {
                driftSource.volume = 0;
                efxSource.volume = 0;
                soundBtn.GetComponent<Image>().sprite = soundBtnArr[0];
            }
        }
        else
        {
            PlayerPrefs.SetInt("sound", 1);
            driftSource.volume = .4f;
            efxSource.volume = .5f;
            soundBtn.GetComponent<Image>().sprite = soundBtnArr[1];
        }

        // Same pattern as "sound", with 0.6 as the music volume.
        if (PlayerPrefs.HasKey("music"))
        {
            if (PlayerPrefs.GetInt("music") == 1)
            {
                musicSource.volume = .6f;
                musicBtn.GetComponent<Image>().sprite = soundBtnArr[1];
            }
            else if (PlayerPrefs.GetInt("music") == 0)
            {
                musicSource.volume = 0;
                musicBtn.GetComponent<Image>().sprite = soundBtnArr[0];
            }
        }
        else
        {
            PlayerPrefs.SetInt("music", 1);
            musicSource.volume =.6f;
            musicBtn.GetComponent<Image>().sprite = soundBtnArr[1];
        }
    }

    public void SoundBtn() {
        // Turns sound off if on and on if off, restoring the same 0.4 drift and 0.5 effects
        // volumes that Start uses.
        if (PlayerPrefs.HasKey("sound"))
        {
            if (PlayerPrefs.GetInt("sound") == 1)
            {
                PlayerPrefs.SetInt("sound", 0);
                driftSource.volume = 0;
                efxSource.volume = 0;
                soundBtn.GetComponent<Image>().sprite = soundBtnArr[0];
            }
            else if (PlayerPrefs.GetInt("sound") == 0)
            {
                PlayerPrefs.SetInt("sound", 1);
                driftSource.volume = .4f;
                efxSource.volume = .5f;
                soundBtn.GetComponent<Image>().sprite = soundBtnArr[1];
            }
        }
        else {
            // Reached only if the key was deleted after Start, and it then treats the missing key
            // as "on" and switches it off.
            PlayerPrefs.SetInt("sound", 0);
            driftSource.volume = 0;
            efxSource.volume = 0;
            soundBtn.GetComponent<Image>().sprite = soundBtnArr[0];
        }
    }

    public void MusicBtn()
    {
        if (PlayerPrefs.HasKey("music"))
        {
            if (PlayerPrefs.GetInt("music") == 1)
            {
                PlayerPrefs.SetInt("music", 0);
                musicSource.volume = 0;
                musicBtn.GetComponent<Image>().sprite = soundBtnArr[0];
            }
            else if (PlayerPrefs.GetInt("music") == 0)
            {
                PlayerPrefs.SetInt("music", 1);
                musicSource.volume = .6f;
                musicBtn.GetComponent<Image>().sprite = soundBtnArr[1];
            }
        }
        else
        {
            // As in SoundBtn, a missing key counts as "on" and becomes off.
            PlayerPrefs.SetInt("music", 0);
            musicSource.volume = 0;
            musicBtn.GetComponent<Image>().sprite = soundBtnArr[0];
        }
    }

    public void PlaySingle()
    {
        // efxSource pitch is not reset here, so this plays at whatever pitch RandomizeSfx set
        // last.
        efxSource.clip = driftClip;
        efxSource.Play();
    }

    public void RandomizeSfx(bool isLooped, params AudioClip[] clips)
    {
        // Integer Random.Range excludes the upper bound, so any index from 0 to Length-1 can be
        // picked; an empty clips array makes this index out of range.
        efxSource.clip = clips[UnityEngine.Random.Range(0, clips.Length)];
        efxSource.pitch = UnityEngine.Random.Range(lowPitchRange, highPitchRange);
        efxSource.Play();
    }

    public void PlayDriftSfx(bool shouldPlaySfx)
    {
        if (shouldPlaySfx)
        {
            // Skipping when already playing lets callers pass true every frame without restarting
            // the clip.
            if(!driftSource.isPlaying)
            {
                driftSource.pitch = UnityEngine.Random.Range(lowPitchRange, highPitchRange);
                driftSource.clip = driftClip;
                driftSource.Play();
            }
        }  
        else if (!shouldPlaySfx)
        {
            // Stopping is separate from muting; with sound off, the drift clip still plays at
            // volume 0.
            driftSource.Stop();
        }
    }
}
