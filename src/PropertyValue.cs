/*
 * Draws a value as a bar of image slots.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PropertyValue : MonoBehaviour {
	public List<Image> values;
	public Sprite valueSp;
	public Sprite bgSp;
	
	public void setValue(int value){
		// Clamps to 0..Count, so 7 with five images fills all five. Lower slots get valueSp and
		// the rest get bgSp.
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
