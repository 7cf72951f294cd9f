using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Provides a base implementation of <see cref="IAdornment"/>.
	/// </summary>
	internal abstract class e2J : QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.IAdornment
	{
		// Fields
		private Action<IAdornment> removedCallback;
		private TextSnapshotRange? snapshotRange;
		private object tag;
		private TextRangeTrackingModes? trackingModes;
		private ITextViewLine viewLine;

		// Properties
		/// <summary>
		/// Gets or sets the location of the adornment in the text area view.
		/// </summary>
		/// <returns>A <see cref="System.Drawing.Point"/> that represents the location of the adornment.</returns>
		public abstract Point Location
		{
			get;
			set;
		}

		public virtual DrawAdornmentCallback DrawCallback
		{
			get
			{
				return null;
			}
		}

		public Action<IAdornment> RemovedCallback
		{
			get
			{
				return this.removedCallback;
			}
			private set
			{
				this.removedCallback = value;
			}
		}

		/// <summary>
		/// Null when the adornment is not tied to text; such adornments are never moved by snapshot
		/// translation.
		/// </summary>
		public TextSnapshotRange? SnapshotRange
		{
			get
			{
				return this.snapshotRange;
			}
			private set
			{
				this.snapshotRange = value;
			}
		}

		/// <summary>
		/// Gets the size of the adornment.
		/// </summary>
		/// <returns>A <see cref="System.Drawing.Size"/> that represents the size of the adornment.</returns>
		public abstract Size Size
		{
			get;
		}

		public object Tag
		{
			get
			{
				return this.tag;
			}
			private set
			{
				this.tag = value;
			}
		}

		public TextRangeTrackingModes? TrackingModes
		{
			get
			{
				return this.trackingModes;
			}
			private set
			{
				this.trackingModes = value;
			}
		}

		/// <summary>
		/// Gets a reference to the <see cref="ITextViewLine"/> used to draw the adornment.
		/// </summary>
		/// <returns>The <see cref="ITextViewLine"/> used to draw the adornment.</returns>
		public ITextViewLine ViewLine
		{
			get
			{
				return this.viewLine;
			}
			private set
			{
				this.viewLine = value;
			}
		}

		public virtual IUIElement VisualElement
		{
			get
			{
				return null;
			}
		}

		// Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="e2J"/> class.
		/// </summary>
		/// <param name="tag">An arbitrary object associated with the adornment.</param>
		/// <param name="viewLine">A reference to the <see cref="ITextViewLine"/> used to position and draw the adornment's content.</param>
		/// <param name="snapshotRange">The associated <see cref="TextSnapshotRange"/>.</param>
		/// <param name="trackingModes">The adornment location tracking modes.</param>
		/// <param name="removedCallback">The callback to invoke when the adornment is removed.</param>
		protected e2J(object tag, ITextViewLine viewLine, TextSnapshotRange? snapshotRange, TextRangeTrackingModes? trackingModes, Action<IAdornment> removedCallback)
		{
			this.Tag = tag;
			this.ViewLine = viewLine;
			this.SnapshotRange = snapshotRange;
			this.TrackingModes = trackingModes;
			this.RemovedCallback = removedCallback;
		}

		// Methods
		internal void Translate(ITextSnapshot snapshot)
		{
			if (!SnapshotRange.HasValue)
				return;

            // Without explicit tracking modes the range grows at both edges, so text inserted at
            // either boundary becomes part of the range.
            SnapshotRange = SnapshotRange.Value.TranslateTo(snapshot, TrackingModes ?? TextRangeTrackingModes.ExpandBothEdges);
        }

        /// <summary>
        /// Translates the adornment by the specified horizontal and vertical deltas.
        /// </summary>
        /// <param name="dx">The horizontal (x-axis) factor by which to translate the adornment.</param>
        /// <param name="dy">The vertical (y-axis) factor by which to translate the adornment.</param>
        public abstract void Translate(int dx, int dy);
	}

}
