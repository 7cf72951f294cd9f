using System;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	/// <summary>
	/// Stores the result of a BarCommand.Sync command.
	/// </summary>
	internal class BarCommandSyncResult
	{
		/// <summary>
		/// Each count is set from outside; this class holds no rule tying the three together.
		/// </summary>
		private Int32 alreadySyncedCount;
		private Int32 syncedCount;
		private Int32 unsyncedCount;

		/// <summary>
		/// Gets or sets the number of times the call to Sync found a link in its opposite panel.
		/// </summary>
		internal Int32 AlreadySyncedCount
		{
			get
			{
				return this.alreadySyncedCount;
			}
			set
			{
				this.alreadySyncedCount = value;
			}
		}

		/// <summary>
		/// Gets or sets the number of times the call to Sync updated a link in its opposite panel.
		/// </summary>
		internal Int32 SyncedCount
		{
			get
			{
				return this.syncedCount;
			}
			set
			{
				this.syncedCount = value;
			}
		}

		/// <summary>
		/// Gets or sets the number of times the call to Sync did not find a link in its opposite panel.
		/// </summary>
		internal Int32 UnsyncedCount
		{
			get
			{
				return this.unsyncedCount;
			}
			set
			{
				this.unsyncedCount = value;
			}
		}
	}
}
