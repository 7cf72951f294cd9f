namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	using System;
	using System.Drawing.Design;
	using System.Windows.Forms;

	/// <summary>
	/// Implements container for information about a tabbed MDI window drag gesture.
	/// </summary>
	internal class TabbedMdiWindowDragInfo : IDisposable
	{
		/// <summary>
		/// Cursors are owned by this object and released in Dispose.
		/// </summary>
		private Cursor dragMoveCursor;
		private Cursor dragNoneCursor;
		private TabbedMdiContainer dropTarget;
		private bool dropTargetCreateAdjacent;
		private Orientation dropTargetCreateOrientation;
		private bool dropTargetFound;
		private bool isDragging;
		private int dragStartDeviceDpi;

		/// <summary>
		/// Initializes a new instance of the <see cref="TabbedMdiWindowDragInfo"/> class.
		/// </summary>
		internal TabbedMdiWindowDragInfo()
		{
			// Load the cursors
			this.dragMoveCursor = QuaneniaSoftware.Products.Shared.AssemblyInfo.Instance.GetCursor(QuaneniaSoftware.Products.Shared.CursorResource.DocumenGroupMoveCursor);
			// Loaded once per instance, so each drag-info instance must be disposed.
			this.dragNoneCursor = QuaneniaSoftware.Products.Shared.AssemblyInfo.Instance.GetCursor(QuaneniaSoftware.Products.Shared.CursorResource.DocumentGroupNoneCursor);
		}

		/// <summary>
		/// Gets or sets the DPI for the device that started the drag operation.
		/// </summary>
		/// <value>The DPI for the device that started the drag operation.</value>
		internal int DragStartDeviceDpi
		{
			get { return this.dragStartDeviceDpi; }
			set { this.dragStartDeviceDpi = value; }
		}
		
		/// <summary>
		/// Gets the cursor to display during a drag operation when over a document group that will cause the document group to move.
		/// </summary>
		/// <value>The cursor to display during a drag operation when over a document group that will cause the document group to move.</value>
		internal Cursor DocumentDragMoveCursor
		{
			get { return this.dragMoveCursor; }
		}
		
		/// <summary>
		/// Gets the cursor to display during a drag operation when over a document group that won't cause any document to move.
		/// </summary>
		/// <value>The cursor to display during a drag operation when over a document group that won't cause any document to move.</value>
		internal Cursor DocumentDragNoneCursor
		{
			get { return this.dragNoneCursor; }
		}
		
		/// <summary>
		/// Gets or sets the <see cref="TabbedMdiContainer"/> under the mouse during the drag.
		/// <para>Requires <c>DropTargetFound</c> to be set to <c>true</c> to take effect.</para>
		/// </summary>
		/// <value>The <see cref="TabbedMdiContainer"/> under the mouse during the drag.</value>
		internal TabbedMdiContainer DropTarget
		{
			get { return this.dropTarget; }
			set 
			{ 
				// A value set here can be cleared by setting DropTargetFound to false.
				this.dropTarget = value; 
			}
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether a dragged tabbed MDI window should create a new group adjacent to this one.
		/// <para>Requires <c>DropTargetFound</c> and <c>DropTargetCreateOrientation</c> to be set to valid values to take effect.</para>
		/// </summary>
		/// <value><c>true</c> if the dragged tabbed MDI window should create a new document group adjacent to this one; otherwise, <c>false</c>.</value>
		internal bool DropTargetCreateAdjacent
		{
			get { return this.dropTargetCreateAdjacent; }
			set { this.dropTargetCreateAdjacent = value; }
		}
		
		/// <summary>
		/// Gets or sets the orientation used if a dragged tabbed MDI window should create a new group adjacent to this one.
		/// <para>Requires <c>DropTargetFound</c> and <c>DropTargetCreateAdjacent</c> to be set to valid values to take effect.</para>
		/// </summary>
		/// <value>The orientation used if a dragged tabbed MDI window should create a new group adjacent to this one.</value>
		internal Orientation DropTargetCreateOrientation
		{
			get { return this.dropTargetCreateOrientation; }
			set { this.dropTargetCreateOrientation = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether a drop target was found.
		/// </summary>
		/// <value><c>true</c> if a drop target was found; otherwise, <c>false</c>.</value>
		internal bool DropTargetFound
		{
			get { return this.dropTargetFound; }
			set
			{
				this.dropTargetFound = value;
				// Resetting found to false also clears the target, so a stale container isn't kept
				// after the mouse leaves it.
				if (!this.dropTargetFound)
					this.dropTarget = null;
			}
		}

		/// <summary>
		/// Gets a value indicating whether a drag operation is occurring.  This is used to prevent re-entrance.
		/// </summary>
		/// <value><c>true</c> if a drag operation is occurring; otherwise, <c>false</c>.</value>
		internal bool IsDragging
		{
			get { return this.isDragging; }
			// The caller has to set and clear this itself; nothing here resets it.
			set { this.isDragging = value; }
		}

		/// <summary>
		/// Performs tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			// Dispose of the drag cursors
			this.dropTarget = null;
			// A second Dispose call throws NullReferenceException, because the cursors are set to
			// null.
			this.dragMoveCursor.Dispose();
			this.dragMoveCursor = null;
			this.dragNoneCursor.Dispose();
			this.dragNoneCursor = null;
		}
	}
}
