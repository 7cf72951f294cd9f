using System;
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Base for adornments that holds the tag, view line, optional snapshot range with its tracking
	/// modes, and removal callback. All are fixed at construction except the range, which
	/// TranslateTo replaces.
	/// </summary>
	internal abstract class AdornmentBase : IAdornment
	{
		public abstract Point Location { get; set; }

		public abstract Size Size { get; }

		public abstract void Translate(int deltaX, int deltaY);

		/// <summary>
		/// Any of these arguments may be null: a null snapshot range makes TranslateTo a no-op, and
		/// null tracking modes are replaced by a default there.
		/// </summary>
		protected AdornmentBase(object tag, ITextViewLine viewLine, TextSnapshotRange? snapshotRange, TextRangeTrackingModes? trackingModes, Action<IAdornment> removedCallback)
		{
			this.Tag = tag;
			this.ViewLine = viewLine;
			this.SnapshotRange = snapshotRange;
			this.TrackingModes = trackingModes;
			this.RemovedCallback = removedCallback;
		}

		/// <summary>
		/// Moves the stored range onto the given snapshot so it follows text changes, and stores
		/// the translated range in place of the old one.
		/// </summary>
		internal void TranslateTo(ITextSnapshot snapshot)
		{
			TextSnapshotRange? snapshotRange = this.SnapshotRange;
			if (!snapshotRange.HasValue)
			{
				return;
			}
			TextSnapshotRange range = snapshotRange.Value;
			// When TrackingModes is null, ExpandBothEdges is used for the translation.
			this.SnapshotRange = range.TranslateTo(snapshot, this.TrackingModes ?? TextRangeTrackingModes.ExpandBothEdges);
		}

		/// <summary>
		/// Returns null unless a subclass overrides it.
		/// </summary>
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

		/// <summary>
		/// Returns null unless a subclass overrides it.
		/// </summary>
		public virtual IUIElement VisualElement
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// HasNoInstance and GetInstance only read the shared static field; neither method assigns
		/// it.
		/// </summary>
		internal static bool HasNoInstance()
		{
			return AdornmentBase.instance == null;
		}

		internal static AdornmentBase GetInstance()
		{
			return AdornmentBase.instance;
		}

		private Action<IAdornment> removedCallback;

		private TextSnapshotRange? snapshotRange;

		private object tag;

		private TextRangeTrackingModes? trackingModes;

		private ITextViewLine viewLine;

		private static AdornmentBase instance;
	}
}
