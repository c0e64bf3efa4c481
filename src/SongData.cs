/*
 * Asset that holds the song list; it is reset to an empty list and then filled one song at a time,
 * each added with its flag false.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "Update", menuName = "Data/SongList", order = 1)]
public class SongData : ScriptableObject {
    public List<Song> listSong;
    public SongData() {

    }
    public void ClearData() {
        listSong = new List<Song>();
    }
    public void AddSong(string name, string singer, string id) {
        listSong.Add(new Song(id, name, singer, false));
    }

}
