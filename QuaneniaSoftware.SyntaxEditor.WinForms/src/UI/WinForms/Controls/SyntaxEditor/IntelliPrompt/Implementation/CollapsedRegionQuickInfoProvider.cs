/*
 * Shows a quick info popup with the text of a collapsed region when the pointer rests over the
 * spacer that stands in for that region. A hit test yields a context that holds the spacer's tag.
 * RequestSession turns that context into a session, and GetContent renders the region's text as
 * HTML or plain text depending on IsSyntaxHighlightingEnabled. Offset-based lookups return no
 * context, so only hit tests open sessions.
 */
using System;
using System.Collections.Generic;
using QuaneniaSoftware.Text.Tagging;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation
{
	/// <summary>
	/// Represents a quick info provider that can display information about collapsed regions.
	/// </summary>
	public class CollapsedRegionQuickInfoProvider : QuickInfoProviderBase
	{
		/// <summary>
		/// These are passed unchanged to the content providers along with the range; no member of
		/// this class assigns them, so they keep their default of zero.
		/// </summary>
		private int startChars;
		private int endChars;
		private bool syntaxHighlight;

		private class QuickInfoProviderContext
		{
			public TagSnapshotRange<IIntraTextSpacerTag> CollapsedTag;

			/// <inheritdoc/>
			public override bool Equals(object obj)
			{
				// Equality and the hash code depend only on the collapsed tag, so two separate
				// context instances for the same tag compare equal.
				if (!(obj is QuickInfoProviderContext other))
					return false;

				return other.CollapsedTag.Equals(CollapsedTag);
			}

			/// <inheritdoc/>
			public override int GetHashCode()
			{
				return CollapsedTag.GetHashCode();
			}
		}

		/// <inheritdoc/>
		protected override System.Collections.Generic.IEnumerable<Type> ContextTypes
		{
			get { return new Type[] { typeof(QuickInfoProviderContext) }; }
		}

		/// <summary>
		/// Returns the content.
		/// </summary>
		/// <param name="view">The current view.</param>
		/// <param name="snapshotRange">The snapshot range whose content to retrieve.</param>
		/// <returns>The content.</returns>
		protected virtual object GetContent(IEditorView view, QuaneniaSoftware.Text.TextSnapshotRange snapshotRange)
		{
			if (IsSyntaxHighlightingEnabled)
				return HtmlContentProvider.Create(view.HighlightingStyleRegistry, snapshotRange, startChars, endChars).GetContent();
			else
				return PlainTextContentProvider.Create(snapshotRange, startChars, endChars).GetContent();
		}

		/// <inheritdoc/>
		public override object GetContext(IHitTestResult hitTestResult)
		{
			if (hitTestResult == null)
				throw new ArgumentNullException("hitTestResult");

			// Only a non-empty spacer whose tag is a collapsed-region tag yields a context; any
			// other hit, including a zero-length range, gives null.
			if (hitTestResult.Type == HitTestResultType.ViewTextAreaOverIntraTextSpacer)
			{
				if (hitTestResult.IntraTextSpacerTag != null)
				{
					var snapshotRange = hitTestResult.IntraTextSpacerTag.SnapshotRange;
					if (!snapshotRange.IsZeroLength)
					{
						if (hitTestResult.IntraTextSpacerTag.Tag is QuaneniaSoftware.Text.Tagging.ICollapsedRegionTag)
						{
							return new QuickInfoProviderContext()
							{
								CollapsedTag = hitTestResult.IntraTextSpacerTag,
							};
						}
					}
				}
			}

			return null;
		}

		/// <inheritdoc/>
		public override object GetContext(IEditorView view, int offset)
		{
			return null;
		}

		/// <summary>
		/// Gets or sets a value indicating whether syntax highlighting is enabled.
		/// </summary>
		public bool IsSyntaxHighlightingEnabled
		{
			get { return syntaxHighlight; }
			set { syntaxHighlight = value; }
		}

		/// <inheritdoc/>
		protected override bool RequestSession(IEditorView view, object context)
		{
			var session = new QuickInfoSession();
			session.Context = context;

			// Only contexts built by GetContext are shown; any other context returns false, and
			// the new session is never opened.
			if (context is QuickInfoProviderContext providerContext)
			{
				// Show fragment
				var snapshotRange = providerContext.CollapsedTag.SnapshotRange;
				session.Content = GetContent(view, snapshotRange);
				// The popup is anchored to the collapsed region's text range.
				session.Open(view, snapshotRange.TextRange);
				return true;
			}

			return false;
		}
	}
}
