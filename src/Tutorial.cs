/*
 * Steps through paired sprites and descriptions, showing step 0 at Start. nextStep advances up to
 * the last sprite index, then hides the object and rewinds to step 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour {
	public int currentStep = 0;
	public int maxStep = 3;

	public Sprite[] sprites;
	public string[] descriptions;
	public Image currentImage;
	public Text currentDescription;

	// Use this for initialization
	void Start ()
	{
		// Overrides the inspector value of maxStep so the last step matches the last sprite;
		// descriptions needs at least as many entries.
		maxStep = sprites.Length - 1;
		init();
	}

	// Update is called once per frame
	void Update ()
	{
		
	}

	public void show (){
		gameObject.SetActive (true);
	}

	public void hide ()
	{
		gameObject.SetActive (false);
	}

	public void nextStep(){
		if (currentStep < maxStep) {
			currentStep++;
			currentImage.sprite = sprites [currentStep];
			currentDescription.text = descriptions [currentStep];
		} else {
			hide ();
			init ();
		}
	}

	public void init(){
		currentStep = 0;
		currentImage.sprite = sprites [currentStep];
		currentDescription.text = descriptions [currentStep];
	}
}
