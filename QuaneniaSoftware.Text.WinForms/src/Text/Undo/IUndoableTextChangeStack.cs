using System;
using System.Collections.Generic;

namespace QuaneniaSoftware.Text.Undo
{
	/// <summary>
	/// Provides a stack of undoable text changes, the newest at index <c>0</c>.
	/// </summary>
	public interface IUndoableTextChangeStack : IEnumerable<IUndoableTextChange>
	{
		/// <summary>
		/// Gets or sets the greatest number of changes kept, or a negative number for no limit.
		/// </summary>
		int Capacity { get; set; }

		/// <summary>
		/// Gets the number of changes.
		/// </summary>
		int Count { get; }

		/// <summary>
		/// Gets whether the top of the stack is the saved state.
		/// </summary>
		bool IsAtSavePoint { get; }

		/// <summary>
		/// Occurs after <see cref="Capacity"/> changed.
		/// </summary>
		event EventHandler CapacityChanged;

		/// <summary>
		/// Occurs after a change was pushed, popped or dropped.
		/// </summary>
		event EventHandler StackChanged;

		/// <summary>
		/// Copies the changes to the array, the newest first.
		/// </summary>
		void CopyTo(IUndoableTextChange[] array, int arrayIndex);

		/// <summary>
		/// Returns the change at the index, the newest at <c>0</c>.
		/// </summary>
		IUndoableTextChange GetTextChange(int index);

		/// <summary>
		/// Returns the index of the change, or <c>-1</c>.
		/// </summary>
		int IndexOf(IUndoableTextChange change);
	}
}
