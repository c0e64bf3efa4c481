using UnityEngine;

// Plays the menu tune one note per button press.
public class BGMusicController : MonoBehaviour
{
    public AudioSource source;
    public AudioClip[] notes;
    private int current;

    public void playNextNote()
    {
        if (notes == null || notes.Length == 0)
            return;
        source.PlayOneShot(notes[current]);
        current = (current + 1) % notes.Length;
    }
}
