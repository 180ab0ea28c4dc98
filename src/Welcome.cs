/*
 * Splash screen that loads the Start scene three seconds after starting.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Welcome : MonoBehaviour {

    // Use this for initialization
    void Start () {
        // Invoke finds the method by name, so renaming loadHome breaks this without a compile
        // error.
        Invoke("loadHome", 3f);
	}
	
    void loadHome() {
        SceneManager.LoadScene("Start");
    }
}
