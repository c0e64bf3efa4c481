/*
 * Holds a SongData reference set in the inspector; Start and Update are empty.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;

public class UploadListSong : MonoBehaviour
{
    public SongData allSong;

    private void Start()
    {
    }

    private void Update()
    {
    }
}
