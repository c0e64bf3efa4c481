/*
 * Builds the ball store: on start it makes one locked store item per ball under the container,
 * then marks the saved ball as selected; show and hide toggle this menu and refresh the diamond
 * count.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreController : MonoBehaviour {

	public Sprite[] ballsSprite;
	public Color[] ballsColor;
	public int[] ballsPrice;
	public GameObject ballContainer;
	public GameObject ballStorePrefab;
	public Text diamondText;
	public GridLayoutGroup gridLayout;
	/// <summary>
	/// Loop count for loadBallInfo; ballsPrice and ballsSprite need at least this many entries.
	/// </summary>
	private int numBall = 7;
	void Start () {
		loadBallInfo ();
	}
	
	void Update () {
	
	}

	public void loadBallInfo(){
		for (int i = 0; i < numBall; i++) {
			GameObject ballSelected = Instantiate(ballStorePrefab);
			ballSelected.name = "BallSelected" + i;
			BallInfo ballInfo = ballSelected.GetComponent<BallInfo> ();
			ballInfo.setInfo (i, ballsPrice[i], ballsSprite [i], BallInfo.BALL_STATUS.LOCKED);
			ballSelected.transform.SetParent (ballContainer.transform);
		}
		// Finds the item by the name given above, so the saved index must be below numBall, or
		// Find returns null.
		GameObject.Find ("BallSelected" + GameStatic.getBallSelected()).GetComponent<BallInfo> ().updateState (BallInfo.BALL_STATUS.SELECTED);
	}

	public void showSelectedBallMenu(){
		gameObject.SetActive (true);
		updateDiamondNum (GameStatic.getNumDiamond());
	}

	public void hideSelectedBallMenu(){
		gameObject.SetActive (false);
	}

	public void updateDiamondNum(int num){
		diamondText.text = num + "";
	}
}
