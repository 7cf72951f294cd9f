using System;
namespace QuaneniaSoftware.Internal;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.Products.Logging;
using System.Drawing;

/// <summary>
/// Represents an <see cref="AdornmentManagerBase{VisualElementType}"/> implementation that manages <see cref="IColumnGuide"/> adornments.
/// </summary>
internal partial class ColumnGuideViewManager : AdornmentManagerBase<ITextView>
{
	private IAdornment adornment;
	private readonly QuaneniaSoftware.Products.Logging.Logger logger;
	
	/// <summary>
	/// Draws the column guides.
	/// </summary>
	private void DrawAdornment(TextViewDrawContext context, IAdornment adornment)
	{
		this.UpdateIsActive();

		IColumnGuideCollection columnGuides = this.View.SyntaxEditor.ColumnGuides;
		// IsActive is refreshed before the check so a printer view or a toggled setting takes
		// effect on this paint; an empty or null guide collection draws nothing.
		if ((!this.IsActive) || (columnGuides == null) || (columnGuides.Count < 1)) return;
		
		int dotSize = 1;
		// The scale is rounded to a whole number, so a DPI scale of 1.5 becomes 2 and a guide of
		// thickness 1 is drawn 2 pixels wide.
		int dpiScale = (int)System.Math.Round(context.DpiScale, MidpointRounding.AwayFromZero);
		int characterWidth = this.View.DefaultCharacterWidth;
		Rectangle drawBounds = context.Bounds;
		
		Rectangle textViewportBounds = this.View.TextAreaViewportBounds;
		// Guides are measured from one pixel left of the text viewport; with a viewport at X = 40
		// the base offset is 39.
		int offsetX = (textViewportBounds.X - 1) / dotSize;

		// Paint foreach column guide
		foreach (IColumnGuide columnGuide in columnGuides)
		{
			// Calculate x-axis offset
			double columnOffset;
			switch (columnGuide.Placement)
			{
				case ColumnGuidePlacement.Absolute:
					columnOffset = columnGuide.PlacementValue;
					break;
				
				case ColumnGuidePlacement.Character:
					int column = columnGuide.PlacementValue;
					// Character placement assumes a fixed-width font: column 80 with a 7-pixel
					// character width gives an offset of 560.
					columnOffset = (characterWidth * column);
					break;
				
				default:
					// Any placement mode added later must get its own case here or painting
					// throws.
					throw new NotImplementedException($"The placement mode '{columnGuide.Placement}' is not implemented.");
			}
			// Subtracting the horizontal scroll keeps the guide fixed to its text column as the
			// view scrolls.
			int x = (int)(offsetX + this.View.TextAreaPadding.Left + columnOffset - this.View.ScrollState.HorizontalAmount);

			Point startPoint = new Point(x, drawBounds.Top);
			Point endPoint = new Point(startPoint.X, startPoint.Y + drawBounds.Height);
			// A guide without its own color uses the shared guide background, passed through the
			// print-friendly conversion.
			Color lineColor = columnGuide.Color ?? TextViewDrawContext.ToPrintFriendlyColor(context.ColumnGuidesBackground).Value;

			context.DrawLine(startPoint, endPoint, lineColor, columnGuide.LineKind, (float)(columnGuide.Thickness * dpiScale));
		}
	}
	
	private void OnView_TextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e)
	{
		this.UpdateIsActive();
	}

	/// <summary>
	/// Updates the value of the <see cref="IAdornmentManager.IsActive"/> property.
	/// </summary>
	private void UpdateIsActive()
	{
		IPrinterView printerView = this.View as IPrinterView;
		// Printer views follow the print settings, while screen views follow the editor's own
		// visibility flag.
		this.IsActive = (printerView != null ? printerView.SyntaxEditor.PrintSettings.AreColumnGuidesVisible : this.View.SyntaxEditor.AreColumnGuidesVisible);
	}
	
	/// <summary>
	/// Called when the value of the <see cref="IAdornmentManager.IsActive"/> property has changed.
	/// </summary>
	protected override void OnIsActiveChanged()
	{
		// A full re-render is needed so guides appear or vanish as soon as visibility changes.
		this.View.InvalidateRender();
	}

	/// <summary>
	/// Creates a manager for the specified view.
	/// </summary>
	public static void Initialize(ITextView view)
	{
		new ColumnGuideViewManager(view);
	}

	/// <summary>
	/// Called after the value of the <see cref="AdornmentManagerBase{VisualElementType}.IsClosed"/> property has changed to <c>true</c>.
	/// </summary>
	protected override void OnClosed()
	{
		// The handler is detached first so a late layout event cannot reach a closed manager.
		this.View.TextAreaLayout -= new EventHandler<TextViewTextAreaLayoutEventArgs>(this.OnView_TextAreaLayout);

		if (this.adornment != null)
		{
			this.AdornmentLayer.RemoveAdornment(AdornmentChangeReason.ManagerClosed, this.adornment);
			this.adornment = null;
		}
		
		base.OnClosed();
	}
}
