/*
 * Loads the configured scene through Transition with the set duration and colour, or quits when
 * the name is QuitGame.
 */
using UnityEngine;

public class SceneTransition:MonoBehaviour {

	public string scene = "<Insert scene name>";
	public float duration = 1;
	public Color color = Color.black;

	public void PerformTransition(){

		if (scene.Equals("QuitGame")) {
			
			Application.Quit ();
			return;
		}

		Transition.LoadLevel(scene, duration, color);
	}
}
