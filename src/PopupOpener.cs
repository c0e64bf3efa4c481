/*
 * Shows a popup, instantiated from the prefab when none is given, under the object named Canvas or
 * else GameStatic's main canvas, at zero scale before Popup.Open is called.
 */
using UnityEngine;

public class PopupOpener : MonoBehaviour {

	public GameObject popupPrefab;

	protected Canvas m_canvas;

	// Use this for initialization
	protected void Start () {
		m_canvas = GameObject.Find("Canvas")?.GetComponent<Canvas>();
	}

	public virtual void OpenPopup(GameObject popup = null){

		if (popup == null) {
			popup = Instantiate(popupPrefab);
		}

		popup.SetActive(true);
		popup.transform.localScale = Vector3.zero;

		if (m_canvas == null) {
			m_canvas = GameStatic.ins.mainCanvas;
		}

		popup.transform.SetParent(m_canvas.transform, false);

		popup.GetComponent<Popup>().Open();

	}
}
