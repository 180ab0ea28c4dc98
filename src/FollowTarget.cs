/*
 * Eases toward the target's x and y each physics step while keeping its own z.
 */
using UnityEngine;

public class FollowTarget : MonoBehaviour {

	public GameObject target;

	// Use this for initialization
	void Start () {
	
	}
	
	void FixedUpdate () {
		Vector3 position = target.transform.position;
		position.z = transform.position.z;
		// Each step closes 5 × fixedDeltaTime of the gap, so about 10% at a 0.02 s step.
		position.x = Mathf.Lerp(transform.position.x , position.x , 5f * Time.fixedDeltaTime);
		position.y = Mathf.Lerp(transform.position.y , position.y , 5f * Time.fixedDeltaTime);
		transform.position = position;
	}
}
