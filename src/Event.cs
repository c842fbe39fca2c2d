/*
 * Event<T> and Event hold lists of callbacks. Add and Remove only queue changes, and Invoke
 * applies them (adds first, then removes) before calling each callback in order. Handlers can
 * therefore subscribe or unsubscribe during an Invoke without changing the list being iterated;
 * their changes take effect on the next Invoke. The generic version logs when an added callback is
 * already registered and when a removed one is unknown; the plain version does neither.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;

public class Event<T>
{
    private List<GenericAction> _delegates;
    private List<GenericAction> _delegatesAdd;
    private List<GenericAction> _delegatesRemove;
    private string _description = string.Empty;
	
	public Event(string description) : this(description, _DefaultSize)
	{
	}

    public Event(string description, int capacity)
    {
        _description = description;
		_delegates = new List<GenericAction>(capacity);
		_delegatesAdd = new List<GenericAction>(_DefaultSize);
        _delegatesRemove = new List<GenericAction>(_DefaultSize);
    }
	
	public void Add(GenericAction item)
	{
        // This checks only the applied list, so adding the same item twice before an Invoke logs
        // nothing and registers it twice.
        if (_delegates.Contains(item))
            UnityEngine.Debug.LogError("EVENT: "+_description + ": event already has item!");
		_delegatesAdd.Add(item);
	}

	public void Remove(GenericAction item)
	{
        if (!_delegates.Contains(item) && !_delegatesAdd.Contains(item))
            UnityEngine.Debug.LogWarning("EVENT: "+_description + ": Removing item that is not there.. " + item.Target, item.Target as UnityEngine.Object);

		// Adds are applied before removes, so for an item not yet registered, an Add and a Remove
		// queued before the same Invoke leave it out in either order.
		_delegatesRemove.Add(item);
	}

	public void Invoke(T arg)
	{
		if (_delegatesAdd.Count > 0)
		{
			foreach (var item in _delegatesAdd)
			{
				_delegates.Add(item);
			}
			_delegatesAdd.Clear();
		}

		if (_delegatesRemove.Count > 0)
		{
			foreach (var item in _delegatesRemove)
			{
				// List.Remove drops only the first match, so a callback registered twice needs two
				// Removes.
				_delegates.Remove(item);
			}
			_delegatesRemove.Clear();
		}

		foreach (GenericAction action in _delegates)
		{
			action(arg);
		}
	}

	public delegate void GenericAction(T arg);
	private const int _DefaultSize = 16;
}
public class Event
{
    private List<GenericAction> _delegates;
    private List<GenericAction> _delegatesAdd;
    private List<GenericAction> _delegatesRemove;
    private string _description = string.Empty;
	
	public Event(string description) : this(description, _DefaultSize)
	{
	}

    public Event(string description, int capacity)
    {
        _description = description;
		_delegates = new List<GenericAction>(capacity);
		_delegatesAdd = new List<GenericAction>(_DefaultSize);
        _delegatesRemove = new List<GenericAction>(_DefaultSize);
    }
	
	public void Add(GenericAction item)
	{
		_delegatesAdd.Add(item);
	}

	public void Remove(GenericAction item)
	{
		_delegatesRemove.Add(item);
	}

    public void Invoke()
	{
		if (_delegatesAdd.Count > 0)
		{
			foreach (var item in _delegatesAdd)
			{
				_delegates.Add(item);
			}
			_delegatesAdd.Clear();
		}

		if (_delegatesRemove.Count > 0)
		{
			foreach (var item in _delegatesRemove)
			{
				_delegates.Remove(item);
			}
			_delegatesRemove.Clear();
		}

		foreach (GenericAction action in _delegates)
		{
			action();
		}
	}

	public delegate void GenericAction();
	private const int _DefaultSize = 16;
}
