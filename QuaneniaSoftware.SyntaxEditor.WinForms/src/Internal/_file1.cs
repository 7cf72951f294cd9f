/*
 * Holds two editor helpers. The width cache remembers up to 20 of the widest rendered lines,
 * matched by snapshot line start offset, so the widest width can be read without measuring every
 * line. Callers feed it lines through UpdateLines and call TranslateTo when the snapshot changes.
 * The scheduler keeps keyed callbacks, each started with a millisecond delay, and drives them all
 * from one Windows Forms timer whose interval Process recomputes after every start, stop or tick.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal;

internal class TextViewLineWidthCache
{
	/// <summary>
	/// Only the first count slots are live, and they are in no particular order.
	/// </summary>
	private TextViewLineWidthCache.LineWidthEntry[] entries;

	private int count;

	/// <summary>
	/// Widest width among live entries; int.MaxValue means unknown and makes MaxWidth rescan.
	/// </summary>
	private int maxWidth;

	/// <summary>
	/// Moves the last live entry into the hole, so order is not kept; removing the widest entry
	/// invalidates the cached maximum.
	/// </summary>
	private void RemoveAt(int index)
	{
		if (entries[index].Width == maxWidth)
		{
			maxWidth = int.MaxValue;
		}
		if (index < count - 1)
		{
			entries[index] = entries[count - 1];
		}
		count--;
	}

	private void UpdateLine(ITextViewLine viewLine)
	{
		int width = viewLine.Size.Width;
		// While maxWidth is the int.MaxValue sentinel no width exceeds it, so it stays unknown
		// until MaxWidth rescans.
		if (width > maxWidth)
		{
			maxWidth = width;
		}
		ITextSnapshotLine startLine = viewLine.SnapshotRange.StartLine;
		for (int i = 0; i < count; i++)
		{
			TextViewLineWidthCache.LineWidthEntry entry = entries[i];
			// A line already cached is updated in place rather than added twice.
			if (entry.SnapshotLine.StartOffset != startLine.StartOffset)
			{
				continue;
			}
			// If the widest line shrank, another entry may now be widest, so the maximum is reset
			// for rescan.
			if (entry.Width == maxWidth && width < maxWidth)
			{
				maxWidth = int.MaxValue;
			}
			entry.Width = width;
			return;
		}
		if (count < 20)
		{
			entries[count++] = new TextViewLineWidthCache.LineWidthEntry(startLine, width);
			return;
		}
		// When full, the narrowest entry is replaced only if the new line is wider; with smallest
		// width 10, a width 15 line evicts it but a width 8 line is dropped.
		int smallestWidth = int.MaxValue;
		int smallestIndex = 0;
		for (int j = 0; j < count; j++)
		{
			TextViewLineWidthCache.LineWidthEntry entry = entries[j];
			if (entry.Width < smallestWidth)
			{
				smallestIndex = j;
				smallestWidth = entry.Width;
			}
		}
		if (width > smallestWidth)
		{
			entries[smallestIndex] = new TextViewLineWidthCache.LineWidthEntry(startLine, width);
		}
	}

	public void Clear()
	{
		count = 0;
		maxWidth = int.MaxValue;
	}

	public int MaxWidth
	{
		get
		{
			// Lazy rescan over live entries; with none cached the result is 0.
			if (maxWidth == int.MaxValue)
			{
				maxWidth = 0;
				for (int i = 0; i < count; i++)
				{
					maxWidth = Math.Max(maxWidth, entries[i].Width);
				}
			}
			return maxWidth;
		}
	}

	public void TranslateTo(ITextSnapshot oldSnapshot, ITextSnapshot newSnapshot)
	{
		if (count <= 0)
		{
			return;
		}
		// Entries from another document cannot be translated, so the cache empties.
		if (oldSnapshot.Document != newSnapshot.Document)
		{
			Clear();
			return;
		}
		for (int i = 0; i < count; i++)
		{
			TextViewLineWidthCache.LineWidthEntry entry = entries[i];
			// A line whose range collapses to zero length counts as deleted.
			TextSnapshotRange textSnapshotRange = entry.SnapshotLine.SnapshotRange.TranslateTo(newSnapshot, TextRangeTrackingModes.DeleteWhenZeroLength);
			if (textSnapshotRange.IsDeleted)
			{
				RemoveAt(i);
				// RemoveAt moved the last entry into slot i, so that slot is checked again.
				i--;
			}
			else
			{
				entry.SnapshotLine = textSnapshotRange.StartLine;
			}
		}
	}

	public void UpdateLines(IList<ITextViewLine> viewLines)
	{
		if (viewLines != null)
		{
			foreach (ITextViewLine item in viewLines)
			{
				UpdateLine(item);
			}
		}
	}

	public TextViewLineWidthCache()
	{
		entries = new TextViewLineWidthCache.LineWidthEntry[20];
		maxWidth = int.MaxValue;
	}

	private class LineWidthEntry
	{
		private int width;

		private ITextSnapshotLine snapshotLine;

		public LineWidthEntry(ITextSnapshotLine snapshotLine, int width)
		{
			if (snapshotLine == null)
			{
				throw new ArgumentNullException(nameof(snapshotLine));
			}
			SnapshotLine = snapshotLine;
			Width = width;
		}

		public int Width
		{
			get
			{
				return width;
			}
			set
			{
				width = value;
			}
		}

		public ITextSnapshotLine SnapshotLine
		{
			get
			{
				return snapshotLine;
			}
			set
			{
				snapshotLine = value;
			}
		}
	}
}

internal class DelayedActionScheduler
{
	/// <summary>
	/// A Windows Forms timer, so ticks and callbacks run on the thread pumping messages.
	/// </summary>
	private System.Windows.Forms.Timer timer;

	private bool isProcessing;

	/// <summary>
	/// Set when Process is entered while already running; asks for a follow-up run within 50 ms.
	/// </summary>
	private bool isProcessPending;

	private object syncRoot;

	private List<DelayedActionScheduler.ScheduledAction> items;

	public DelayedActionScheduler()
	{
		syncRoot = new object();
		items = new List<DelayedActionScheduler.ScheduledAction>();
		CreateTimer();
	}

	private void CreateTimer()
	{
		timer = new System.Windows.Forms.Timer();
		timer.Tick += OnTimerTick;
	}

	/// <summary>
	/// Disables the item first so the timer is rescheduled, then drops it from the list under the
	/// lock.
	/// </summary>
	private void Remove(DelayedActionScheduler.ScheduledAction item)
	{
		Stop(item);
		object obj = syncRoot;
		bool lockTaken = false;
		try
		{
			Monitor.Enter(obj, ref lockTaken);
			int index = items.IndexOf(item);
			if (index != -1)
			{
				items.RemoveAt(index);
			}
		}
		finally
		{
			if (lockTaken)
			{
				Monitor.Exit(obj);
			}
		}
	}

	private void OnTimerTick(object sender, EventArgs e)
	{
		Process();
	}

	private void Process()
	{
		// Start and Stop call Process, and callbacks may call them; this flag stops reentrant
		// runs, which ask the outer run for another run soon.
		if (isProcessing)
		{
			isProcessPending = true;
			return;
		}
		try
		{
			isProcessing = true;
			isProcessPending = false;
			int nextInterval = int.MaxValue;
			object obj = syncRoot;
			bool lockTaken = false;
			try
			{
				Monitor.Enter(obj, ref lockTaken);
				for (int i = items.Count - 1; i >= 0; i--)
				{
					// A callback can destroy items, shrinking the list under this thread's
					// already-held lock, so the index is rechecked.
					if (i >= items.Count)
					{
						continue;
					}
					DelayedActionScheduler.ScheduledAction item = items[i];
					if (!item.IsEnabled)
					{
						continue;
					}
					int elapsed = (int)DateTime.Now.Subtract(item.StartTime).TotalMilliseconds;
					if (elapsed >= item.Timeout)
					{
						// Zeroing Timeout disables the item before its callback runs, so each
						// Start fires once; a callback that calls Start again re-enables it with a
						// new StartTime, which the recomputed elapsed uses.
						item.Timeout = 0;
						item.Callback.Invoke();
						if (!item.IsEnabled)
						{
							continue;
						}
						elapsed = (int)DateTime.Now.Subtract(item.StartTime).TotalMilliseconds;
					}
					// Remaining time is at least 50 ms: timeout 1000 after 980 ms gives 50, after
					// 200 ms gives 800; the smallest across items becomes the timer interval.
					int remaining = Math.Max(50, item.Timeout - elapsed);
					nextInterval = Math.Min(nextInterval, remaining);
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(obj);
				}
			}
			// A callback may have started an item the loop already passed.
			if (isProcessPending)
			{
				nextInterval = Math.Min(nextInterval, 50);
			}
			// With no enabled items nextInterval stays int.MaxValue and the timer stops.
			if (nextInterval > 0 && nextInterval != int.MaxValue)
			{
				timer.Interval = nextInterval;
				if (!timer.Enabled)
				{
					timer.Start();
				}
			}
			else if (timer.Enabled)
			{
				timer.Stop();
			}
		}
		finally
		{
			isProcessing = false;
		}
	}

	private void Start(DelayedActionScheduler.ScheduledAction item, int timeout)
	{
		Stop(item);
		// Delays are capped at 32767 ms; a timeout of 0 or less leaves the item disabled.
		item.Timeout = Math.Min(32767, timeout);
		item.StartTime = DateTime.Now;
		Process();
	}

	private void Stop(DelayedActionScheduler.ScheduledAction item)
	{
		if (!item.IsEnabled)
		{
			return;
		}
		item.Timeout = 0;
		Process();
	}

	/// <summary>
	/// New items have Timeout 0, so they stay idle until Start.
	/// </summary>
	public QQm Create(string key, Action callback)
	{
		DelayedActionScheduler.ScheduledAction item = new DelayedActionScheduler.ScheduledAction(this, key, callback);
		object obj = syncRoot;
		bool lockTaken = false;
		try
		{
			Monitor.Enter(obj, ref lockTaken);
			items.Add(item);
		}
		finally
		{
			if (lockTaken)
			{
				Monitor.Exit(obj);
			}
		}
		return item;
	}

	private class ScheduledAction : QQm, IKeyedObject
	{
		private DelayedActionScheduler owner;

		private int timeout;

		private string key;

		private DateTime startTime;

		private Action callback;

		public ScheduledAction(DelayedActionScheduler owner, string key, Action callback)
		{
			if (owner == null)
			{
				throw new ArgumentNullException("parent");
			}
			if (callback == null)
			{
				throw new ArgumentNullException("timeout");
			}
			this.owner = owner;
			Key = key;
			Callback = callback;
		}

		public void Destroy()
		{
			// Clearing owner makes IsEnabled false and Start and Stop no-ops; a second Destroy
			// does nothing.
			if (owner != null)
			{
				owner.Remove(this);
				owner = null;
				Callback = null;
			}
		}

		public int Timeout
		{
			get
			{
				return timeout;
			}
			set
			{
				timeout = value;
			}
		}

		public bool IsEnabled
		{
			get
			{
				if (owner != null)
				{
					return Timeout > 0;
				}
				return false;
			}
		}

		public string Key
		{
			get
			{
				return key;
			}
			private set
			{
				key = value;
			}
		}

		public void Start(int timeout)
		{
			if (owner != null)
			{
				owner.Start(this, timeout);
			}
		}

		public DateTime StartTime
		{
			get
			{
				return startTime;
			}
			set
			{
				startTime = value;
			}
		}

		public void Stop()
		{
			if (owner != null)
			{
				owner.Stop(this);
			}
		}

		public Action Callback
		{
			get
			{
				return callback;
			}
			private set
			{
				callback = value;
			}
		}
	}
}
