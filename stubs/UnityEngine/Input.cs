// Stand-in for Unity's Input and the EventSystem pointer interfaces: the state comes from the
// start's commands through StandIn.InputFeed, as on a desktop player (mouse, keys; no touches).
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	/// <summary>
	/// Only three of Unity's key codes exist here.
	/// </summary>
	public enum KeyCode { None = 0, Escape = 27, Mouse0 = 323 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public sealed class Input
	{
		internal static Vector3 mouse;
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		internal static void Reset() { mouse = Vector3.zero; held.Clear(); down.Clear(); up.Clear(); }
		internal static void EndFrame() { down.Clear(); up.Clear(); }

		public static Vector3 mousePosition => mouse;
		public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyUp(KeyCode key) => up.Contains(key);
		public static int touchCount => 0;
		public static Touch[] touches => new Touch[0];
	}
}

namespace UnityEngine.StandIn
{
	/// <summary>Feeds Input for the next frame (pressed/released this frame, pointer position).</summary>
	public static class InputFeed
	{
		public static void MoveTo(Vector2 position) => Input.mouse = position;
		public static void Press(KeyCode key) { if (Input.held.Add(key)) Input.down.Add(key); }
		public static void Release(KeyCode key) { if (Input.held.Remove(key)) Input.up.Add(key); }
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	/// <summary>
	/// Nothing sets current here; in Unity an enabled EventSystem makes itself current.
	/// </summary>
	public class EventSystem : MonoBehaviour { public static EventSystem current { get; set; } }
	/// <summary>
	/// The event system passed in is dropped; Unity keeps it in the event data.
	/// </summary>
	public class BaseEventData { public BaseEventData(EventSystem eventSystem) { } }
	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public Vector2 position { get; set; }
	}
}
