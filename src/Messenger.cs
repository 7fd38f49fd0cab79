using System;
using System.Collections.Generic;

/// <summary>
/// Posts a message to every listener added for it with the same signature; posting to none or
/// removing one never added is no error.
/// </summary>
public static class Messenger
{
	static MessageListeners<Action> listeners = new MessageListeners<Action>();

	public static void addListener(MessageType type, Action listener) { listeners.add(type, listener); }
	public static void removeListener(MessageType type, Action listener) { listeners.remove(type, listener); }

	public static void postMessage(MessageType type)
	{
		foreach (Action listener in listeners.of(type))
			listener();
	}
}

public static class Messenger<T>
{
	static MessageListeners<Action<T>> listeners = new MessageListeners<Action<T>>();

	public static void addListener(MessageType type, Action<T> listener) { listeners.add(type, listener); }
	public static void removeListener(MessageType type, Action<T> listener) { listeners.remove(type, listener); }

	public static void postMessage(MessageType type, T arg)
	{
		foreach (Action<T> listener in listeners.of(type))
			listener(arg);
	}
}

public static class Messenger<T, U>
{
	static MessageListeners<Action<T, U>> listeners = new MessageListeners<Action<T, U>>();

	public static void addListener(MessageType type, Action<T, U> listener) { listeners.add(type, listener); }
	public static void removeListener(MessageType type, Action<T, U> listener) { listeners.remove(type, listener); }

	public static void postMessage(MessageType type, T arg1, U arg2)
	{
		foreach (Action<T, U> listener in listeners.of(type))
			listener(arg1, arg2);
	}
}

/// <summary>
/// The listeners of each message for one signature.
/// </summary>
class MessageListeners<D> where D : Delegate
{
	Dictionary<MessageType, List<D>> table = new Dictionary<MessageType, List<D>>();

	public void add(MessageType type, D listener)
	{
		if (!table.ContainsKey(type))
			table[type] = new List<D>();
		table[type].Add(listener);
	}

	public void remove(MessageType type, D listener)
	{
		if (table.ContainsKey(type))
			table[type].Remove(listener);
	}

	// A copy, so a listener may add or remove listeners; those of destroyed objects are dropped.
	public List<D> of(MessageType type)
	{
		if (!table.ContainsKey(type))
			return new List<D>();
		table[type].RemoveAll(listener => listener.Target is UnityEngine.Object && !(UnityEngine.Object)listener.Target);
		return new List<D>(table[type]);
	}
}
