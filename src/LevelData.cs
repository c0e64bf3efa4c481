/*
 * Builds a song's level from its id. Names are first derived from the id; then a level JSON, if
 * found and parsed, overrides the names and speed and supplies the note list. Without a file or
 * resource, notes stay empty and speed stays 10, which hasSongData treats as no data.
 */
using System.IO;
using SimpleJSON;
using UnityEngine;

// A song's level: downloaded into <persistent>/Level/<id>.json, else shipped in Resources/Level.
public class LevelData
{
    public string songID;
    public string songName;
    public string singer;
    public int speed = 10;
    public int[] notes = new int[0];

    public LevelData(string songID)
    {
        this.songID = songID;
        // Names from the id: "singer-name_song-name".
        int sep = songID.IndexOf('_');
        // For example, "john-doe_my-song" gives the song name "My Song" and the singer "John Doe".
        // An id without '_' becomes the whole song name, and the singer is left empty.
        songName = toWords(sep < 0 ? songID : songID.Substring(sep + 1));
        singer = sep < 0 ? string.Empty : toWords(songID.Substring(0, sep));

        string text = null;
        string path = Path.Combine(Application.persistentDataPath, "Level", songID + ".json");
        // A downloaded file takes precedence over the shipped resource with the same id.
        if (File.Exists(path))
        {
            text = File.ReadAllText(path);
        }
        else
        {
            TextAsset asset = Resources.Load<TextAsset>("Level/" + songID);
            if (asset != null)
                text = asset.text;
        }
        JSONNode level = text == null ? null : JSON.Parse(text);
        if (level == null)
            return;
        if (level["song_name"] != null) songName = level["song_name"];
        if (level["singer"] != null) singer = level["singer"];
        if (level["speed"] != null) speed = level["speed"].AsInt;
        // Each note is read as an int, which GameController uses as the column of that note's
        // tile.
        JSONArray list = level["notes"].AsArray;
        if (list != null)
        {
            notes = new int[list.Count];
            for (int i = 0; i < notes.Length; i++)
                notes[i] = list[i].AsInt;
        }
    }

    private static string toWords(string s)
    {
        string[] words = s.Replace('-', ' ').Split(' ');
        for (int i = 0; i < words.Length; i++)
        {
            if (words[i].Length > 0)
                words[i] = char.ToUpper(words[i][0]) + words[i].Substring(1);
        }
        return string.Join(" ", words);
    }
}
