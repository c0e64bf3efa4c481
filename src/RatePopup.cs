using UnityEngine;

public class RatePopup : MonoBehaviour
{
    public GameObject container;

    // Shows the popup one time in three.
    public void RandomShow()
    {
        if (Random.Range(0, 3) == 0)
            container.SetActive(true);
    }

    public void hide()
    {
        container.SetActive(false);
    }
}
