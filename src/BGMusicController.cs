using UnityEngine;

// Plays the menu tune one note per button press.
public class BGMusicController : MonoBehaviour
{
    public AudioSource source;
    public AudioClip[] notes;
    private int current;

    public void playNextNote()
    {
        source.PlayOneShot(notes[current]);
        current = (current + 1) % notes.Length;
    }
}
