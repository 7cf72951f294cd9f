namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation {

	using System;
	using System.Collections;
	using System.Collections.Generic;
	using QuaneniaSoftware.Text;

	#region CompletionItemMatcherBase

	/// <summary>
	/// An abstract base class for an <see cref="ICompletionItemMatcher"/> implementation.
	/// </summary>
	public abstract class CompletionItemMatcherBase : ICompletionItemMatcher {

		/// <summary>
		/// Gets the key.
		/// </summary>
		/// <value>The key.</value>
		public abstract string Key { get; }

		/// <summary>
		/// Matches the specified text against the items of an <see cref="ICompletionSession"/>.
		/// </summary>
		/// <param name="session">The <see cref="ICompletionSession"/>.</param>
		/// <param name="items">An <see cref="IEnumerable" /> of the <see cref="ICompletionItem"/> objects to match.</param>
		/// <param name="text">The text from the session's owner view that is being matched.</param>
		/// <param name="uniqueFullMatchOnly">Whether only matches that are unique and full (not partial) should be returned.</param>
		/// <returns>A <see cref="CompletionSelection"/>, if a match was found; otherwise, <see langword="null"/>.</returns>
		public abstract CompletionSelection Match(ICompletionSession session, IEnumerable items, string text, bool uniqueFullMatchOnly);

		/// <summary>
		/// Gets a collection of text ranges within a completion item text suitable for display highlighting.
		/// </summary>
		/// <param name="session">The session that is using the matcher.</param>
		/// <param name="item">The <see cref="ICompletionItem"/> to provide highlighting information for.</param>
		/// <param name="text">The text from the session's owner view that is being highlighted.</param>
		/// <returns>An <see cref="IEnumerable&lt;TextRange&gt;"/>, if highlighting information is supported by the matcher; otherwise, <see langword="null"/>.</returns>
		public virtual IEnumerable<TextRange>? GetHighlightedTextRanges(ICompletionSession session, ICompletionItem item, string text) => null;
		
	}

	#endregion

	#region CompletionItemSortComparer

	/// <summary>
	/// Represents a comparer used to sort <see cref="ICompletionItem"/> objects.
	/// </summary>
	public class CompletionItemSortComparer : IComparer<ICompletionItem> {

		private ICompletionSession processing;

		/// <summary>
		/// Initializes a new instance of the <see cref="CompletionItemSortComparer"/> class.
		/// </summary>
		/// <param name="session">The <see cref="ICompletionSession"/>.</param>
		/// <exception cref="ArgumentNullException"><paramref name="session"/> is <see langword="null"/>.</exception>
		public CompletionItemSortComparer(ICompletionSession session) {
			// The session is required because every comparison reads its MatchOptions.
			if (session == null) throw new ArgumentNullException(nameof(session));

			this.Session = session;
		}
		
		/// <summary>
		/// Compares two <see cref="ICompletionItem"/> objects and returns a value indicating whether one is less than, equal to, or greater than the other.
		/// </summary>
		/// <param name="x">The first object to compare.</param>
		/// <param name="y">The second object to compare.</param>
		/// <returns>A signed integer indicating the relative values of <paramref name="x"/> and <paramref name="y"/>.</returns>
		public virtual int Compare(ICompletionItem? x, ICompletionItem? y) {
			// The TargetsDisplayText flag chooses the sort text: Text when it is set,
			// AutoCompletePreText otherwise. Either one falls back to the other when it is null.
			// The flag is read on every call, so the comparer follows later changes to the
			// session's MatchOptions.
			bool targetingDisplayText = (this.Session.MatchOptions & CompletionMatchOptions.TargetsDisplayText) == CompletionMatchOptions.TargetsDisplayText;

			string? xText = (x == null ? null : !targetingDisplayText ? x.AutoCompletePreText ?? x.Text : x.Text ?? x.AutoCompletePreText);
			string? yText = (y == null ? null : !targetingDisplayText ? y.AutoCompletePreText ?? y.Text : y.Text ?? y.AutoCompletePreText);

			// A null item, or one with both texts null, compares as a null string, which sorts
			// before any non-null text. The comparison uses the current culture, so the order can
			// differ between cultures.
			return String.Compare(xText, yText, StringComparison.CurrentCulture);
		}

		/// <summary>
		/// Gets the session.
		/// </summary>
		/// <value>The session.</value>
		public ICompletionSession Session { get => processing; private set => processing = value; }

	}

	#endregion

	#region CompletionProviderBase

	/// <summary>
	/// An abstract base class for an <see cref="ICompletionProvider"/> implementation.
	/// </summary>
	public abstract class CompletionProviderBase : ICompletionProvider {
		string key;
		IEnumerable<Text.Utility.Ordering> orderings;

		/// <summary>
		/// Initializes a new instance of the <see cref="CompletionProviderBase"/> class.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <exception cref="ArgumentNullException"><paramref name="key"/> is <see langword="null"/>.</exception>
		protected CompletionProviderBase(string key) : this(key, null) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="CompletionProviderBase"/> class.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="orderings">An array of <see cref="Text.Utility.Ordering"/> objects that specify item ordering.</param>
		/// <exception cref="ArgumentNullException"><paramref name="key"/> is <see langword="null"/>.</exception>
		protected CompletionProviderBase(string key, params Text.Utility.Ordering[] orderings)
			: base() {
			// Empty keys are rejected as well, also with ArgumentNullException.
			if (String.IsNullOrEmpty(key)) throw new ArgumentNullException(nameof(key));
			
			this.Key = key;
			// With the one-argument constructor the null binds to the params array itself, so
			// Orderings is null rather than an empty sequence. The array is stored as given, not
			// copied.
			this.Orderings = orderings;
		}

		/// <summary>
		/// Gets the key.
		/// </summary>
		/// <value>The key.</value>
		public string Key { get => key; private set => key = value; }

		/// <summary>
		/// Gets a <see cref="IEnumerable&lt;Ordering&gt;"/> containing item ordering information.
		/// </summary>
		/// <value>The collection of <see cref="Text.Utility.Ordering"/> objects that specify the item ordering.</value>
		public IEnumerable<Text.Utility.Ordering>? Orderings {
			get => orderings;
			private set => orderings = value;
		}

		/// <summary>
		/// Requests an <see cref="ICompletionSession"/> for the specified view.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> that is the owner of the requested session.</param>
		/// <param name="canCommitWithoutPopup">Whether the functionality for committing the first available item without showing the session's popup window is supported.</param>
		/// <returns><see langword="true"/> if the provider decided to request and populate a session; otherwise, <see langword="false"/>.</returns>
		public abstract bool RequestSession(IEditorView view, bool canCommitWithoutPopup);
	}

	#endregion

}
