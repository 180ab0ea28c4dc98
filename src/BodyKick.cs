using UnityEngine;

public class BodyKick : MonoBehaviour {

    // Use this for initialization
    void Start () {
        // Pop-up removes itself two seconds after it starts.
        Destroy(this.gameObject,2);
    }
}
