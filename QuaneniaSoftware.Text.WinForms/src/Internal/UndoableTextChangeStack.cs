/*
 * Keeps a bounded stack of undoable text changes with the newest at list index 0, and tracks how
 * far the saved state lies below that top. Pushing inserts at the front and trims the oldest
 * entries past Capacity, while popping removes the front and moves the save point one step closer.
 * StackChanged follows every push, pop and clear, and any trim caused by a capacity change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using QuaneniaSoftware.Text.Undo;

namespace QuaneniaSoftware.Internal;

internal class UndoableTextChangeStack : IUndoableTextChangeStack, IEnumerable<IUndoableTextChange>, IEnumerable
{
	// Fields
	private int capacity;
	private int savePointIndex;
	private List<IUndoableTextChange> changes;
	private bool isDirty;
	internal static UndoableTextChangeStack instance;

	// Constructors
	internal UndoableTextChangeStack()
	{
		capacity = 100;
		savePointIndex = -1;
		changes = new List<IUndoableTextChange>();
	}

	// Events
	public event EventHandler CapacityChanged;

	public event EventHandler StackChanged;

	// Properties
	public int Capacity
	{
		get
		{
			return capacity;
		}
		set
		{
			if (capacity == value)
				return;
			capacity = value;
			// Lowering the capacity can drop the oldest changes, so StackChanged is raised, before
			// CapacityChanged, only when something was actually removed.
			if (TrimToCapacity())
				OnStackChanged(EventArgs.Empty);
			OnCapacityChanged(EventArgs.Empty);
		}
	}

	public int Count
	{
		get
		{
			return changes.Count;
		}
	}

	public bool IsDirty
	{
		get
		{
			return isDirty;
		}
		set
		{
			isDirty = value;
		}
	}

	public bool IsAtSavePoint
	{
		get
		{
			return savePointIndex == 0;
		}
		internal set
		{
			// True marks the current top as the saved state; false makes the save point
			// unreachable.
			savePointIndex = value ? 0 : -1;
		}
	}

	// Methods
	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	internal void Clear(bool isDirty)
	{
		changes.Clear();
		savePointIndex = -1;
		IsDirty = isDirty;
		OnStackChanged(EventArgs.Empty);
	}

	/// <summary>
	/// Gets the distance of the saved state from the top of the stack, or -1 when it cannot be reached.
	/// </summary>
	internal int SavePointIndex
	{
		get
		{
			return savePointIndex;
		}
	}

	internal bool IsSavePointReachable()
	{
		return savePointIndex >= 0;
	}

	internal IUndoableTextChange PeekTextChange()
	{
		if (changes.Count == 0)
			return null;
		return changes[0];
	}

	internal IUndoableTextChange PopTextChange()
	{
		if (changes.Count == 0)
			return null;
		// From 0 the value becomes -1 and stays there on further pops, so the saved state is then
		// unreachable.
		savePointIndex = Math.Max(-1, savePointIndex - 1);
		IUndoableTextChange change = changes[0];
		changes.RemoveAt(0);
		OnStackChanged(EventArgs.Empty);
		return change;
	}

	internal bool PushTextChange(IUndoableTextChange change)
	{
		// An unreachable save point stays -1; otherwise the saved state sits one entry deeper, so
		// 0 becomes 1 after a push.
		if (IsSavePointReachable())
			savePointIndex++;
		changes.Insert(0, change);
		bool trimmed = TrimToCapacity();
		OnStackChanged(EventArgs.Empty);
		return trimmed;
	}

	private bool TrimToCapacity()
	{
		// A negative capacity means no limit. With capacity 3 and 5 entries, the entries at
		// indexes 3 and 4 are removed, and a save point at 3 or more becomes -1.
		if (capacity < 0 || changes.Count <= capacity)
			return false;
		int removeCount = changes.Count - capacity;
		changes.RemoveRange(changes.Count - removeCount, removeCount);
		if (savePointIndex >= changes.Count)
			savePointIndex = -1;
		return true;
	}

	public void CopyTo(IUndoableTextChange[] array, int arrayIndex)
	{
		changes.CopyTo(array, arrayIndex);
	}

	public IEnumerator<IUndoableTextChange> GetEnumerator()
	{
		return changes.GetEnumerator();
	}

	public IUndoableTextChange GetTextChange(int index)
	{
		if (index < 0 || index >= changes.Count)
			throw new ArgumentOutOfRangeException(ResourceStrings.GetString(5570));
		return changes[index];
	}

	public int IndexOf(IUndoableTextChange change)
	{
		return changes.IndexOf(change);
	}

	protected virtual void OnCapacityChanged(EventArgs e)
	{
		EventHandler handler = CapacityChanged;
		if (handler != null)
			handler(this, e);
	}

	protected virtual void OnStackChanged(EventArgs e)
	{
		EventHandler handler = StackChanged;
		if (handler != null)
			handler(this, e);
	}

	internal static bool HasNoInstance()
	{
		return instance == null;
	}

	internal static UndoableTextChangeStack GetInstance()
	{
		return instance;
	}
}
