// Stand-in for the Unity engine's EventSystems: event data, the handler interfaces, EventTrigger, and a way
// for the host or a test to deliver pointer events to an object's handlers as the engine's input module would.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
		public bool used { get; private set; }
		public void Use() { used = true; }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		/// <summary>Screen position; with the overlay canvas of this stand-in, screen and world x/y are the same.</summary>
		public Vector2 position;
		public Vector2 pressPosition;
		public Vector2 scrollDelta;
		public int clickCount;
		public GameObject pointerPress;
	}

	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
	public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

	/// <summary>
	/// Delivers events like the engine's ExecuteEvents: to every enabled component of the handler type T on an
	/// active object. Send goes to the first object from the target up through its parents that has such a
	/// handler; Click is a tap as the input module makes it.
	/// </summary>
	public class EventSystem : UIBehaviour
	{
		static readonly Dictionary<Type, Action<IEventSystemHandler, BaseEventData>> calls = new Dictionary<Type, Action<IEventSystemHandler, BaseEventData>>
		{
			{ typeof(IPointerEnterHandler), (h, d) => ((IPointerEnterHandler)h).OnPointerEnter((PointerEventData)d) },
			{ typeof(IPointerExitHandler), (h, d) => ((IPointerExitHandler)h).OnPointerExit((PointerEventData)d) },
			{ typeof(IPointerDownHandler), (h, d) => ((IPointerDownHandler)h).OnPointerDown((PointerEventData)d) },
			{ typeof(IPointerUpHandler), (h, d) => ((IPointerUpHandler)h).OnPointerUp((PointerEventData)d) },
			{ typeof(IPointerClickHandler), (h, d) => ((IPointerClickHandler)h).OnPointerClick((PointerEventData)d) },
			{ typeof(IBeginDragHandler), (h, d) => ((IBeginDragHandler)h).OnBeginDrag((PointerEventData)d) },
			{ typeof(IDragHandler), (h, d) => ((IDragHandler)h).OnDrag((PointerEventData)d) },
			{ typeof(IEndDragHandler), (h, d) => ((IEndDragHandler)h).OnEndDrag((PointerEventData)d) },
			{ typeof(IScrollHandler), (h, d) => ((IScrollHandler)h).OnScroll((PointerEventData)d) },
			{ typeof(ISelectHandler), (h, d) => ((ISelectHandler)h).OnSelect(d) },
			{ typeof(IDeselectHandler), (h, d) => ((IDeselectHandler)h).OnDeselect(d) },
			{ typeof(ISubmitHandler), (h, d) => ((ISubmitHandler)h).OnSubmit(d) },
		};

		static List<Component> Handlers<T>(GameObject go) where T : IEventSystemHandler
		{
			var list = new List<Component>();
			if (go != null && go.activeInHierarchy)
				foreach (Component c in go.GetComponents<Component>())
					if (c is T && (!(c is Behaviour) || ((Behaviour)c).isActiveAndEnabled)) list.Add(c);
			return list;
		}

		/// <summary>The first object from go up through its parents with an enabled handler of type T, or null.</summary>
		public static GameObject GetEventHandler<T>(GameObject go) where T : IEventSystemHandler
		{
			for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
				if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
			return null;
		}

		/// <summary>Runs T's method on each handler of go itself; false when it has none. An exception in a handler is logged.</summary>
		public static bool Execute<T>(GameObject go, BaseEventData data) where T : IEventSystemHandler
		{
			List<Component> hs = Handlers<T>(go);
			foreach (Component c in hs)
			{
				try { calls[typeof(T)]((IEventSystemHandler)c, data); }
				catch (Exception e) { Debug.LogException(e); }
			}
			return hs.Count > 0;
		}

		/// <summary>Runs T's method on the handlers of the first object from target up that has any; returns that object or null.</summary>
		public static GameObject Send<T>(GameObject target, BaseEventData data) where T : IEventSystemHandler
		{
			GameObject go = GetEventHandler<T>(target);
			if (go != null) Execute<T>(go, data);
			return go;
		}

		/// <summary>
		/// A tap on target at a screen position: PointerDown up the hierarchy; PointerUp to the object that took
		/// it (or else the click handler); PointerClick when that object is also target's click handler.
		/// Returns the pressed object or null.
		/// </summary>
		public static GameObject Click(GameObject target, Vector2 position = default(Vector2))
		{
			var data = new PointerEventData(null) { position = position, pressPosition = position, clickCount = 1 };
			GameObject press = Send<IPointerDownHandler>(target, data) ?? GetEventHandler<IPointerClickHandler>(target);
			data.pointerPress = press;
			if (press == null) return null;
			Execute<IPointerUpHandler>(press, data);
			if (GetEventHandler<IPointerClickHandler>(target) == press) Execute<IPointerClickHandler>(press, data);
			return press;
		}
	}

	/// <summary>Receives every event; the game derives from it and overrides the handlers.</summary>
	public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler,
		IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler, ISelectHandler, IDeselectHandler, ISubmitHandler
	{
		public virtual void OnPointerEnter(PointerEventData eventData) { }
		public virtual void OnPointerExit(PointerEventData eventData) { }
		public virtual void OnPointerDown(PointerEventData eventData) { }
		public virtual void OnPointerUp(PointerEventData eventData) { }
		public virtual void OnPointerClick(PointerEventData eventData) { }
		public virtual void OnBeginDrag(PointerEventData eventData) { }
		public virtual void OnDrag(PointerEventData eventData) { }
		public virtual void OnEndDrag(PointerEventData eventData) { }
		public virtual void OnScroll(PointerEventData eventData) { }
		public virtual void OnSelect(BaseEventData eventData) { }
		public virtual void OnDeselect(BaseEventData eventData) { }
		public virtual void OnSubmit(BaseEventData eventData) { }
	}
}
