using System;
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;

namespace QuaneniaSoftware.Internal
{

	/// <summary>
	/// Provides a base implementation of an adornment.
	/// </summary>
	internal abstract class SyntaxEditorCaretAdornment : IAdornment
	{

		private Action<IAdornment> removedCallback;
		/// <summary>
		/// The range is nullable, so an adornment can exist without being tied to text.
		/// UpdateSnapshotRange leaves it unset in that case.
		/// </summary>
		private TextSnapshotRange? snapshotRange;
		private object tag;
		private TextRangeTrackingModes? trackingModes;
		private ITextViewLine viewLine;

		#region Abstract Members

		/// <summary>
		/// Gets or sets the location of the adornment.
		/// </summary>
		public abstract Point Location { get; set; }

		/// <summary>
		/// Gets the size of the adornment.
		/// </summary>
		public abstract Size Size { get; }

		/// <summary>
		/// Moves the adornment by the specified offsets.
		/// </summary>
		/// <param name="deltaX">The horizontal offset.</param>
		/// <param name="deltaY">The vertical offset.</param>
		public abstract void Translate(int deltaX, int deltaY);

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		/// <param name="tag">The tag.</param>
		/// <param name="textViewLine">The <see cref="ITextViewLine"/> that contains the adornment.</param>
		/// <param name="snapshotRange">The <see cref="TextSnapshotRange"/> that contains the adornment.</param>
		/// <param name="trackingModes">The <see cref="TextRangeTrackingModes"/> used to translate the <see cref="SnapshotRange" /> over time.</param>
		/// <param name="removedCallback">The callback that is fired when the adornment is removed.</param>
		protected SyntaxEditorCaretAdornment(object tag, ITextViewLine textViewLine, TextSnapshotRange? snapshotRange, TextRangeTrackingModes? trackingModes, Action<IAdornment> removedCallback)
		{
			this.Tag = tag;
			this.ViewLine = textViewLine;
			this.SnapshotRange = snapshotRange;
			this.TrackingModes = trackingModes;
			this.RemovedCallback = removedCallback;
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Translates the <see cref="SnapshotRange"/> to the specified snapshot.
		/// </summary>
		/// <param name="snapshot">The target <see cref="ITextSnapshot"/>.</param>
		internal void UpdateSnapshotRange(ITextSnapshot snapshot)
		{
			if (!this.SnapshotRange.HasValue)
				return;

			TextSnapshotRange range = this.SnapshotRange.Value;
			// When no tracking modes were given, the range expands at both edges, so text inserted
			// at either boundary becomes part of the adornment's range.
			this.SnapshotRange = range.TranslateTo(snapshot, this.TrackingModes ?? TextRangeTrackingModes.ExpandBothEdges);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the callback used to draw the adornment.
		/// </summary>
		public virtual DrawAdornmentCallback DrawCallback
		{
			// Returns null by default; derived classes override this when the adornment draws
			// itself.
			get { return null; }
		}

		/// <summary>
		/// Gets the callback that is fired when the adornment is removed.
		/// </summary>
		public Action<IAdornment> RemovedCallback
		{
			get { return removedCallback; }
			private set { removedCallback = value; }
		}

		/// <summary>
		/// Gets the snapshot range that contains the adornment.
		/// </summary>
		public TextSnapshotRange? SnapshotRange
		{
			get { return snapshotRange; }
			private set { snapshotRange = value; }
		}

		/// <summary>
		/// Gets the tag.
		/// </summary>
		public object Tag
		{
			get { return tag; }
			private set { tag = value; }
		}

		/// <summary>
		/// Gets the tracking modes used to translate the <see cref="SnapshotRange"/>.
		/// </summary>
		public TextRangeTrackingModes? TrackingModes
		{
			get { return trackingModes; }
			private set { trackingModes = value; }
		}

		/// <summary>
		/// Gets the view line that contains the adornment.
		/// </summary>
		public ITextViewLine ViewLine
		{
			get { return viewLine; }
			private set { viewLine = value; }
		}

		/// <summary>
		/// Gets the visual element of the adornment.
		/// </summary>
		public virtual IUIElement VisualElement
		{
			// Returns null by default; derived classes override this to supply a visual element.
			get { return null; }
		}

		#endregion

	}

}
