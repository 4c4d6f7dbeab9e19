/*
 * Holds a user id, a name and a downloaded picture. SetPicture only runs when driven as a
 * coroutine, for example through StartCoroutine, and HasInfo is true only when all three values
 * are set.
 */
using UnityEngine;
using System.Collections;

public class FBUserProfile { 
	public FBUserProfile(){
		UserId = null;
		UserName = null;
		PictureTexture = null;
	}

	private string _userId;
	private string _username;
	private Texture2D _pictureTexture;

	public string UserId {
		get { return _userId; }
		set { _userId = value; }
	}

	public string UserName {
		get { return _username; }
		set { _username = value; }
	}

	public Texture2D PictureTexture {
		get { return _pictureTexture; }
		private set { _pictureTexture = value; }
	}

	public IEnumerator SetPicture (string picURL){
		if (!string.IsNullOrEmpty (picURL)) {
			WWW www = new WWW (picURL);
			yield return www;
			// The texture is kept only when the download finished without an error; otherwise any
			// earlier picture stays in place.
			if (string.IsNullOrEmpty(www.error) && www.texture!=null)
				this.PictureTexture = www.texture;
			www.Dispose();
		}
	}

	public bool HasInfo(){
		return (!string.IsNullOrEmpty(this.UserName) && !string.IsNullOrEmpty(this.UserId) && this.PictureTexture!=null);
	}
}
