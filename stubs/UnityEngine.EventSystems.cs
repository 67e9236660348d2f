// Stand-in for the event system part of the Unity engine (UnityEngine.EventSystems): pointer data and handler interfaces for a host to call.
namespace UnityEngine.EventSystems
{
	public class EventSystem : Behaviour
	{
	}

	public struct RaycastResult
	{
		public Vector2 screenPosition;
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem)
		{
		}
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}

		public int pointerId
		{
			get;
			set;
		}

		public RaycastResult pointerCurrentRaycast
		{
			get;
			set;
		}
	}

	public interface IEventSystemHandler
	{
	}

	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler : IEventSystemHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}

	public interface IDragHandler : IEventSystemHandler
	{
		void OnDrag(PointerEventData eventData);
	}
}
