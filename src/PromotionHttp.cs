/*
 * Shows a cross-promotion image. The promotion JSON is fetched once per process and kept in the
 * static infos field. onPromotionInfo picks the portrait or landscape image of the orignal entry,
 * or of the backup entry when the running app is the promoted app itself. It then loads the image
 * from a disk cache when one exists, or from the network. onImageFinish turns the texture into a
 * sprite on a prefab Image, sets the store link for the platform, and publishes PROMOTION_LOADED.
 * showFullScreen then places a copy of that Image under a parent.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using System.IO;

public class PromotionHttp : MonoBehaviour
{
	[Serializable]
	private class PromotionInfo
	{
		public string imageurls;
		public string imageurlh;
		public string gpurl;
		public string iosurl;
		public string androidpackagename;
		public string iosid;
	}
	[Serializable]
	private class PromotionInfos
	{
		public PromotionInfo orignal;
		public PromotionInfo backup;
	}

	public class PromotionImageInfo
	{
		public Image image;
		public string url;
	}

	public static PromotionHttp instance;

	static string url = "http://api.melneza.com/ads/data/crossads.json";

	bool portrait;

	/// <summary>
	/// Static and filled only by a parse that succeeds, so after a parse error the next
	/// getPromotion downloads the JSON again.
	/// </summary>
	static PromotionInfos infos;

	static PromotionHttp()
	{
		GameObject gameObject = new GameObject("PromotionHttp");
		DontDestroyOnLoad(gameObject);
		instance = gameObject.AddComponent<PromotionHttp>();
	}

	public void getPromotion(bool portrait)
	{
		this.portrait = portrait;

		if (infos == null)
		{
			StartCoroutine(GET(url, new Action<WWW>(onPromotionInfo)));
		}
		else
		{
			// Passing null works only because infos is already set, so request.text is never read.
			onPromotionInfo(null);
		}
	}
	//http get
	private IEnumerator GET(string requestUrl, Action<WWW> action)
	{
		WWW request = new WWW(requestUrl);
		yield return request;
		// On an error, the callback is never called and the failure is only logged.
		if (request.error != null)
		{
			Debug.Log("http error:" + request.error);
		}
		else
		{
			action(request);
		}
		// The request is disposed right after the callback, so callbacks must read text or texture
		// before they return.
		request.Dispose();
	}

	private void onPromotionInfo(WWW request)
	{
		try
		{
			if (infos == null)
			{
				infos = JsonUtility.FromJson<PromotionInfos>(request.text);
			}

			string image_url = portrait ? infos.orignal.imageurls : infos.orignal.imageurlh;//default orignal ad

			// When the promoted app is this very app, the backup entry is used so that an app
			// never promotes itself.
			if (Application.platform == RuntimePlatform.Android && Application.identifier == infos.orignal.androidpackagename)// backup ads of admob
			{
				image_url = portrait ? infos.backup.imageurls : infos.backup.imageurlh;
			}

			if (Application.platform == RuntimePlatform.IPhonePlayer && Application.identifier == infos.orignal.iosid)// backup ads of admob;
			{
				image_url = portrait ? infos.backup.imageurls : infos.backup.imageurlh;
			}

			//check cache first
			string path = Application.persistentDataPath + "/" + image_url.GetHashCode() + ".png";
			if (File.Exists(path))
			{
				image_url = "file:///" + path;
			}

			StartCoroutine(GET(image_url, new Action<WWW>(onImageFinish)));
		}
		catch (Exception e)
		{
			Debug.Log("http json parse error :" + e.Message);
		}
	}

	private void onImageFinish(WWW request)
	{
		try
		{
			Texture2D tex = request.texture;

			//cache image
			string path = Application.persistentDataPath + "/" + request.url.GetHashCode() + ".png";
			if (!File.Exists(path))
			{
				byte[] bytes = tex.EncodeToPNG();
				File.WriteAllBytes(path, bytes);
			}

			// The sprite is assigned to the loaded prefab asset itself; listeners receive that
			// Image and are expected to copy it, as showFullScreen does.
			Image image = Resources.Load<Image>("Prefabs/ImagePromotion");

			Rect rect = new Rect(0, 0, tex.width, tex.height);

			Sprite sprite = Sprite.Create(tex, rect, new Vector2(0.5f, 0.5f));

			image.sprite = sprite;

			// On platforms other than Android and iPhone, the Google Play link of the orignal
			// entry is kept.
			string click_url = infos.orignal.gpurl;

			if (Application.platform == RuntimePlatform.Android)
			{
				if (Application.identifier != infos.orignal.androidpackagename)// default orignal ad
				{
					click_url = infos.orignal.gpurl;
				}
				else
				{// backup ads of admob
					click_url = infos.backup.gpurl;
				}
			}
			else if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				if (Application.identifier != infos.orignal.iosid) // default orignal ad
				{
					click_url = infos.orignal.iosurl;
				}
				else
				{ // backup ads of admob
					click_url = infos.backup.iosurl;
				}
			}
			image.GetComponent<PromotionCs>().url = click_url;

			PromotionImageInfo info = new PromotionImageInfo();
			info.image = image;
			info.url = click_url;
			EventService.Instance.GetEvent<Messages.PROMOTION_LOADED>().Publish(info);

			Debug.Log("load image finish");
		}
		catch (Exception e)
		{
			Debug.Log("http deal image fail:" + e.Message);
		}
	}

	public void showFullScreen(Transform parent, Image promotionImage, string rewardTxt = null)
	{
		if (rewardTxt == null || rewardTxt == string.Empty)
		{
			// The reward label is set on the source image before cloning, so the clone inherits
			// its state.
			promotionImage.transform.Find("Reward").gameObject.SetActive(false);
		}
		else
		{
			promotionImage.transform.Find("Reward").gameObject.SetActive(true);
			promotionImage.transform.Find("Reward").Find("Reward_txt").gameObject.GetComponent<Text>().text = rewardTxt;
		}

		Image clone = Instantiate(promotionImage);

		clone.GetComponent<Transform>().SetParent(parent, true);

		RectTransform rect = clone.GetComponent<RectTransform>();

		// These offsets push each edge of the clone 5 units past its anchors, and the scale reset
		// undoes any scaling picked up by keeping the world position in SetParent.
		rect.offsetMin = new Vector2(-5, -5);
		rect.offsetMax = new Vector2(5, 5);
		rect.localScale = Vector3.one;

	}
}
