using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Xml.Linq;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation
{
	/// <summary>
	/// A layer adornment manager for column guides.
	/// </summary>
	partial class ColumnGuidesLayerAdornmentManager : AdornmentManagerBase<ITextView>
	{
		private IAdornment showColumnGuidesAdornment;

		/// <summary>
		/// Initializes a new instance of the <see cref="ColumnGuidesLayerAdornmentManager"/> class.
		/// </summary>
		/// <param name="view">The <see cref="ITextView"/> to manage.</param>
		public static void New(ITextView view)
		{
			// The instance is not kept here; the constructor is expected to attach it to the view,
			// so the result can be dropped.
			new ColumnGuidesLayerAdornmentManager(view);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ColumnGuidesLayerAdornmentManager"/> class, whose adornment draws the
		/// editor's column guides while they are visible.
		/// </summary>
		/// <param name="view">The <see cref="ITextView"/> to manage.</param>
		public ColumnGuidesLayerAdornmentManager(ITextView view) : base(view, AdornmentLayerDefinitions.Guides, false)
		{
			view.TextAreaLayout += new EventHandler<TextViewTextAreaLayoutEventArgs>(View_TextAreaLayout);
			showColumnGuidesAdornment = this.AdornmentLayer.AddAdornment(AdornmentChangeReason.Other, new DrawAdornmentCallback(ShowColumnGuidesAdornment_Render), Rectangle.Empty, this, null);
			UpdateIsAdornmentActive();
		}

		/// <summary>
		/// Called when the <see cref="IIsClosable.Close"/> method is called.
		/// </summary>
		protected override void OnClosed()
		{
			// Unsubscribe first so a late layout pass cannot flip IsActive on a closing manager.
			View.TextAreaLayout -= new EventHandler<TextViewTextAreaLayoutEventArgs>(View_TextAreaLayout);
			if (showColumnGuidesAdornment != null)
			{
				this.AdornmentLayer.RemoveAdornment(AdornmentChangeReason.ManagerClosed, showColumnGuidesAdornment);
				// Cleared so a second close does not try to remove the same adornment again.
				showColumnGuidesAdornment = null;
			}
			base.OnClosed();
		}

		/// <summary>
		/// Called when the <see cref="AdornmentManagerBase{T}.IsActive"/> property changes.
		/// </summary>
		protected override void OnIsActiveChanged()
		{
			View.InvalidateRender();
		}

		/// <summary>
		/// Handles the show column guides adornment render event.
		/// </summary>
		/// <param name="context">An <see cref="TextViewDrawContext"/> that describes the current draw operation.</param>
		/// <param name="adornment">The <see cref="IAdornment"/> relevant to the event.</param>
		private void ShowColumnGuidesAdornment_Render(TextViewDrawContext context, IAdornment adornment)
		{
			// Re-evaluated on every render so a settings change shows up even without a layout
			// event.
			UpdateIsAdornmentActive();

			ITextView view = this.View;
			IColumnGuideCollection columnGuides = view.SyntaxEditor.ColumnGuides;
			if ((this.IsActive) && (columnGuides != null) && (columnGuides.Count > 0))
			{
				int penThickness = 1;
				// Guide thickness scales by whole device pixels: 1.5 rounds to 2, 1.25 to 1, so
				// lines stay crisp.
				int scaledPenThickness = (int)Math.Round(context.DpiScale, MidpointRounding.AwayFromZero);

				int charWidth = view.DefaultCharacterWidth;
				Rectangle bounds = context.Bounds;
				Rectangle textAreaViewportBounds = view.TextAreaViewportBounds;
				// With penThickness fixed at 1 this is the viewport X minus one; a viewport at
				// X=40 gives an origin of 39.
				int textOrigin = ((textAreaViewportBounds.X - 1) / penThickness);

				foreach (IColumnGuide columnGuide in columnGuides)
				{
					double offset;
					switch (columnGuide.Placement)
					{
						case ColumnGuidePlacement.Absolute:
							offset = columnGuide.PlacementValue;
							break;
						case ColumnGuidePlacement.Column:
							int columnIndex = columnGuide.PlacementValue;
							// Character placement assumes a fixed-width font: column 80 at a width
							// of 8 lands 640 pixels right of the origin.
							offset = charWidth * columnIndex;
							break;
						default:
							throw new NotImplementedException(string.Format(EncodedStrings.Get(220612), columnGuide.Placement));
					}

					// Subtracting the horizontal scroll keeps guides attached to text columns; a
					// guide may land outside the bounds and is still drawn.
					int xPosition = (int)(textOrigin + view.TextAreaPadding.Left + offset - view.ScrollState.HorizontalAmount);
					var start = new Point(xPosition, bounds.Top);
					var end = new Point(start.X, start.Y + bounds.Height);
					// A guide without its own color falls back to the context's column guide
					// color.
					Color color = columnGuide.Color ?? TextViewDrawContext.GetBrushColor(context.ColumnGuidesBackground).Value;
					context.DrawLine(start, end, color, columnGuide.LineKind, (float)(columnGuide.Thickness * scaledPenThickness));
				}
			}
		}

		/// <summary>
		/// Handles the <see cref="IEditorView.TextAreaLayout"/> event.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">An <see cref="TextViewTextAreaLayoutEventArgs"/> that describes the event.</param>
		private void View_TextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e)
		{
			UpdateIsAdornmentActive();
		}

		/// <summary>
		/// Updates the <see cref="AdornmentManagerBase{T}.IsActive"/> property.
		/// </summary>
		private void UpdateIsAdornmentActive()
		{
			var printerView = this.View as IPrinterView;
			// Printing follows the print settings, not the on-screen toggle, so guides can be
			// shown on screen yet left off paper.
			this.IsActive = (printerView != null)
				? printerView.SyntaxEditor.PrintSettings.AreColumnGuidesVisible
				: View.SyntaxEditor.AreColumnGuidesVisible;
		}

	}
}
