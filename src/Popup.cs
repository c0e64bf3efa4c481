/*
 * Open shows the object and tweens its scale from zero to full over 0.3 seconds, while Close hides
 * it at once.
 */
using UnityEngine;
using DG.Tweening;

public class Popup : MonoBehaviour
{
    public void Open()
    {
        gameObject.SetActive(true);
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, 0.3f);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
