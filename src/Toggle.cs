/*
 * Clickable image switch: a click flips the state, swaps the sprite and raises onValueChanged.
 * Setting isOn in code swaps the sprite without raising the event.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class Toggle : MonoBehaviour, IPointerClickHandler{
	public Sprite on;
	public Sprite off;
	private Image image;
	public bool _isOn = true;
	//value改变的事件
	public delegate void OnValueChanged(bool on);
	public event OnValueChanged onValueChanged;
	
	// Use this for initialization
	void Awake () {
		image = GetComponent<Image>();
		setImageResource ();
	}
	
	public void OnPointerClick(PointerEventData eventData)
	{
		_isOn = !_isOn;
		setImageResource ();
		if (onValueChanged != null) {
			onValueChanged(_isOn);
		}
	}
	
	public bool isOn{
		get{ return _isOn;}
		set{ _isOn = value;setImageResource();}
	}
	private void setImageResource(){
		// Null before Awake, and Awake then applies the stored state.
		if(image){
			image.overrideSprite = _isOn ? on : off;
		}
	}

}
