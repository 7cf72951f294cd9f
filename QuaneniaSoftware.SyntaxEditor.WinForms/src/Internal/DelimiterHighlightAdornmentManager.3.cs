using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// An adornment manager that renders delimiter highlight tags as adornments in the text area.
	/// </summary>
	internal partial class DelimiterHighlightAdornmentManager : DecorationAdornmentManagerBase<IEditorView, IDelimiterHighlightTag>
	{
		/// <summary>
		/// Draws the shaded background of one delimiter highlight; the adornment location is in
		/// text-area coordinates, so the text area origin is added back.
		/// </summary>
		private void DrawAdornmentBackground(TextViewDrawContext context, IAdornment adornment)
		{
			IEditorView view = base.View;
			Rectangle textAreaBounds = context.TextAreaBounds;
			// Only the horizontal scroll offset is subtracted; vertical placement comes from the
			// adornment location alone.
			Rectangle bounds = new Rectangle(new Point(textAreaBounds.X + adornment.Location.X - view.ScrollState.HorizontalAmount, textAreaBounds.Y + adornment.Location.Y), adornment.Size);
			context.FillRectangle(bounds, context.DelimiterMatchingBackground);
		}

		/// <summary>
		/// Adds an adornment to the view to correspond with the tag.
		/// </summary>
		/// <param name="reason">The <see cref="AdornmentChangeReason" />.</param>
		/// <param name="viewLine">The <see cref="ITextViewLine" />.</param>
		/// <param name="tagRange">The tag for which to add an adornment.</param>
		/// <param name="bounds">The <see cref="TextBounds" />.</param>
		protected override void AddAdornment(AdornmentChangeReason reason, ITextViewLine viewLine, TagSnapshotRange<IDelimiterHighlightTag> tagRange, TextBounds bounds)
		{
			// A closed manager may have no view, and a null tag range has no span to adorn, so
			// nothing is added in either case.
			if (View != null && tagRange != null)
			{
				Rectangle rect = bounds.Rect;
				// ExpandBothEdges lets the tracked range grow with text typed at either end of the
				// highlighted delimiter.
				base.AdornmentLayer.AddAdornment(reason, new DrawAdornmentCallback(DrawAdornmentBackground), rect, (object)tagRange.Tag, viewLine, tagRange.SnapshotRange, TextRangeTrackingModes.ExpandBothEdges, (Action<IAdornment>)null);
			}
		}

		/// <summary>
		/// Creates a new instance of the <see cref="DelimiterHighlightAdornmentManager" /> class for the specified view.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView" /> to manage.</param>
		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation.DelimiterHighlightAdornmentManager")]
		public static void Create(IEditorView view)
		{
			// The instance is not kept here; the result is discarded on purpose, as the
			// suppression above records.
			new DelimiterHighlightAdornmentManager(view);
		}

		/// <summary>
		/// Called when the instance has been closed.
		/// </summary>
		protected override void OnClosed()
		{
			// Removes only adornments whose tag is a delimiter highlight tag, leaving other
			// adornments in the shared layer alone.
			base.AdornmentLayer.RemoveAdornments(AdornmentChangeReason.ManagerClosed, base.AdornmentLayer.FindAdornments((IAdornment adornment) => adornment.Tag is IDelimiterHighlightTag));
			base.OnClosed();
		}
	}
}
