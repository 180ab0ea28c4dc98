// Stand-in for the game engine's UI, event and input types (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.EventSystems) and the empty UnityEngine.Assertions namespace. A click is the host
// invoking a Button's onClick or calling OnPointerClick; a drag is the host calling OnDrag.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public abstract class UnityEventBase { }

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { listeners.Add(call); }

		public void RemoveAllListeners() { listeners.Clear(); }

		public void Invoke()
		{
			foreach (UnityAction call in listeners.ToArray()) call();
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public Vector2 position;
		public Vector2 delta;
	}

	public interface IPointerClickHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}
}

namespace UnityEngine.Assertions
{
	public static class Assert { }
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		public Material material;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		Sprite overrideSpriteField;
		float fill = 1;

		public Sprite overrideSprite
		{
			get { return overrideSpriteField != null ? overrideSpriteField : sprite; }
			set { overrideSpriteField = value; }
		}

		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
	}

	public class Text : Graphic
	{
		public string text;
	}

	public class Button : Behaviour
	{
		public class ButtonClickedEvent : Events.UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		public bool interactable = true;
	}

	public class ScrollRect : MonoBehaviour
	{
		public RectTransform content;

		protected virtual void Start() { }

		public virtual void OnDrag(PointerEventData eventData)
		{
			// Shifts the content by the raw drag delta with no bounds, elasticity or inertia,
			// unlike Unity, which limits the content by its movement type.
			SetContentAnchoredPosition(content.anchoredPosition + eventData.delta);
		}

		protected virtual void SetContentAnchoredPosition(Vector2 position)
		{
			content.anchoredPosition = position;
		}
	}
}
