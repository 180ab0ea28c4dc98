/*
 * Drives an orthographic battle camera. Until the countdown-finish event, it drifts toward random
 * points. After that, it zooms to fit every fighter in manEntity and follows the player-tagged
 * ones. Game-event subscriptions keep manEntity, gameFinish and countDownFinish current. Update
 * skips all camera work while the game is finished or an ad is showing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraResize : MonoBehaviour {
	[HideInInspector]
	public List<GameObject> manEntity;
	public Transform rightTop;
	public Transform leftBottom;

	private bool gameFinish;
	private const float minSize = 5;
	private const float maxSize = 12;
	private const float resizeSpeed=5;
	private bool countDownFinish;
	private Vector3 movePos;
	private List<GameObject> players = new List<GameObject> ();
	void Awake(){
		// The subscriptions made here are removed in OnDestroy, so the event service never calls
		// back into a destroyed camera.
		EventService.Instance.GetEvent<MessageImp.DIE_MAN> ().Subscribe (onManEntityDie);
		EventService.Instance.GetEvent<MessageImp.GAME_FINISH> ().Subscribe (onGameFinish);
		EventService.Instance.GetEvent<MessageImp.GAME_RELIVE> ().Subscribe (onGameRelive);
		EventService.Instance.GetEvent<MessageImp.COUNT_DOWN_FINISH> ().Subscribe (onCountdownFinish);
	}
	void OnDestroy(){
		EventService.Instance.GetEvent<MessageImp.DIE_MAN> ().Unsubscribe (onManEntityDie);
		EventService.Instance.GetEvent<MessageImp.GAME_FINISH>().Unsubscribe(onGameFinish);
		EventService.Instance.GetEvent<MessageImp.GAME_RELIVE>().Unsubscribe(onGameRelive);
		EventService.Instance.GetEvent<MessageImp.COUNT_DOWN_FINISH> ().Unsubscribe (onCountdownFinish);
	}
	void Start(){
		StartCoroutine (move());
		resizeAndLocation ();
	}
	void Update(){
		if (!gameFinish && !Ads.isAdmobShowing) {
			resizeAndLocation ();
		}
	}

	void resizeAndLocation(){
		if (!countDownFinish) {
			// Uses unscaled time, so the pre-countdown drift continues even if timeScale is zero.
			transform.position = Vector3.Lerp (transform.position, movePos, Time.unscaledDeltaTime);
			return;
		}
		players.Clear ();
		float cameraSize = 0;
		int count = manEntity.Count;
		Vector3 center = Vector3.zero; 
		// With one fighter, the zoom stays as it is and that fighter is followed whatever its tag.
		if (count == 1) {
			cameraSize = this.GetComponent<Camera>().orthographicSize;
			center = manEntity [0].transform.position;
			players.Add (manEntity[0]);
		} else {
			// ±100 seeds assume every fighter stays within 100 units of the origin.
			float rightMax = -100;
			float leftMin = 100;
			float topMax = -100;
			float bottomMin = 100;
			for (int i = 0; i < count; i++) {						
				if (manEntity [i].tag == Constants.Tag.TAG_PLAYER_1 || manEntity [i].tag == Constants.Tag.TAG_PLAYER_2) {
					players.Add (manEntity[i]);
				}
				Vector3 manPos = manEntity [i].transform.position;
				if (manPos.x > rightMax) {
					rightMax = manPos.x;
				}
				if (manPos.x < leftMin) {
					leftMin = manPos.x;
				}
				if (manPos.y > topMax) {
					topMax = manPos.y;
				}
				if (manPos.y < bottomMin) {
					bottomMin = manPos.y;
				}
			}
			// width and height are half-extents of the bounding box. Example: x from -4 to 4 and y
			// from -1 to 1 gives width 4 and height 1, so the size is 4*5.4/9.6*2.5 = 5.625. With
			// an empty list, both are -100, the else branch gives a negative size, and the clamp
			// raises it to 5.
			center = new Vector3 ((rightMax + leftMin) / 2, (topMax + bottomMin) / 2, 0);
			float width = rightMax - center.x; 
			float height = topMax - center.y;

			if (height > width) {
				cameraSize = height*2.5f;
			} else {
				cameraSize = ((width*5.4f) / 9.6f) * 2.5f;
			}

			if (cameraSize < minSize) {
				cameraSize = minSize;
			}
			if (cameraSize > maxSize) {
				cameraSize = maxSize;
			}
		}

		// Eases toward the target size at Time.deltaTime*5 per frame instead of snapping to it.
		this.GetComponent<Camera>().orthographicSize = Mathf.Lerp (this.GetComponent<Camera>().orthographicSize, cameraSize, Time.deltaTime * resizeSpeed);	
		//location
		Vector3 targetLocation = this.transform.position; 
		// If no player-tagged fighter is present, the target stays at the current position and the
		// camera holds still.
		if (players.Count == 1) {
			targetLocation = players [0].transform.position;
		} else if (players.Count == 2) {
			targetLocation = (players [0].transform.position + players [1].transform.position) / 2f;
		}
		targetLocation.z = this.transform.position.z;
		// Clamps the target to x in [-13, 13] and y in [-7, 7].
		if (targetLocation.x < -13) {
			targetLocation.x = -13;
		} 
		if (targetLocation.x > 13) {
			targetLocation.x = 13;
		} 
		if (targetLocation.y < -7) {
			targetLocation.y = -7;
		} 
		if (targetLocation.y > 7) {
			targetLocation.y = 7;
		} 
		transform.position = Vector3.Lerp (transform.position, targetLocation, Time.deltaTime * resizeSpeed);

	}
	void onManEntityDie(Man man){
		manEntity.Remove (man.gameObject);
	}
	void onGameFinish(){
		gameFinish = true;
	}
	void onGameRelive(){
		gameFinish = false;
	}
	void onCountdownFinish(){
		countDownFinish = true;
	}

	/// <summary>
	/// Picks a new random point within radius 3 every 1.5 real seconds and ends after the countdown
	/// finishes.
	/// </summary>
	IEnumerator move(){
		while (!countDownFinish) {
			movePos = UnityEngine.Random.insideUnitSphere * 3;
			movePos.z = this.transform.position.z;
			yield return new WaitForSecondsRealtime (1.5f);
		}
		yield break;
	}
}
