using UnityEngine;

public class PromotionCs : MonoBehaviour
{
	public string url;
	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}

	/// <summary>
	/// A null url only hides the banner. Otherwise it opens the link and reports the click first.
	/// </summary>
	public void open()
	{
		if (url != null)
		{
			Application.OpenURL(url);
			EventService.Instance.GetEvent<Messages.PROMOTION_CLICK>().Publish(url);
		}
		gameObject.SetActive(false);
	}

	public void close()
	{
		// Hidden before publishing, so handlers see the banner already inactive.
		gameObject.SetActive(false);
		EventService.Instance.GetEvent<Messages.PROMOTION_CLOSE>().Publish();
	}
}
