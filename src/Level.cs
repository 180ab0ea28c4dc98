using UnityEngine;
using UnityEngine.UI;

public class Level : MonoBehaviour {
    public Image btn;
    public Image lockImg;
    public GameObject starObj;

    public Sprite lockSp;
    

    /// <summary>
    /// A locked button hides its stars and shows the lock. The unlocked branch only sets the star
    /// value and leaves the sprite and lock image as they are.
    /// </summary>
    public void setValue(int star,bool unlocked) {
        if (!unlocked) {
            btn.overrideSprite = lockSp;
            lockImg.gameObject.SetActive(true);
            starObj.SetActive(false);
        } else {
            starObj.GetComponent<PropertyValue>().setValue(star);
        }
    }

}
