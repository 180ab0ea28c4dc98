/*
 * Measures the screen's size in world units by mapping its corner pixels through the main camera.
 */
using UnityEngine;
using System.Timers;

public class Util  {

	public static Vector2 getScreenSizeInWorld(){
		Vector2 pos = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height));	
		Vector2 pos2 = Camera.main.ScreenToWorldPoint(Vector2.zero);

		Vector2 result = Vector2.zero;
		// For an orthographic camera of size 5 at 1920x1080, this gives about 17.78 by 10.
		result.x=pos.x-pos2.x;
		result.y=pos.y-pos2.y;
		return result;

	}

}
