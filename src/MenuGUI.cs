/*
 * Draws a logo and one "Play Game" button each GUI pass; pressing it loads the "LevelMulti" scene.
 */
using UnityEngine;

public class MenuGUI : MonoBehaviour
{
	public Texture2D logo; 
	public GUISkin customSkin;

	void OnGUI()
	{
		GUI.skin = customSkin;
		// The logo is drawn at three times its texture size from (120, 120).
		GUI.DrawTexture(new Rect(120, 120, logo.width * 3, logo.height * 3), logo);

		//Play Game
		if(GUI.Button(new Rect(120,280,140,40), "Play Game")){
			Application.LoadLevel("LevelMulti");
		}
	}
}
