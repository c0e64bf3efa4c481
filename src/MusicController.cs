using UnityEngine;

// Holds the level of the run being played.
public class MusicController : MonoBehaviour
{
    public LevelData levelData;
}
