using UnityEngine;

/// <summary>
/// Fits a fixed 10.8 by 19.2 design area (19.2 by 10.8 in landscape) into the screen by changing
/// the orthographic size in Start.
/// </summary>
public class CameraSizeControl : MonoBehaviour
{
	float devHeight = 10.8f;
	float devWidth = 19.2f;
	public bool portrait = true;
	// Use this for initialization
	void Start()
	{

		float ratio = (Screen.width * 1.0f) / Screen.height;

		if (portrait)
		{//portrait
			devWidth = 10.8f;
			devHeight = 19.2f;
			float height = devHeight * ratio;
			// This branch runs when the screen is narrower than 9:16. For ratio 0.5, the size
			// becomes 10.8 / 1.0 = 10.8, which keeps the whole 10.8 width visible.
			if (height < devWidth)
			{ //need adjust camera view
				Debug.Log("new orthographicSize = " + devWidth / (2 * ratio));
				GetComponent<Camera>().orthographicSize = devWidth / (2 * ratio);
			}
		}
		else
		{
			devWidth = 19.2f;
			devHeight = 10.8f;
			float width = devWidth / ratio;
			// This branch runs when the screen is narrower than 16:9. For a 4:3 screen, the size
			// becomes 19.2 / 2.667 = 7.2.
			if (width > devHeight)
			{ //need adjust camera view
				Debug.Log("new orthographicSize = " + devWidth / (2 * ratio));
				GetComponent<Camera>().orthographicSize = devWidth / (2 * ratio);
			}
		}

	}

	// Update is called once per frame
	void Update()
	{

	}
}
