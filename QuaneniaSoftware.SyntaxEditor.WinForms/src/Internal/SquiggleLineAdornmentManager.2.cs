namespace QuaneniaSoftware.Internal
{
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.Text.Tagging;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
	using System;
	using System.Drawing;

	/// <summary>
	/// Provides the management of squiggle line adornments.
	/// </summary>
	internal partial class SquiggleLineAdornmentManager : DecorationAdornmentManagerBase<ITextView, ISquiggleTag>
	{
		/// <summary>
		/// Adds an adornment.
		/// </summary>
		/// <param name="reason">The <see cref="AdornmentChangeReason"/> describing what caused the adornment to be added.</param>
		/// <param name="textViewLine">An <see cref="ITextViewLine"/> instance that represents the view aspects of the line.</param>
		/// <param name="squiggleTag">The tag and snapshot range for which to draw adornments.</param>
		/// <param name="textBounds">A <see cref="TextBounds"/> instance that identifies the bounding box of the word.</param>
		protected override void AddAdornment(AdornmentChangeReason reason, ITextViewLine textViewLine, TagSnapshotRange<ISquiggleTag> squiggleTag, TextBounds textBounds)
		{
			// When inactive, no squiggle adornment is created at all, so an inactive manager never
			// draws squiggles.
			if (!this.IsActive)
				return;

			if (textViewLine == null)
				throw new ArgumentNullException("textViewLine");
			if (squiggleTag == null)
				throw new ArgumentNullException("squiggleTag");

			var rect = textBounds.Rect;
			// Default tracking keeps the adornment's range following edits and undo/redo.
			this.AdornmentLayer.AddAdornment(reason, new DrawAdornmentCallback(this.OnDrawAdornment), rect, squiggleTag.Tag, textViewLine, squiggleTag.SnapshotRange, TextRangeTrackingModes.Default);
		}

		/// <summary>
		/// Called when the adornment layer should be drawn.
		/// </summary>
		/// <param name="drawContext">An <see cref="TextViewDrawContext"/> instance that contains drawing state information.</param>
		/// <param name="o">The object representing the adornment to draw.</param>
		private void OnDrawAdornment(TextViewDrawContext drawContext, IAdornment o)
		{
			var view = View;

			// The location is stored in text-area coordinates and converted to draw coordinates by
			// adding the text area origin and subtracting the horizontal scroll.
			var drawBounds = new Rectangle(drawContext.TextAreaBounds.X + o.Location.X - view.ScrollState.HorizontalAmount, drawContext.TextAreaBounds.Y + o.Location.Y, o.Size.Width, o.Size.Height);
			// Squiggles outside the clip region are skipped.
			if (drawContext.ClipBounds.IntersectsWith(drawBounds))
			{
				// Determine squiggle color
				var squiggleColor = Color.Red;
				var squiggleTag = o.Tag as ISquiggleTag;
				if (squiggleTag != null)
				{
					var classificationType = squiggleTag.ClassificationType;
					if (classificationType != null)
					{
						var highlightingStyleRegistry = view.HighlightingStyleRegistry;
						if (highlightingStyleRegistry != null)
						{
							var highlightingStyle = highlightingStyleRegistry[classificationType];
							if (highlightingStyle != null)
							{
								var displayColor = highlightingStyle.Foreground;
								if (displayColor.HasValue)
									squiggleColor = displayColor.Value;
							}
						}
					}
				}

				drawContext.DrawSquiggleLine(drawBounds, squiggleColor);
			}
		}

		/// <summary>
		/// Performs operations necessary to update printing-related features.
		/// </summary>
		private void UpdatePrinting()
		{
			var printView = this.View as IPrinterView;
			// Squiggles are always active on screen; in print they follow the print setting.
			this.IsActive = (printView == null) ? true : printView.SyntaxEditor.PrintSettings.AreSquiggleLinesVisible;
		}

		public static SquiggleLineAdornmentManager Attach(ITextView view)
		{
			return new SquiggleLineAdornmentManager(view);
		}
	}
}
