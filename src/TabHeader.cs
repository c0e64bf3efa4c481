/*
 * Shows or hides the tab's highlight object.
 */
using UnityEngine;

public class TabHeader : MonoBehaviour
{
    public GameObject activeObject;

    public void setActive(bool active)
    {
        activeObject.SetActive(active);
    }
}
