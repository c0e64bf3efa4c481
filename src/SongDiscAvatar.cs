/*
 * Singleton set in Awake that returns the avatar whose listId entry first appears within a song
 * id, falling back to the first avatar.
 */
using UnityEngine;

public class SongDiscAvatar : MonoBehaviour {
	public static SongDiscAvatar ins;
	public string[] listId;
	public Sprite[] listAvatar;
	void Awake(){
		ins = this;
	}
	public Sprite getAvatar(string songId){
		for (int i = 0; i < listId.Length; i++) {
			if (songId.Contains (listId [i])) {
				return listAvatar [i];
			}
		}
		return listAvatar [0];
	}

}
