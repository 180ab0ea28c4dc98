/*
 * Implements simple publish/subscribe events. Each event object keeps its own handler list,
 * created on first subscription, and Publish calls the handlers in the order they subscribed.
 * EventBaseArg adds a second list for handlers that take a payload.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class EventBase
{

	private List<Action> _actions;

	protected EventBase()
	{
	}

	public void Publish()
	{
		if (_actions == null)
		{
			return;
		}

		// Handlers must not subscribe or unsubscribe this event while it publishes, since changing
		// a List during foreach throws.
		foreach (Action action in _actions)
		{
			action();
		}
	}

	/// <summary>
	/// Subscribes the action to the event.
	/// </summary>
	public void Subscribe(Action action)
	{

		if (_actions == null)
		{
			_actions = new List<Action>();
		}

		// Duplicates are skipped by delegate equality, so the same method on the same target is
		// added only once.
		if (_actions.Contains(action) == false)
		{
			_actions.Add(action);
		}
	}

	public void Unsubscribe(Action action)
	{
		if (_actions == null)
		{
			return;
		}

		if (_actions.Contains(action))
		{
			_actions.Remove(action);
		}
	}

	public void Clear()
	{
		if (_actions == null)
		{
			return;
		}

		_actions.Clear();
	}
}

public abstract class EventBaseArg<T> : EventBase
{

	/// <summary>
	/// This list is separate from the base list: Publish(payload) runs only these handlers, and the
	/// inherited Publish() runs only the parameterless ones.
	/// </summary>
	private List<Action<T>> _actions;

	protected EventBaseArg()
	{
	}

	/// <summary>
	/// Publish the specified payload.
	/// </summary>
	/// <param name="payload">Payload.</param>
	public void Publish(T payload)
	{
		if (_actions == null)
		{
			return;
		}

		foreach (var action in _actions)
		{
			action(payload);
		}
	}

	/// <summary>
	/// Subscribes the action to the event.
	/// </summary>
	public void Subscribe(Action<T> action)
	{

		if (_actions == null)
		{
			_actions = new List<Action<T>>();
		}

		if (_actions.Contains(action) == false)
		{
			_actions.Add(action);
		}
	}

	public void Unsubscribe(Action<T> action)
	{
		if (_actions == null)
		{
			return;
		}

		if (_actions.Contains(action))
		{
			_actions.Remove(action);
		}
	}

	/// <summary>
	/// Hides the base Clear rather than overriding it, so it runs only through an
	/// EventBaseArg-typed reference; it then empties both lists.
	/// </summary>
	public new void Clear()
	{
		if (_actions == null)
		{
			return;
		}

		_actions.Clear();
		base.Clear();
	}
}
