using System;
using System.ComponentModel;
using System.Drawing;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives {

	/// <summary>
	/// Represents the margin of an editor view where the indicators of lines, such as bookmarks and breakpoints, show.
	/// </summary>
	[ToolboxItem(false)]
	public class EditorIndicatorMargin : EditorViewMarginBase {

		private ITagAggregator<IIndicatorTag> tagAggregator;

		/// <summary>
		/// Initializes a new instance of the <see cref="EditorIndicatorMargin"/> class.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> that owns the margin.</param>
		public EditorIndicatorMargin(IEditorView view) : base(view, EditorViewMarginKeys.Indicator, EditorViewMarginPlacement.FixedLeft, null) {
			// The indicators of another document are found anew
			view.SyntaxEditor.DocumentChanged += (sender, e) => tagAggregator = null;
		}

		/// <summary>
		/// Draws the margin's background.
		/// </summary>
		/// <param name="context">The <see cref="TextViewDrawContext"/>.</param>
		public override void Draw(TextViewDrawContext context) {
			if (context == null)
				throw new ArgumentNullException("context");
			Color background = View.HighlightingStyleRegistry?[DisplayItemClassificationTypes.IndicatorMargin]?.Background
				?? DisplayItemClassificationTypeProvider.GetBackColor(DisplayItemClassificationTypeKeys.IndicatorMargin) ?? View.DefaultBackgroundColor;
			context.FillRectangle(context.Bounds, background);

			// Each indicator tag on a visible line draws its glyph in the line's part of the margin.
			if (tagAggregator == null) {
				tagAggregator = View.CreateTagAggregator<IIndicatorTag>();
				tagAggregator.TagsChanged += (sender, e) => View.InvalidateRender();
			}
			foreach (ITextViewLine viewLine in View.VisibleViewLines) {
				if (viewLine.IsWrapped)
					continue;
				var bounds = new Rectangle(context.Bounds.X, context.Bounds.Y + viewLine.TextBounds.Y, context.Bounds.Width, viewLine.TextBounds.Height);
				foreach (TagSnapshotRange<IIndicatorTag> tagRange in tagAggregator.GetTags(new[] { viewLine.SnapshotRange }))
					tagRange.Tag.DrawGlyph(context, viewLine, tagRange, bounds);
			}
		}

		/// <summary>
		/// Shows the margin when the editor's indicator margin is visible.
		/// </summary>
		public override void UpdateVisibility() {
			this.Visibility = View.SyntaxEditor.IsIndicatorMarginVisible ? Visibility.Visible : Visibility.Collapsed;
		}

		/// <summary>
		/// Measures the margin: the editor's indicator margin width.
		/// </summary>
		protected override Size MeasureOverride(Graphics g, Size availableSize) {
			if (Visibility == Visibility.Collapsed)
				return new Size(0, 0);
			return new Size(this.ScaleLogicalValue(View.SyntaxEditor.IndicatorMarginWidth), availableSize.Height);
		}

	}

}
