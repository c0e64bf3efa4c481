/*
 * Shakes the object's rotation after a random delay picked once in Start, repeating delay and
 * shake 1000 times; the tween is keyed to this component so OnDestroy kills it.
 */
using UnityEngine;
using DG.Tweening;

public class ShakeRandom : MonoBehaviour {
	public float minTime = 3;
	public float maxTime = 6;
	public float timeShake = 1;
	private float randomTime = 4;
	public Vector3 strengthRotate = new Vector3 (0, 0, 70);
	// Use this for initialization
	void Start () {
		randomTime = Random.Range (minTime, maxTime);
		Sequence s = DOTween.Sequence ();
		s.Append (transform.DOShakeRotation(timeShake,strengthRotate,10,90,true));
		s.PrependInterval (randomTime);
		s.SetLoops (1000);
		s.SetId (this);
	}
	void OnDestroy(){
		DOTween.Kill (this);
	}

}
