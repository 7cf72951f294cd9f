using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Products.SyntaxEditor;
using QuaneniaSoftware.Text.Undo;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins;
using QuaneniaSoftware.UI.WinForms.Input;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives
{
	/// <summary>Represents the selection margin.</summary>
	[ToolboxItem(false)]
	public class EditorSelectionMargin : EditorViewMarginBase
	{
		private InputAdapter? _inputAdapter;

		/// <summary>
		/// Initializes a new instance of the <see cref="EditorSelectionMargin"/> class, which selects the line beside a press.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> that owns the margin.</param>
		public EditorSelectionMargin(IEditorView view)
			: base(view, EditorViewMarginKeys.Selection, EditorViewMarginPlacement.FixedLeft, new[] { new Ordering(EditorViewMarginKeys.LineNumber, OrderPlacement.Before) })
		{
			this.AttachDetachEvents();
		}

		/// <summary>
		/// Despite the name, this only attaches: it creates a new adapter each time it is called
		/// and subscribes to pointer events only.
		/// </summary>
		private void AttachDetachEvents()
		{
			_inputAdapter = new InputAdapter(this);
			_inputAdapter.PointerPressed += AdapterPointerPressed;
			_inputAdapter.AttachedEventKinds = InputAdapterEventKinds.PointerPressed;
		}

		private void AdapterPointerPressed(object sender, InputPointerButtonEventArgs e)
		{
			IEditorView view = base.View;
			if (view == null)
			{
				return;
			}
			// Only unhandled primary-button presses start a selection, so other handlers and
			// secondary buttons keep their behaviour.
			if (e == null || e.Handled || !e.IsPrimaryButton)
			{
				return;
			}
			// Marked handled before the selection starts so the press is not processed again
			// elsewhere.
			e.Handled = true;
			view.StartPointerSelection(e);
		}

		/// <summary>Draws the margin.</summary>
		/// <param name="context">The draw context.</param>
		public override void Draw(TextViewDrawContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}
			Rectangle bounds = context.Bounds;
			Brush? selectionMarginBackground = context.SelectionMarginBackground;
			if (selectionMarginBackground != null)
			{
				context.FillRectangle(bounds, selectionMarginBackground);
			}
			if (!base.View.SyntaxEditor.AreLineModificationMarksVisible)
			{
				return;
			}
			// Each mark color is resolved at most once per draw, on the first line that needs it,
			// then reused for later lines.
			Color? revertedColor = null;
			Color? savedColor = null;
			Color? unsavedColor = null;
			IHighlightingStyleRegistry highlightingStyleRegistry = base.View.HighlightingStyleRegistry;
			using (IEnumerator<ITextViewLine> enumerator = base.View.VisibleViewLines.GetEnumerator())
			{
				// The loop ends only when the visible lines run out; returning from inside the
				// using block still disposes the enumerator.
				while (true)
				{
					if (!enumerator.MoveNext())
					{
						return;
					}
					ITextViewLine current = enumerator.Current;
					Color? markColor = null;
					switch (current.SavePointChangeType)
					{
					case SavePointChangeType.RevertedChanges:
						// A style registered for the scope overrides the built-in default color.
						revertedColor = revertedColor ?? (highlightingStyleRegistry?[DisplayItemClassificationTypes.RevertedChangesMark]?.Background ?? DisplayItemClassificationTypeProvider.GetBackColor(DisplayItemClassificationTypeKeys.RevertedChangesMark, null));
						markColor = revertedColor;
						break;
					case SavePointChangeType.SavedChanges:
						savedColor = savedColor ?? (highlightingStyleRegistry?[DisplayItemClassificationTypes.SavedChangesMark]?.Background ?? DisplayItemClassificationTypeProvider.GetBackColor(DisplayItemClassificationTypeKeys.SavedChangesMark, null));
						markColor = savedColor;
						break;
					case SavePointChangeType.UnsavedChanges:
						unsavedColor = unsavedColor ?? (highlightingStyleRegistry?[DisplayItemClassificationTypes.UnsavedChangesMark]?.Background ?? DisplayItemClassificationTypeProvider.GetBackColor(DisplayItemClassificationTypeKeys.UnsavedChangesMark, null));
						markColor = unsavedColor;
						break;
					}
					// Lines with any other change type get no mark.
					if (markColor.HasValue)
					{
						Rectangle lineBounds = current.Bounds;
						// The mark is inset 2 pixels on each side but kept at least 1 pixel wide,
						// e.g. a 10-pixel margin gives a 6-pixel bar; its vertical position
						// follows the line's bounds.
						context.FillRectangle(new Rectangle(bounds.X + 2, bounds.Y + lineBounds.Y, Math.Max(1, bounds.Width - 4), lineBounds.Height), markColor.Value);
					}
				}
			}
		}

		/// <summary>Updates the visibility of the margin.</summary>
		public override void UpdateVisibility()
		{
			base.Visibility = (base.View.SyntaxEditor.IsSelectionMarginVisible ? Visibility.Visible : Visibility.Collapsed);
		}

		/// <summary>Gets the cursor used by the element when the pointer is over it.</summary>
		/// <param name="point">The client coordinates at which the cursor will be situated.</param>
		/// <returns>The cursor for the element.</returns>
		public override Cursor? GetCursor(Point point)
		{
			return CustomCursors.ReverseArrow;
		}

		/// <summary>Measures the size needed by the margin.</summary>
		/// <param name="g">A <see cref="T:System.Drawing.Graphics" /> that represents the graphics surface used when drawing.</param>
		/// <param name="availableSize">The available size that can be utilized by the method.</param>
		/// <returns>The size needed by the margin.</returns>
		protected override Size MeasureOverride(Graphics g, Size availableSize)
		{
			if (base.Visibility == Visibility.Collapsed)
			{
				return new Size(0, 0);
			}
			// The configured width is a logical value scaled for DPI, and the height fills the
			// available space.
			return new Size(this.ScaleLogicalValue(base.View.SyntaxEditor.SelectionMarginWidth), availableSize.Height);
		}
	}
}
