// Stand-in for UnityEngine.EventSystems: the pointer handler interfaces, and a click or a drag sent to an object as the event system would.
using System;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	public class PointerEventData
	{
		public Vector2 position;
		public Camera pressEventCamera;
	}

	public abstract class UIBehaviour : MonoBehaviour { }

	public static class PointerClick
	{
		// down, up and click, each handed to the nearest object up from go that handles it
		public static void Send(GameObject go)
		{
			if (go == null || !go.activeInHierarchy) return;
			PointerEventData data = new PointerEventData();
			Execute<IPointerDownHandler>(go, h => h.OnPointerDown(data));
			Execute<IPointerUpHandler>(go, h => h.OnPointerUp(data));
			Execute<IPointerClickHandler>(go, h => h.OnPointerClick(data));
		}

		internal static void Execute<T>(GameObject go, Action<T> call) where T : class
		{
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				bool handled = false;
				foreach (MonoBehaviour b in t.GetComponents<MonoBehaviour>())
				{
					T handler = b as T;
					if (handler == null || !b.isActiveAndEnabled) continue;
					handled = true;
					try { call(handler); }
					catch (Exception e) { Debug.LogException(e); }
				}
				if (handled) return;
			}
		}
	}

	public static class PointerDrag
	{
		// begin drag at from, drag to to, end drag, each handed on as a click's are
		public static void Send(GameObject go, Vector2 from, Vector2 to)
		{
			if (go == null || !go.activeInHierarchy) return;
			PointerEventData data = new PointerEventData { position = from };
			PointerClick.Execute<IBeginDragHandler>(go, h => h.OnBeginDrag(data));
			data.position = to;
			PointerClick.Execute<IDragHandler>(go, h => h.OnDrag(data));
			PointerClick.Execute<IEndDragHandler>(go, h => h.OnEndDrag(data));
		}
	}
}
