using System;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt {
	/// <summary>
	/// Represents completion list item information.
	/// </summary>
	public class CompletionSelection {
		
		private ICompletionItem item;
		private CompletionSelectionState state;

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="CompletionSelection"/> class.
		/// </summary>
		/// <param name="item">The <see cref="ICompletionItem"/> to select.</param>
		/// <param name="state">The <see cref="CompletionSelectionState"/> for the selected item.</param>
		/// <exception cref="ArgumentNullException"><i>item</i> is <see langword="null"/>.</exception>
		public CompletionSelection(ICompletionItem item, CompletionSelectionState state) {
			// Item is set only here through a private setter, so a selection always holds a
			// non-null item.
			if (item == null)
				throw new ArgumentNullException("item");

			this.Item = item;
			this.State = state;
		}

		#endregion

		#region Equals

		/// <summary>
		/// Determines whether the specified <see cref="Object"/> is equal to the current <see cref="Object"/>.
		/// </summary>
		/// <param name="obj">The <see cref="Object"/> to compare with the current <see cref="Object"/>.</param>
		/// <returns>
		/// <see langword="true"/> if the specified <see cref="Object"/> is a <see cref="CompletionSelection"/> and is equal to
		/// the current <see cref="Object"/>; otherwise, <see langword="false"/>.
		/// </returns>
		public override bool Equals(object obj) {
			CompletionSelection other = obj as CompletionSelection;
			// Item is compared by reference (== on an interface type), and State must match too.
			if (other != null)
				return ((this.Item == other.Item) && (this.State == other.State));

			return false;
		}

		#endregion

		#region GetHashCode

		/// <summary>
		/// Serves as a hash function for a particular type, suitable for use in hashing algorithms and data
		/// structures like a hash table.
		/// </summary>
		/// <returns>A hash code for the current <see cref="Object"/>.</returns>
		public override int GetHashCode() {
			// Hashes on Item alone: selections differing only in State share a hash but stay
			// unequal, which keeps it consistent with Equals.
			if (Item != null)
				return Item.GetHashCode();

			return base.GetHashCode();
		}

		#endregion

		#region Item

		/// <summary>
		/// Gets the item for the selection.
		/// </summary>
		/// <value>The item for the selection.</value>
		/// <value>An <see cref="ICompletionItem"/> for the selection.</value>
		public ICompletionItem Item {
			get { return item; }
			// Private setters keep the selection unchanged after construction, so its hash stays
			// stable in hashed collections.
			private set { item = value; }
		}

		#endregion

	    #region State
		
		/// <summary>
		/// Gets the <see cref="CompletionSelectionState"/> for the selected item.
		/// </summary>
		/// <value>A <see cref="CompletionSelectionState"/> for the selected item.</value>
		public CompletionSelectionState State {
			get { return state; }
			private set { state = value; }
		}

		#endregion
	}
}
