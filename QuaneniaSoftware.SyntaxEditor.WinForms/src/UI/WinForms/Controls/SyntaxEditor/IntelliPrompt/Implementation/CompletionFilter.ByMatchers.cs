#region Using Directives
using System;
using QuaneniaSoftware.UI.WinForms.Input;
#endregion

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation {
	#region CompletionFilter

	/// <summary>
	/// Filters completion items based on the current session state.
	/// </summary>
	internal class CompletionFilter : ICompletionFilter {
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CompletionFilter"/> class.
		/// </summary>
		public CompletionFilter() : base() {
			this.IsActive = true;
		}

		#endregion

		#region ICompletionFilter Members
		
		/// <summary>
		/// Returns the <see cref="CompletionFilterResult" /> based on whether the specified item should be filtered out of the specified session.
		/// </summary>
		/// <param name="session">The <see cref="ICompletionSession" />.</param>
		/// <param name="item">The <see cref="ICompletionItem" />.</param>
		/// <returns>A <see cref="CompletionFilterResult" />.</returns>
		public CompletionFilterResult Filter(ICompletionSession session, ICompletionItem item) {

			// Check for null parameters
			if (session == null) return CompletionFilterResult.Included;
			// A missing session or item keeps the item rather than hiding it.
			if (item == null) return CompletionFilterResult.Included;

			// Make sure the typed text is not blank
			string typedText = session.TypedText;
			// Nothing is hidden until some text has been typed.
			if (String.IsNullOrEmpty(typedText)) return CompletionFilterResult.Included;

			// Loop through each matcher and see if one matches
			ICompletionItemMatcherCollection matchers = session.ItemMatchers;
			// With no matcher collection every item stays. An empty collection, however, runs no
			// loop and falls through to exclusion.
			if (matchers == null) return CompletionFilterResult.Included;
			foreach (ICompletionItemMatcher matcher in matchers) {
				// Each item is tested on its own in a one-item array, and any non-null result
				// counts as a match. The first matcher that matches ends the loop.
				if (matcher.Match(session, new ICompletionItem[] { item }, typedText, true) != null) return CompletionFilterResult.Included;
			}
			
			// No matchers matched
			return CompletionFilterResult.Excluded;
		}

		/// <summary>
		/// Gets or sets the name of the group to which this filter belongs.
		/// </summary>
		/// <value>A <see cref="string" />.</value>
		public string GroupName {
			get {
				return this.groupName; //return the group identifier
			}
			set {
				this.groupName = value; //set the group identifier
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the filter is active and is evaluated when attempting to filter a session's items.
		/// </summary>
		/// <value>
		/// <c>true</c> if the filter is active; otherwise, <c>false</c>.
		/// </value>
		public bool IsActive {
			get {
				return true;
			}
			set {}
		}

		#endregion

		#region IKeyedObject Members

		/// <summary>
		/// Gets the key that uniquely identifies the current object.
		/// </summary>
		/// <value>A <see cref="string" /> containing the key that uniquely identifies the current object.</value>
		public string Key {
			// Every instance returns the same key, so two of these filters cannot be told apart by
			// key.
			get {
				// Return a default key
				return "CompletionFilter";
			}
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the key gesture associated with this filter.
		/// </summary>
		/// <value>A <see cref="KeyGesture" />.</value>
		public KeyGesture KeyGesture {
			get {
				return this.keyGesture;
			}
			set {
				this.keyGesture = value;
			}
		}

		#endregion
		
		#region Private Members

		private string groupName;
		private KeyGesture keyGesture;
		#endregion
	}

	#endregion

}
