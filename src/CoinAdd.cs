using UnityEngine;
using UnityEngine.UI;

public class CoinAdd : MonoBehaviour {
	public Text txt;

    // Use this for initialization
    void Start () {
        Destroy(this.gameObject,2);
    }
    
    // Update is called once per frame
    void Update () {
    }
    
    /// <summary>
    /// Text reads like "＋2 coins"; the object still self-destructs after two seconds.
    /// </summary>
    public void setCoin(int coin){
    	txt.text="＋"+coin + " coins";
    }
}
