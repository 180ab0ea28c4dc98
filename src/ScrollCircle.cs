/*
 * A scroll rect whose content stays within a circle of half its width.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollCircle : ScrollRect {
	protected float mRadius ;

	protected override void Start(){ 
		base.Start () ;
		mRadius = (transform as RectTransform).sizeDelta.x * 0.5f ;
	}

	public override void OnDrag(PointerEventData eventData){
		base.OnDrag (eventData);
		
		Vector2 pos = content.anchoredPosition ;

		// Pulls an offset back onto the circle, so (300,400) with radius 100 becomes (60,80).
		if(pos.magnitude > mRadius){ 
			pos= pos.normalized*mRadius ;
			SetContentAnchoredPosition(pos);
		}
	}

}
