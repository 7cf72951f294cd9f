using System;

namespace QuaneniaSoftware.Internal {

	/// <summary>
	/// Keeps open sessions in index order; adding a session whose type forbids multiple sessions
	/// closes the others of that type.
	/// </summary>
	internal class IntelliPromptSessionCollection : QuaneniaSoftware.Text.Utility.SimpleObservableCollection<QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.IIntelliPromptSession>, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.IIntelliPromptSessionCollection, System.Collections.Generic.ICollection<QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.IIntelliPromptSession> {
		
		/// <summary>Closes all sessions in the collection.</summary>
		internal void CloseAll() {
			QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.IIntelliPromptSession[] array = new QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.IIntelliPromptSession[this.Count];
			// Works on a snapshot so the loop is unaffected if closing a session changes the
			// collection.
			CopyTo(array, 0);
			// Closes from the last index back to the first, so later-added sessions close before
			// earlier ones.
			Array.Reverse(array);
			foreach (QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.IIntelliPromptSession item in array)
				item.Close(true);
		}
		
		/// <summary>Closes all sessions in the collection of a specific type.</summary>
		internal void CloseAllOfType(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.IIntelliPromptSessionType objType, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.IIntelliPromptSession exceptItem) {
			QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.IIntelliPromptSession[] array = new QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.IIntelliPromptSession[this.Count];
			CopyTo(array, 0);
			Array.Reverse(array);

			foreach (QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.IIntelliPromptSession item in array) {
				// Session types match by reference, so a distinct type instance with the same key
				// is left open; exceptItem is never closed here.
				if ((item.SessionType == objType) && (item != exceptItem))
					item.Close(true);
			}
		}
		
		/// <summary>Repositions all the sessions in the collection.</summary>
		internal void RepositionAll() {
			QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.IIntelliPromptSession[] array = new QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.IIntelliPromptSession[this.Count];
			// Not reversed: sessions are repositioned in index order, earliest first.
			CopyTo(array, 0);

			for (int i = 0; i < array.Length; i++)
				array[i].Reposition();
		}
		
		#region IIntelliPromptSessionCollection Members

		/// <summary>Returns whether an <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.IIntelliPromptSession" /> object of the specified type is contained in the collection.</summary>
		public bool Contains(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.IIntelliPromptSessionType sessionType) => this.IndexOf(sessionType) != -1;
		
		/// <summary>Returns the zero-relative index of the first item of the specified type in the collection.</summary>
		public int IndexOf(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.IIntelliPromptSessionType sessionType) {
			// Linear scan by type reference; the first match wins, and -1 means none.
			for (int i = 0; i < this.Count; i++)
				if (this[i].SessionType == sessionType)
					return i;

			return -1;
		}
		
		/// <summary>Returns the first <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.IIntelliPromptSession" /> of the specified type contained in the collection, or a null reference if the type is not contained in the collection.</summary>
		public QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.IIntelliPromptSession this[QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.IIntelliPromptSessionType sessionType] {
			get {
				int index = this.IndexOf(sessionType);
				// Null, not an exception, when no session of the type is open.
				return index != -1 ? this[index] : null;
			}
		}
		
		#endregion
		#region ICollection<IIntelliPromptSession> Members

		bool System.Collections.Generic.ICollection<QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.IIntelliPromptSession>.IsReadOnly => this.IsReadOnly;

		#endregion
		#region SimpleObservableCollection<TItem> Members

		/// <summary>Called after an item has been added to the collection.</summary>
		/// <param name="index">The zero-relative index of the item added to the collection.</param>
		/// <param name="item">The item that was added to the collection.</param>
		protected override void OnItemAdded(int index, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.IIntelliPromptSession item) {
			// Sessions without a type are never limited to one.
			if ((item != null) && (item.SessionType != null)) {
				if (!item.SessionType.AreMultipleSessionsAllowed)
					this.CloseAllOfType(item.SessionType, item);
			}

			// The older sessions of the type are closed before the base is told of the addition.
			base.OnItemAdded(index, item);
		}
		
		#endregion

	}

}
