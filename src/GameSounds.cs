/*
 * Uses two audio sources: one loops a music clip and the other plays one-shot effects. Start
 * applies the saved music and sound settings as mute flags before starting the menu music.
 * Switching tracks replaces the clip on the same looping source.
 */
using UnityEngine;

public class GameSounds : MonoBehaviour
{
    public static GameSounds ins;

    public AudioSource musicSource;
    public AudioSource soundSource;
    public AudioClip menuMusic;
    public AudioClip gameMusic;
    public AudioClip newSongSound;
    public AudioClip buttonClickSound;

    void Awake()
    {
        ins = this;
    }

    void Start()
    {
        setMusic(GameStatic.isMusicEnable());
        setSound(GameStatic.isSoundEnable());
        playMenuMusic();
    }

    public void playMenuMusic()
    {
        playMusic(menuMusic);
    }

    public void playGameMusic()
    {
        playMusic(gameMusic);
    }

    private void playMusic(AudioClip clip)
    {
        musicSource.clip = clip;
        musicSource.loop = true;
        musicSource.Play();
    }

    public void playNewSong()
    {
        soundSource.PlayOneShot(newSongSound);
    }

    public void playButtonClick()
    {
        soundSource.PlayOneShot(buttonClickSound);
    }

    public void setMusic(bool enable)
    {
        // Muting leaves the clip playing silently, so turning music back on resumes it without a
        // restart.
        musicSource.mute = !enable;
    }

    public void setSound(bool enable)
    {
        soundSource.mute = !enable;
    }
}
