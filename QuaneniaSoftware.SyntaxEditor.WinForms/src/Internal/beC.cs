/*
 * Defines an adornment that keeps a draw callback, a fixed size and a movable location, and passes
 * its tag, line, range, tracking modes and exit action to the base class. The constructor rejects
 * a null callback.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using System;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal
{
	internal class beC : jeD
	{
		private DrawAdornmentCallback drawCallback;

		private Point location;

		private Size size;

		public override DrawAdornmentCallback DrawCallback => drawCallback;

		public override Point Location
		{
			get
			{
				return location;
			}
			set
			{
				location = value;
			}
		}

		/// <summary>
		/// Size is fixed at construction, while location keeps its default (0, 0) until set or
		/// translated.
		/// </summary>
		public override Size Size => size;

		public beC(DrawAdornmentCallback drawCallback, Size size, object relatedTag, ITextViewLine relatedTextViewLine, TextSnapshotRange? relatedRange, TextRangeTrackingModes? relatedRangeTrackingModes, Action<IAdornment> exitAction)
			: base(relatedTag, relatedTextViewLine, relatedRange, relatedRangeTrackingModes, exitAction)
		{
			RZ3.sNkejz();
			if (drawCallback == null)
			{
				throw new ArgumentNullException(EncodedStrings.Get(220478));
			}
			this.drawCallback = drawCallback;
			this.size = size;
		}

		public override void Translate(int deltaX, int deltaY)
		{
			// Point is a struct, so a copy is shifted and written back, e.g. (10, 20) translated
			// by (5, -3) becomes (15, 17).
			Point location = Location;
			location.X += deltaX;
			location.Y += deltaY;
			Location = location;
		}
	}
}
