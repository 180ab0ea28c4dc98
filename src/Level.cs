using UnityEngine;
using UnityEngine.UI;

public class Level : MonoBehaviour {
    public Image btn;
    public Image lockImg;
    public GameObject starObj;

    public Sprite lockSp;
    

    /// <summary>
    /// A locked button hides its stars and shows the lock; an unlocked one undoes that and sets
    /// the star value.
    /// </summary>
    public void setValue(int star,bool unlocked) {
        if (!unlocked) {
            btn.overrideSprite = lockSp;
            lockImg.gameObject.SetActive(true);
            starObj.SetActive(false);
        } else {
            btn.overrideSprite = null;
            lockImg.gameObject.SetActive(false);
            starObj.SetActive(true);
            starObj.GetComponent<PropertyValue>().setValue(star);
        }
    }

}
