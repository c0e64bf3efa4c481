/*
 * At Start, sets each listed Text to its object's name; also formats numbers with thousands
 * separators.
 */
using UnityEngine;
using UnityEngine.UI;

public class StringUtils : MonoBehaviour {
	public Text[] tranlateText;
	// Use this for initialization
	void Start () {
		foreach (Text text in tranlateText) {
			text.text = text.name;
		}
	}
	public static string getNumberDot(double number){
		return string.Format ("{0:#,###0}", number);
	}
}
