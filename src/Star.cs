/*
 * Shows a star rating as image slots, using the same logic as PropertyValue.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Star : MonoBehaviour {
	public List<Image> values;
	public Sprite valueSp;
	public Sprite bgSp;
	
	/// <summary>
	/// Clamps to 0..Count. Slot i shows valueSp when i &lt; value, so zero or less shows only
	/// background.
	/// </summary>
	public void setValue(int value){
		if (value < 0) {
			value = 0;
		}
		if (value > values.Count) {
			value = values.Count;
		}
		for (int i = 0 ; i < values.Count ; i ++) {
			if (i < value) {
				values[i].overrideSprite = valueSp;
			}else{
				values[i].overrideSprite = bgSp;
			}
		}
	}
	
}
