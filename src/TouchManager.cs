using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Turns the touches of each frame into callbacks on its listeners: each callback goes to the
/// listeners that define it, in the order added, until one returns true.
/// </summary>
public class TouchManager : MonoBehaviour
{
	// How far, in pixels, a finger moves from where it went down before it drags.
	const float DragDistance = 10f;

	static List<MonoBehaviour> listeners = new List<MonoBehaviour>();

	Dictionary<int, Vector2> downPositions = new Dictionary<int, Vector2>();
	Dictionary<int, float> downTimes = new Dictionary<int, float>();
	HashSet<int> dragging = new HashSet<int>();

	// A listener is added once, however often it is added.
	public static void AddListener(TouchTypes type, MonoBehaviour listener)
	{
		if (!listeners.Contains(listener))
			listeners.Add(listener);
	}

	public static void RemoveListener(MonoBehaviour listener)
	{
		listeners.Remove(listener);
	}

	void Update()
	{
		foreach (Touch touch in Input.touches)
		{
			int finger = touch.fingerId;
			switch (touch.phase)
			{
			case TouchPhase.Began:
				downPositions[finger] = touch.position;
				downTimes[finger] = Time.realtimeSinceStartup;
				send("OnFingerDown", finger, touch.position);
				break;
			case TouchPhase.Moved:
				send("OnFingerMove", finger, touch.position);
				if (!dragging.Contains(finger) && (touch.position - downPositions[finger]).magnitude > DragDistance)
				{
					dragging.Add(finger);
					send("OnDragStart", downPositions[finger]);
				}
				if (dragging.Contains(finger))
					send("OnDragMove", touch.position, touch.deltaPosition);
				break;
			case TouchPhase.Ended:
				send("OnFingerUp", finger, touch.position, Time.realtimeSinceStartup - downTimes[finger]);
				if (dragging.Remove(finger))
					send("OnDragEnd", touch.position);
				else
					send("OnTap", touch.position);
				break;
			}
		}
	}

	// Destroyed listeners are skipped; a callback may add or remove listeners.
	static void send(string callback, params object[] args)
	{
		foreach (MonoBehaviour listener in listeners.ToArray())
		{
			if (!listener)
				continue;
			MethodInfo method = listener.GetType().GetMethod(callback);
			if (method != null && (bool)method.Invoke(listener, args))
				return;
		}
	}
}
