using System.Collections.Generic;
using UnityEngine;

// The run: tiles fall row by row; the lowest untapped tile must be tapped in its column.
public class GameController : MonoBehaviour
{
    public enum GAME_STATE { NONE, READY, PLAYING, GAME_OVER }

    public GAME_STATE gameState;
    public MusicController musicController;
    public GameObject tilePrefab;
    public Transform tileContainer;

    private const int ROWS_SHOWN = 4;
    private const int TILES_PER_SPEED_UP = 10;

    private List<GameObject> tiles = new List<GameObject>();
    private int[] notes = new int[0];
    private int next;
    private int score;
    private float speed;
    private float progress;
    private bool started;
    private bool ended;
    private bool preview;

    public void initGame(string songID)
    {
        musicController.levelData = new LevelData(songID);
        UserLocalData.increaseNumberTimePlayGame();
        foreach (GameObject tile in tiles)
            Destroy(tile);
        tiles.Clear();
        notes = musicController.levelData.notes;
        for (int i = 0; i < notes.Length; i++)
        {
            GameObject tile = Instantiate(tilePrefab);
            tile.name = "Tile" + i;
            tile.transform.SetParent(tileContainer, false);
            tiles.Add(tile);
        }
        next = 0;
        score = 0;
        progress = 0;
        started = false;
        ended = false;
        preview = false;
        // A doubled preview (MainUI.increaseSpeed) ends here: each run starts at normal time.
        Time.timeScale = 1;
        speed = musicController.levelData.speed;
        GameStatic.ins.mainUI.updateSpeedInfo(speed);
        placeTiles();
        gameState = GAME_STATE.READY;
    }

    // A preview plays itself at this speed: it scores nothing and can't be lost.
    public void startGame(float speed, bool preview = false)
    {
        this.preview = preview;
        this.speed = speed;
        started = true;
        gameState = GAME_STATE.PLAYING;
        GameStatic.ins.mainUI.updateSpeedInfo(speed);
    }

    void Update()
    {
        if (gameState != GAME_STATE.PLAYING)
            return;
        progress += speed / 10 * Time.deltaTime;
        // A preview taps each tile itself as it reaches the bottom row; after the last one it stops.
        while (preview && next < notes.Length && next <= progress)
            next++;
        placeTiles();
        if (next < notes.Length && next - progress < -1)
            gameOver();
    }

    private void placeTiles()
    {
        for (int i = 0; i < tiles.Count; i++)
        {
            float row = i - progress;
            bool shown = i >= next && row >= -1 && row < ROWS_SHOWN;
            tiles[i].SetActive(shown);
            if (shown)
                tiles[i].transform.localPosition = new Vector3(notes[i], row, 0);
        }
    }

    public void tap(int column)
    {
        if ((gameState != GAME_STATE.READY && gameState != GAME_STATE.PLAYING) || next >= notes.Length || preview)
            return;
        if (notes[next] != column)
        {
            gameOver();
            return;
        }
        if (gameState == GAME_STATE.READY)
            startGame(started ? speed : musicController.levelData.speed);
        tiles[next].SetActive(false);
        next++;
        score++;
        GameStatic.ins.mainUI.updateScore(score);
        if (score % TILES_PER_SPEED_UP == 0)
        {
            speed += 1;
            GameStatic.ins.mainUI.updateSpeedInfo(speed);
        }
        if (next >= notes.Length)
            gameOver();
    }

    private void gameOver()
    {
        gameState = GAME_STATE.GAME_OVER;
        ended = true;
        int n = notes.Length;
        int stars = score >= n * GameConfig.NUMBER_NOTE_STAR_3_RATIO ? 3
            : score >= n * GameConfig.NUMBER_NOTE_STAR_2_RATIO ? 2
            : score >= n * GameConfig.NUMBER_NOTE_STAR_1_RATIO ? 1 : 0;
        LevelData level = musicController.levelData;
        // A finished song has nothing left to revive: its results show at once.
        if (next >= n)
            GameStatic.ins.numberRevival = GameConfig.NUMBER_REVIVAL_TIME;
        GameStatic.ins.mainUI.showGameOver(level.songName, score, stars, level.songID, speed);
    }

    public void revival()
    {
        GameStatic.ins.numberRevival++;
        GameStatic.ins.mainUI.gameResult.hideRevivalDialog();
        // The missed (or wrongly tapped) tile goes back to the bottom row.
        progress = next;
        ended = false;
        placeTiles();
        gameState = GAME_STATE.READY;
    }

    public void loadOldGame()
    {
        gameState = ended ? GAME_STATE.GAME_OVER : started ? GAME_STATE.PLAYING : GAME_STATE.READY;
    }
}
