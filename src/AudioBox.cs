/*
 * Plays menu or game music and short effects through one AudioSource. The GUI instance becomes a
 * single persistent object in the static audiobox, and its musicPlay flag, loaded from the
 * "musicPlay" PlayerPrefs string, mutes every instance. Instances with isGameAudioBox set skip
 * that singleton and the autoplay, and only follow the shared flag.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AudioBox : MonoBehaviour
{
    public static AudioBox audiobox;
    public bool musicPlay;
    [SerializeField] bool isGameAudioBox;

    public AudioClip[] sound;

    [SerializeField] AudioSource aud;

    string gameId = "YOUR_GAME_ID";




    void Awake()
    {
        if (!isGameAudioBox) //GUI音效
        {
            // A duplicate GUI instance is destroyed, but Destroy takes effect at the end of the
            // frame, so the rest of Awake still runs on it.
            if (audiobox != null && audiobox != this)
            {
                Destroy(this.gameObject);
            }
            else
            {
                audiobox = this;
                Advertisement.Initialize(gameId);
                if (PlayerPrefs.HasKey("musicPlay") == false)
                {
                    PlayerPrefs.SetString("musicPlay", "True");
                    musicPlay = true;
                }
                // The stored text is "True" or "False", the form bool.ToString produces in the
                // toggle methods.
                if (PlayerPrefs.GetString("musicPlay") == "True")
                {
                    musicPlay = true;
                }
                else
                {
                    musicPlay = false;
                }
            }
            DontDestroyOnLoad(this.gameObject);
        }
        // aud must be fetched before muteMusic, because the first instance reads its own aud back
        // through audiobox.
        aud = this.gameObject.GetComponent<AudioSource>();
        muteMusic();
        if (!isGameAudioBox)
        {
            aud.clip = sound[0];
            aud.Play();
        }

    }
    

    public void changeMusic(string sceneType)
    {
        // Any sceneType other than "menu" selects sound[1].
        if (sceneType == "menu")
        {
            aud.clip = sound[0];
            aud.Play();
        }
        else
        {
            aud.clip = sound[1];
            aud.Play();
        }
    }


    public void playSoundEffect(int soundNo)
    {
        // Numbers outside 0 to 2 play nothing.
        switch (soundNo)
        {
            case 0: aud.PlayOneShot(sound[0]); break;
            case 1: aud.PlayOneShot(sound[1]); break;
            case 2: aud.PlayOneShot(sound[2]); break;
        }
    }

    public void stopMusic()
    {
        aud.Stop();
    }

    public void muteMusic()
    {    
        audiobox.aud.mute = !audiobox.musicPlay; 
    }

    private void Update()
    {
        // Re-applies the shared flag every frame, so game boxes stay in step with toggles made
        // elsewhere.
        aud.mute = !audiobox.musicPlay;
    }
}
