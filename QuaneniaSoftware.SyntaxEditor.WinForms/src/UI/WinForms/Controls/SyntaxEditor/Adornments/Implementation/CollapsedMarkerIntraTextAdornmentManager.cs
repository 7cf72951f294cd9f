using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using System;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation
{
	/// <summary>
	/// Represents the intra-text adornment manager used by <see cref="ITextView"/> to show the markers for collapsed code regions.
	/// </summary>
	partial class CollapsedMarkerIntraTextAdornmentManager
		: IntraTextAdornmentManagerBase<ITextView, ICollapsedRegionTag>
	{
		/// <summary>
		/// Creates a new instance of the <see cref="CollapsedMarkerIntraTextAdornmentManager"/> class.
		/// </summary>
		/// <param name="view">The <see cref="ITextView"/> to manage.</param>
		/// <returns>The new manager.</returns>
		public static CollapsedMarkerIntraTextAdornmentManager New(ITextView view)
		{
			return new CollapsedMarkerIntraTextAdornmentManager(view);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CollapsedMarkerIntraTextAdornmentManager"/> class.
		/// </summary>
		/// <param name="view">The <see cref="ITextView"/> to manage.</param>
		public CollapsedMarkerIntraTextAdornmentManager(ITextView view) : base(view, AdornmentLayerDefinitions.Decorations, false)
		{
		}

		/// <summary>
		/// Adds an adornment that renders a tagged range.
		/// </summary>
		/// <param name="reason">The reason the adornment is added.</param>
		/// <param name="viewLine">The <see cref="ITextViewLine"/> the adornment is located on.</param>
		/// <param name="tagRange">The tagged range relative to the <see cref="ITextView"/> snapshot.</param>
		/// <param name="bounds">A <see cref="TextBounds"/> containing the bounds.</param>
		protected override void AddAdornment(AdornmentChangeReason reason, ITextViewLine viewLine, TagSnapshotRange<ICollapsedRegionTag> tagRange, TextBounds bounds)
		{
			// The tag range is needed for both the print and the screen adornment, so it is
			// checked before branching.
			if (tagRange == null) throw new ArgumentNullException(EncodedStrings.Get(27412));

			int x = bounds.X, y = bounds.Y, width = bounds.Width, height = bounds.Height;

			// Printer views draw through a render callback into the draw context instead of
			// hosting an element, so the marker survives output that has no live visual tree.
			if (View is IPrinterView)
			{
				// Printer views differ slightly from normal/print preview views
				AdornmentLayer.AddAdornment(
					reason,
					CallbackRenderPrintCollapsedRegionMarker,
					new Rectangle(x, y, width, height),
					tagRange.Tag, // Data argument
					viewLine,
					tagRange.SnapshotRange,
					TextRangeTrackingModes.Default
				);
			}
			else
			{
				CollapsedRegionAdornment adornment = new CollapsedRegionAdornment(tagRange);
				adornment.AdornmentWidth = width;
				adornment.AdornmentHeight = height;
				adornment.Content = tagRange.Tag.Text;

				adornment.FontSize = View.DefaultFontSize;
				// Aligns the marker text with the line's baseline; a line baseline of 14.5 over a
				// tag baseline of 12 rounds to an offset of 3.
				int baselineOffset = (int)Math.Round(viewLine.Baseline - tagRange.Tag.Baseline, MidpointRounding.AwayFromZero);
				adornment.AdornmentTopOffset = baselineOffset;

				adornment.FontFamilyName = View.DefaultFontFamilyName;
				var hRegistry = View.HighlightingStyleRegistry;

				// The registry may be missing; then the adornment keeps its default foreground.
				IHighlightingStyle hStyle = hRegistry?[DisplayItemClassificationTypes.CollapsedText];
				if (hStyle != null)
				{
					if (hStyle.Foreground.HasValue)
						adornment.Foreground = hStyle.Foreground;
				}

				// On screen the data argument is the tag key, while the print path keeps the whole
				// tag, which its callback reads back as the marker.
				AdornmentLayer.AddAdornment(
					reason,
					adornment,
					new System.Drawing.Point(x, y),
					tagRange.Tag.Key // Data argument
				);

				// Arranged after it is added, so layout runs with the adornment already in the
				// layer.
				adornment.Arrange(new Rectangle(x, y, width, height));
			}
		}

		/// <summary>
		/// Called when the <see cref="IIsClosable.Close"/> method is called.
		/// </summary>
		protected override void OnClosed()
		{
			// Removes every adornment, screen and print alike, since the manager does not track
			// them one by one.
			AdornmentLayer.RemoveAllAdornments(AdornmentChangeReason.ManagerClosed);
			base.OnClosed();
		}

		/// <summary>
		/// Handles the collapsed region marker render event.
		/// </summary>
		/// <param name="context">An <see cref="TextViewDrawContext"/> that describes the current draw operation.</param>
		/// <param name="adornment">The <see cref="IAdornment"/> relevant to the event.</param>
		private void CallbackRenderPrintCollapsedRegionMarker(TextViewDrawContext context, IAdornment adornment)
		{
			ICollapsedRegionTag marker = adornment.Tag as ICollapsedRegionTag;
			ITextView view = this.View;
			Rectangle textAreaBounds = context.TextAreaBounds;
			// Adornment locations are relative to the text area and unscrolled, so the text area
			// origin is added and the horizontal scroll taken off here.
			Rectangle bounds = new Rectangle(new Point(textAreaBounds.X + adornment.Location.X - view.ScrollState.HorizontalAmount, textAreaBounds.Y + adornment.Location.Y), adornment.Size);

			// Markers outside the clip region are skipped to avoid drawing work that would not be
			// seen.
			if (context.ClipBounds.IntersectsWith(bounds))
			{
				// Render the visual pattern
				IHighlightingStyleRegistry hRegistry = View.HighlightingStyleRegistry;

				IHighlightingStyle hStyle = hRegistry?[DisplayItemClassificationTypes.CollapsedText];

				// Gray is used when no collapsed text style or foreground is set.
				Color textColor = Color.Gray;
				if (hStyle != null)
				{
					if (hStyle.Foreground.HasValue)
					{
						textColor = hStyle.Foreground.Value;
					}
				}

				context.DrawRoundedRectangle(bounds, 2.0F, textColor, LineKind.Dot, 1F);

				// Show "tagged" text (comment)
				if (!string.IsNullOrEmpty(marker?.Text))
				{
					// An unbounded width keeps the text on one line, so only the first layout line
					// is drawn.
					var textLayout = context.Canvas.CreateTextLayout(marker.Text, float.MaxValue, View.DefaultFontFamilyName, View.DefaultFontSize, textColor);
					try
					{
						var taggedTextOrigin = adornment.ViewLine.Baseline - marker.Baseline;
						var baselineDistance = (int)Math.Round(taggedTextOrigin, MidpointRounding.AwayFromZero);
						// Shifts only the text, since the box was already drawn at the unshifted
						// bounds.
						bounds.Y += baselineDistance;
						context.DrawText(bounds.Location, textLayout.Lines[0]);
					}
					finally
					{
						// The layout is disposed even if drawing throws.
						textLayout?.Dispose();
					}
				}
			}
		}
	}
}
