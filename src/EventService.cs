/*
 * Hands out one shared event object per event type through a single static instance, so publishers
 * and subscribers asking for the same type reach the same object; ClearAll empties and forgets
 * them all.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EventService
{

	readonly Dictionary<Type, EventBase> _eventBases = new Dictionary<Type, EventBase>();
	private static readonly EventService _instance = new EventService();

	public static EventService Instance
	{
		get
		{
			return _instance;
		}
	}

	private EventService()
	{
	}

	public T GetEvent<T>() where T : EventBase
	{
		Type type = typeof(T);

		if (_eventBases.ContainsKey(type) == false)
		{
			// Created on first request; T needs a public parameterless constructor, which the
			// nested Messages classes get implicitly.
			T eventBase = Activator.CreateInstance<T>();
			_eventBases.Add(type, eventBase);
		}

		return (_eventBases[type] as T);
	}

	public void ClearAll()
	{
		foreach (EventBase eventBase in _eventBases.Values)
		{
			eventBase.Clear();
		}
		_eventBases.Clear();
	}


}
