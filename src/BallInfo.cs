/*
 * Shows one ball's shop entry: setInfo sets its sprite and price text, and updateState records the
 * status and shows the selected mark only for SELECTED.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallInfo : MonoBehaviour
{
    public enum BALL_STATUS { LOCKED, UNLOCKED, SELECTED }

    public Image ballImage;
    public Text priceText;
    public GameObject selectedMark;
    public BALL_STATUS status;

    public void setInfo(int index, int price, Sprite sprite, BALL_STATUS status)
    {
        ballImage.sprite = sprite;
        priceText.text = price + "";
        updateState(status);
    }

    public void updateState(BALL_STATUS status)
    {
        this.status = status;
        selectedMark.SetActive(status == BALL_STATUS.SELECTED);
    }
}
