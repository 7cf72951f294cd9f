using System;
using System.Collections.Generic;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation {
	/// <summary>
	/// Implements a <see cref="IQuickInfoProvider"/> that shows quick info for a code snippet field.
	/// </summary>
	public class CodeSnippetFieldQuickInfoProvider : QuickInfoProviderBase {
		/// <summary>
		/// When overridden by a derived class, gets the <see cref="Type"/> objects of the contexts supported by this provider.
		/// </summary>
		protected override IEnumerable<Type> ContextTypes => [ typeof(Context) ];

		/// <summary>
		/// Called when the <see cref="IQuickInfoSession"/> is requesting the context for the session at a specific <see cref="IEditorView"/> and offset.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> for which to get the session context.</param>
		/// <param name="offset">The offset at which to get the session context.</param>
		public override object GetContext(IEditorView view, int offset) {
			if (view != null) {
				using (var tagger = view.CreateTagAggregator<CodeSnippetFieldTag>()) {
					// Only the single offset is queried, so the tags returned are those touching
					// that point.
					foreach (var tagTagSnapshotRange in tagger.GetTags(new TextSnapshotRange[] { new TextSnapshotRange(view.CurrentSnapshot, offset) })) {
						// Fields without a tooltip are skipped, because a quick info session would
						// have nothing to show for them.
						if ((tagTagSnapshotRange == null) ||
							(tagTagSnapshotRange.Tag == null) ||
							(tagTagSnapshotRange.Tag.Declaration == null) ||
							(string.IsNullOrEmpty(tagTagSnapshotRange.Tag.Declaration.ToolTip))) continue;
						var snapshotRange = tagTagSnapshotRange.SnapshotRange;
						if (snapshotRange.Contains(offset))
							return new Context(tagTagSnapshotRange);
						// An empty field at the very end of the snapshot does not contain the
						// offset, yet it still needs its tooltip, so it is matched here as a
						// special case.
						if ((snapshotRange.IsZeroLength) && (snapshotRange.StartOffset == snapshotRange.Snapshot.Length))
							return new Context(tagTagSnapshotRange);
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Called to determine if the provider wants to create the session at the specified <see cref="IEditorView"/>.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> at which a session is trying to be created.</param>
		/// <param name="context">An object containing context information about the session, or <see langword="null"/> if no context is desired.</param>
		/// <returns>
		/// <see langword="true"/> if the session should be created; otherwise, <see langword="false"/>.
		/// </returns>
		protected override bool RequestSession(IEditorView view, object context) {
			if ((view != null) &&
				(context is Context) &&
				(!string.IsNullOrEmpty(((Context)context).TagRange.Tag.Declaration.ToolTip))) {
				var quickInfoSession = new QuickInfoSession {
					Context = context,
					Content = new PlainTextContentProvider(((Context)context).TagRange.Tag.Declaration.ToolTip).GetContent()
				};
				if (quickInfoSession.Content != null) {
					// The range is translated to the current snapshot because the tag may come
					// from an older one, and the popup must line up with the text as it is now.
					quickInfoSession.Open(view, (TextRange)((Context)context).TagRange.SnapshotRange.TranslateTo(view.CurrentSnapshot, TextRangeTrackingModes.Default));
					return true;
				}
			}

			return false;
		}

		private class Context(TagSnapshotRange<CodeSnippetFieldTag> tag) {
			public TagSnapshotRange<CodeSnippetFieldTag> TagRange { get; set; } = tag;

			/// <summary>
			/// Contexts compare by tag range, so asking again over the same field yields an equal
			/// context.
			/// </summary>
			public override bool Equals(object obj) {
				return ((obj is Context) && (((Context)obj).TagRange.Equals(TagRange)));
			}

			public override int GetHashCode() {
				return TagRange.GetHashCode();
			}
		}
	}
}
