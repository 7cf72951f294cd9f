using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation
{
	/// <summary>
	/// Represents a <see cref="IQuickInfoProvider"/> implementation that uses <see cref="ISquiggleTag"/> instances as context.
	/// </summary>
	public class SquiggleTagQuickInfoProvider : QuickInfoProviderBase
	{
		/// <summary>
		/// A class that holds quick info context data.
		/// </summary>
		private class SquiggleTagQuickInfoContext
		{
			/// <summary>
			/// Equality and the hash code both depend on this tag, so it must not change while the
			/// context is cached or used as a key.
			/// </summary>
			private TagSnapshotRange<ISquiggleTag> tag;

			/// <summary>
			/// Returns a value indicating whether this instance is equal to a specified object.
			/// </summary>
			/// <param name="obj">An object to compare to this instance.</param>
			/// <returns><see langword="true"/> if <paramref name="obj"/> is equal to this instance; otherwise, <see langword="false"/>.</returns>
			public override bool Equals(object obj)
			{
				var context = obj as SquiggleTagQuickInfoContext;
				if (context == null)
					return false;
				// Throws if either Tag is null; contexts built by GetContext always have one.
				return context.Tag.Equals(this.Tag);
			}

			/// <summary>
			/// Returns the hash code for this instance.
			/// </summary>
			/// <returns>A 32-bit signed integer that is the hash code for this instance.</returns>
			public override int GetHashCode()
			{
				return this.Tag.GetHashCode();
			}

			/// <summary>
			/// Gets or sets the tag that is the context.
			/// </summary>
			/// <value>
			/// The tag that is the context.
			/// </value>
			public TagSnapshotRange<ISquiggleTag> Tag
			{
				get { return tag; }
				set { tag = value; }
			}
		}

		/// <summary>
		/// Returns a collection of <see cref="Type"/> instances of context supported by this provider.
		/// </summary>
		/// <value>
		/// A collection of <see cref="Type"/> instances of context supported by this provider.
		/// </value>
		protected override IEnumerable<Type> ContextTypes
		{
			// Only contexts of this private type are accepted, so other providers' contexts are
			// ignored.
			get { return new Type[] { typeof(SquiggleTagQuickInfoContext) }; }
		}

		/// <summary>
		/// Returns an object that represents quick info provider context at the specified offset within the specified view.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> to evaluate.</param>
		/// <param name="offset">The character offset to evaluate.</param>
		/// <returns>
		/// An object that represents quick info provider context at the specified offset within the specified view or <see langword="null"/> if no context exists.
		/// </returns>
		/// <remarks>
		/// The returned context is cached when possible by higher-level components.
		/// In these cases, the results <i>must</i> be immutable and fully representative of all information needed by the quick info for accurate results.
		/// This can be thought of similarly to how an exact-match vs. high-level match are handled.
		/// </remarks>
		public override object GetContext(IEditorView view, int offset)
		{
			// A null view yields no context rather than an exception.
			if (view == null)
				return null;

			SquiggleTagQuickInfoContext context = null;
			var aggregator = view.CreateTagAggregator<ISquiggleTag>();
			try
			{
				// Queried with a zero-length range at the offset, so tags ending exactly at the
				// offset may also be returned.
				foreach (var tag in aggregator.GetTags(new TextSnapshotRange[] { new TextSnapshotRange(view.CurrentSnapshot, offset) }))
				{
					// Tags without a content provider are skipped since there would be nothing to
					// show.
					if ((tag == null) || (tag.Tag == null) || (tag.Tag.ContentProvider == null))
						continue;

					var spanRange = tag.SnapshotRange;

					// Allow regular and zero-length end of document style squiggles
					if ((spanRange.Contains(offset))
						|| (spanRange.IsZeroLength && (spanRange.StartOffset == spanRange.Snapshot.Length)))
						context = new SquiggleTagQuickInfoContext { Tag = tag };
				}
			}
			finally
			{
				// The aggregator is disposed even if enumeration throws.
				if (aggregator != null)
					aggregator.Dispose();
			}

			return context;
		}

		/// <summary>
		/// Called when a session needs to be requested at the specified context.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> that hosts the view of the interactive session if one were needed given the specified context.</param>
		/// <param name="context">The common context between decorator and keyboard providers.</param>
		/// <returns><see langword="true"/> if a session was open; otherwise, <see langword="false"/>.</returns>
		protected override bool RequestSession(IEditorView view, object context)
		{
			if (view == null)
				return false;

			var session = new QuickInfoSession();
			session.Context = context;

			var tagContext = context as SquiggleTagQuickInfoContext;
			if (tagContext != null)
			{
				// Content is generated on each request; a null result opens no session.
				session.Content = tagContext.Tag.Tag.ContentProvider.GetContent();

				if (session.Content != null)
				{
					// The tag range is translated to the current snapshot, since the text may have
					// changed since the context was taken.
					session.Open(view, (TextRange)tagContext.Tag.SnapshotRange.TranslateTo(view.CurrentSnapshot, TextRangeTrackingModes.Default));
					return true;
				}
			}

			return false;
		}
	}
}
