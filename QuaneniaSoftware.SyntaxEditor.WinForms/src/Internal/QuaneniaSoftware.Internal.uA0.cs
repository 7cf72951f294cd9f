/*
 * Defines an abstract base for editor adornments that stores what every adornment shares: a tag,
 * its view line, an optional snapshot range with tracking modes, and a removal callback.
 * Subclasses supply location, size and translation. The constructor sets these values once, and
 * the private setters keep them from being reassigned outside this class. A static field holds one
 * shared instance, which two static helpers read.
 */
using System;
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;

namespace QuaneniaSoftware.Internal;

internal abstract class AdornmentBase : IAdornment
{
	private Action<IAdornment> removedCallback;

	private TextSnapshotRange? snapshotRange;

	private object tag;

	private TextRangeTrackingModes? trackingModes;

	private ITextViewLine viewLine;

	/// <summary>
	/// Shared by all adornments; HasNoCurrent and GetCurrent only read it.
	/// </summary>
	internal static AdornmentBase current;

	public abstract Point Location { get; set; }

	public abstract Size Size { get; }

	/// <summary>
	/// Both this and VisualElement return null unless a subclass overrides them.
	/// </summary>
	public virtual DrawAdornmentCallback DrawCallback => null;

	public Action<IAdornment> RemovedCallback
	{
		get
		{
			return removedCallback;
		}
		private set
		{
			removedCallback = value;
		}
	}

	public TextSnapshotRange? SnapshotRange
	{
		get
		{
			return snapshotRange;
		}
		private set
		{
			snapshotRange = value;
		}
	}

	public object Tag
	{
		get
		{
			return tag;
		}
		private set
		{
			tag = value;
		}
	}

	public TextRangeTrackingModes? TrackingModes
	{
		get
		{
			return trackingModes;
		}
		private set
		{
			trackingModes = value;
		}
	}

	public ITextViewLine ViewLine
	{
		get
		{
			return viewLine;
		}
		private set
		{
			viewLine = value;
		}
	}

	public virtual IUIElement VisualElement => null;

	protected AdornmentBase(object tag, ITextViewLine viewLine, TextSnapshotRange? snapshotRange, TextRangeTrackingModes? trackingModes, Action<IAdornment> removedCallback)
	{
		Tag = tag;
		ViewLine = viewLine;
		SnapshotRange = snapshotRange;
		TrackingModes = trackingModes;
		RemovedCallback = removedCallback;
	}

	internal void TranslateToSnapshot(ITextSnapshot snapshot)
	{
		// The loop body runs at most once because of the break, so it acts as an if; an adornment
		// without a range stays unchanged.
		while (SnapshotRange.HasValue)
		{
			TextSnapshotRange valueOrDefault = SnapshotRange.GetValueOrDefault();
			// With no tracking modes given, the range expands at both edges when it is translated.
			SnapshotRange = valueOrDefault.TranslateTo(snapshot, TrackingModes.GetValueOrDefault(TextRangeTrackingModes.ExpandBothEdges));
			break;
		}
	}

	public abstract void Translate(int deltaX, int deltaY);

	internal static bool HasNoCurrent()
	{
		return current == null;
	}

	internal static AdornmentBase GetCurrent()
	{
		return current;
	}
}
