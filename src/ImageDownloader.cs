/*
 * Fetches a URL with the WWW class and, if asked, writes the bytes to persistent storage before
 * reporting success through the callback and returning the request. writeText stores text at a
 * path relative to persistent storage.
 */
using System.IO;
using UnityEngine;

public class ImageDownloader
{
    // Levels ("json") are saved where LevelData reads them, other types under <persistent>/<type>/.
    public static WWW download(string url, string fileName, string type, System.Action<bool> callback, bool save)
    {
        WWW www = new WWW(url);
        bool ok = string.IsNullOrEmpty(www.error);
        if (ok && save)
        {
            string path = Application.persistentDataPath + (type == "json" ? "/Level/" : "/" + type + "/") + fileName;
            // Creating the folder first lets the first file of a type be written, and existing
            // folders are left as they are.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, www.bytes);
        }
        callback(ok);
        return www;
    }

    public static void writeText(string path, string text)
    {
        string fullPath = Application.persistentDataPath + path;
        Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
        File.WriteAllText(fullPath, text);
    }
}
