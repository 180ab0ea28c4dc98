/*
 * Button handlers that each load one scene by name with SceneManager.LoadScene; Start and Update
 * are empty. The names must match scenes in the build.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Test : MonoBehaviour {

    // Use this for initialization
    void Start () {
    
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void oneLevel() {
        SceneManager.LoadScene("OneLevel");
    }

    public void oneEndless() {
        SceneManager.LoadScene("OneEndless");
    }

    public void pvp() {
        SceneManager.LoadScene("PVP");
    }

    public void twoEndless() {
        SceneManager.LoadScene("TwoEndless");
    }
}
