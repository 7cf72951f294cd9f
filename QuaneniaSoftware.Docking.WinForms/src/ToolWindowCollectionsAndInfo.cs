/*
 * Supports a docking tool window container and the dragging of its tool windows. A control
 * collection limits which child controls the container takes and keeps its logical tree in step. A
 * collection of tool windows stays bound to its owning container. ToolWindowDockedStateInfo.Update
 * records where a tool window sits among its neighbours, Serialize writes that record as
 * attributes and child elements of an element the caller has opened, and Deserialize reads the
 * same shape back. ToolWindowDragInfo captures permissions and pointer geometry once when a drag
 * begins, and the drag logic then reads and adjusts it until it is disposed.
 */
using QuaneniaSoftware.UI.WinForms;
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {

	/// <summary>
	/// Control collection for a ToolWindowContainer that takes only TabStrip and ToolWindow
	/// children; tool windows are routed through the container's own add and remove methods, and
	/// tab strips go straight to the logical tree and the base collection.
	/// </summary>
	internal class ToolWindowContainerControlCollection : Control.ControlCollection {

		private ToolWindowContainer myToolWindowContainer;

		internal ToolWindowContainerControlCollection(ToolWindowContainer toolWindowContainer) : base(toolWindowContainer) {this.myToolWindowContainer = toolWindowContainer; }
		/// <summary>
		/// The logical child is added only when absent, so a repeated call adds no duplicate
		/// logical entry; the base add runs every time.
		/// </summary>
		internal void AddInternal(Control value) { if (!(((ILogicalTreeNode) this.myToolWindowContainer).Children.Contains(value))) { ((ILogicalTreeNode) this.myToolWindowContainer).Children.Add(value); } base.Add(value); }
		/// <summary>
		/// The logical child is removed only when present; the base remove runs every time.
		/// </summary>
		internal void RemoveInternal(Control value) { if (((ILogicalTreeNode) this.myToolWindowContainer).Children.Contains(value)) { ((ILogicalTreeNode) this.myToolWindowContainer).Children.Remove(value); } base.Remove(value); }
		/// <summary>
		/// Any control other than a TabStrip or a ToolWindow throws ArgumentException; a ToolWindow
		/// goes to AddToolWindow rather than being added directly, so the container decides how it
		/// is hosted.
		/// </summary>
		public override void Add(Control value) { if (!(value is TabStrip || value is ToolWindow)) { throw new ArgumentException("TabStrip instances cannot be explicitly added to the ToolWindowContainer container control."); } else if (value is ToolWindow) { this.myToolWindowContainer.AddToolWindow((ToolWindow) value); } else { AddInternal(value); } }
		/// <summary>
		/// Same split as Add: other controls throw, a ToolWindow goes through RemoveToolWindow, and
		/// a TabStrip is removed directly.
		/// </summary>
		public override void Remove(Control value) { if (!(value is TabStrip || value is ToolWindow)) { throw new ArgumentException("ToolWindow instances must be removed via the ToolWindowContainer control's ToolWindows collection."); } else if (value is ToolWindow) { this.myToolWindowContainer.RemoveToolWindow((ToolWindow) value); } else { RemoveInternal(value); } }
		/// <summary>
		/// Hidden from the property grid and left out of designer-generated code.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ToolWindowContainer ToolWindowContainer { get { return this.myToolWindowContainer; } }
	}

	/// <summary>
	/// Designer code generation for this collection uses the CodeDom serializer type named here
	/// from the design assembly.
	/// </summary>
	[DesignerSerializer(@"QuaneniaSoftware.Products.Docking.Design.Serialization.ToolWindowContainerToolWindowCollectionCodeDomSerializer, QuaneniaSoftware.Docking.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
	public class ToolWindowContainerToolWindowCollection : ToolWindowCollection {

		private ToolWindowContainer myToolWindowContainer;

		/// <summary>
		/// The constructor is internal, so only library code creates a collection and binds it to
		/// its container.
		/// </summary>
		internal ToolWindowContainerToolWindowCollection(ToolWindowContainer toolWindowContainer) { this.myToolWindowContainer = toolWindowContainer; }
		internal ToolWindowContainer ToolWindowContainer { get { return this.myToolWindowContainer; } }
	}

	/// <summary>
	/// Records a tool window's placement: guids of siblings before and after it in its container,
	/// entries for tool windows in neighbouring dock containers that dock against it, its root dock
	/// side, and whether it shares its container.
	/// </summary>
	internal class ToolWindowDockedStateInfo {

		/// <summary>
		/// Guids of siblings with a lower index in the same container, as added by Update.
		/// </summary>
		private StringCollection myAttachedToAfter;
		/// <summary>
		/// Guids of siblings with a higher index; written and read as the attachedTo element.
		/// </summary>
		private StringCollection myAttachedToBefore;
		/// <summary>
		/// Holds DockedByInfo entries, which updateDockContainerAsDockedBy keeps to one per tool
		/// window guid.
		/// </summary>
		private ArrayList myDockedBy;
		private bool myIsAttached;
		/// <summary>
		/// When false, rootDock is neither written nor read, and Update clears all three lists
		/// before recording.
		/// </summary>
		private bool myIsInHostContainerControl;
		private DockStyle myRootDock;

		public ToolWindowDockedStateInfo(bool isInHostContainerControl) {
			this.myIsInHostContainerControl = isInHostContainerControl;
			initialize();
		}

		internal StringCollection AttachedToAfter { get { return this.myAttachedToAfter; } }
		internal StringCollection AttachedToBefore { get { return this.myAttachedToBefore; } }
		/// <summary>
		/// Expects the reader on the element Serialize wrote into, and discards earlier contents
		/// first. If isAttached is missing, or rootDock is missing when hosted, the parse calls
		/// throw.
		/// </summary>
		internal void Deserialize(XmlTextReader reader) {
			initialize();

			// Read RootDock
			if (this.myIsInHostContainerControl) {
				this.myRootDock = (DockStyle) Enum.Parse(typeof(DockStyle), reader.GetAttribute("rootDock"), true);
			}

			// Read IsAttached
			this.myIsAttached = bool.Parse(reader.GetAttribute("isAttached"));

			// For performance reasons, ignore empty DockedStateInfo elements
			if (!(reader.IsEmptyElement)) {
				// Children sit deeper than this depth, so the loop stops at the element's end tag
				// and leaves the reader there.
				int parentDepth = reader.Depth;
				reader.Read(); // Next element
				while ((!reader.EOF) && (reader.Depth > parentDepth)) {
					if (reader.NodeType == XmlNodeType.Element) {
						switch (reader.Name) {
							case "attachedTo":
								 // The attachedTo element fills AttachedToBefore, matching the
								 // name Serialize uses for that list.
								 this.myAttachedToBefore.Add(reader.GetAttribute("guid"));
								break;
							case "attachedToAfter":
								this.myAttachedToAfter.Add(reader.GetAttribute("guid"));
								break;
							case "dockedBy":
								DockedByInfo info = new DockedByInfo();
								info.Guid = reader.GetAttribute("guid");
								// Enum names are matched without regard to case.
								info.RootDock = (DockStyle) Enum.Parse(typeof(DockStyle), reader.GetAttribute("rootDock"), true);
								info.DockOperationType = (DockOperationType) Enum.Parse(typeof(DockOperationType), reader.GetAttribute("dockOperationType"), true);
								info.IsTopMost = bool.Parse(reader.GetAttribute("isTopMost"));
								this.myDockedBy.Add(info);
								break;
						}
					}
					reader.Read(); // Next element
				}
			}
		}
		internal ArrayList DockedBy { get { return this.myDockedBy; } }
		internal bool IsAttached { get { return this.myIsAttached; } set { this.myIsAttached = value; } }
		/// <summary>
		/// Prunes a list of guids, either a StringCollection of guid strings or an ArrayList of
		/// DockedByInfo. An entry is dropped when the dock manager has no tool window with that
		/// guid, or when that tool window is active and in the TabbedDocument state. The loop runs
		/// backwards so RemoveAt does not shift entries still to be visited.
		/// </summary>
		private void removeInvalidToolWindowDockInfo(DockManager dockManager, IList guidList, bool clear) {
			// If clear is true, just clear the list
			if (clear) {
				guidList.Clear();
				return;
			}
			
			// Remove invalid attachments
			for (int i = guidList.Count - 1; i >= 0; i--) {
				// Any list that is not a StringCollection is cast to DockedByInfo, so other
				// element types would throw here.
				string guid = ((guidList is StringCollection) ? guidList[i].ToString() : ((DockedByInfo) guidList[i]).Guid);
				ToolWindow oToolWindow = dockManager.ToolWindows.GetToolWindowFromGuid(guid);
				if (oToolWindow == null) { // Remove attachment if tool window no longer exists
					guidList.RemoveAt(i);
				} else if (oToolWindow.Active) { // Remove attachment if active
					ToolWindowState eState = oToolWindow.State;
					switch (eState) {
						case ToolWindowState.TabbedDocument:
							guidList.RemoveAt(i); // Remove attachment if tool window is in a document state
							continue;
					}
				}
			}
		}
		/// <summary>
		/// Defaults: root dock Left, not attached, empty lists; the host-container flag is left
		/// unchanged.
		/// </summary>
		private void initialize() {
			this.myAttachedToBefore = new StringCollection();
			this.myRootDock = DockStyle.Left;
			this.myAttachedToAfter = new StringCollection();
			this.myIsAttached = false;
			this.myDockedBy = new ArrayList();
		}
		internal DockStyle RootDock { get { return this.myRootDock; } set { this.myRootDock = value; } }
		/// <summary>
		/// Writes only attributes and child elements, so the caller opens and closes the enclosing
		/// element. Booleans are written as True or False, which bool.Parse reads back in
		/// Deserialize.
		/// </summary>
		internal void Serialize(XmlTextWriter writer) {
			// Attributes
			if (this.myIsInHostContainerControl) {
				writer.WriteAttributeString("rootDock", this.myRootDock.ToString());
			}
			writer.WriteAttributeString("isAttached", this.myIsAttached.ToString());

			// Attached to
			foreach(string guid in this.myAttachedToBefore) {
				writer.WriteStartElement("attachedTo"); // ToolWindows guid
				writer.WriteAttributeString("guid", guid);
				writer.WriteEndElement();
			}

			// Attached to after
			foreach (string guid in this.myAttachedToAfter) {
				writer.WriteStartElement("attachedToAfter"); // ToolWindows guid
				writer.WriteAttributeString("guid", guid);
				writer.WriteEndElement();
			}

			// Docked by
			foreach (DockedByInfo info in this.myDockedBy) {
				writer.WriteStartElement("dockedBy");
				writer.WriteAttributeString("guid", info.Guid);
				writer.WriteAttributeString("rootDock", info.RootDock.ToString());
				writer.WriteAttributeString("dockOperationType", info.DockOperationType.ToString());
				writer.WriteAttributeString("isTopMost", info.IsTopMost.ToString());
				writer.WriteEndElement();
			}
		}
		/// <summary>
		/// Refreshes the record from the owner's current placement. Lists are pruned, or wholly
		/// cleared when the record is not in a host container control, the owner has no container,
		/// or the container's root dock differs from the recorded one. Existing guids are kept and
		/// only new ones added, so earlier valid neighbours stay recorded.
		/// </summary>
		internal void Update(ToolWindow ownerToolWindow) {
			// Clear if no docked state info exists or docking stated may have changed
			bool clearRootDock;
			if (this.myIsInHostContainerControl) {
				clearRootDock = ((ownerToolWindow.ToolWindowContainer == null) || (this.myRootDock != ownerToolWindow.ToolWindowContainer.RootDock));
			} else {
				clearRootDock = true;
			}
			// One flag decides clearing for all three lists.
			bool clearSideDock = clearRootDock;

			// Remove invalid docked by and docked before/after entries
			removeInvalidToolWindowDockInfo(ownerToolWindow.DockManager, this.myAttachedToBefore, clearSideDock);
			removeInvalidToolWindowDockInfo(ownerToolWindow.DockManager, this.myAttachedToAfter, clearSideDock);
			removeInvalidToolWindowDockInfo(ownerToolWindow.DockManager, this.myDockedBy, clearSideDock);

			// If no previous inner dock state information exists or recorded state may be wrong, reset and record dock state
			this.myIsAttached = false;
			// Attached means the container holds more than one tool window, the owner included.
			if (ownerToolWindow.ToolWindowContainer != null) {
				this.myRootDock = ownerToolWindow.ToolWindowContainer.RootDock;
				this.myIsAttached = (ownerToolWindow.ToolWindowContainer.ToolWindows.Count > 1);

				// Scan for and update siblings that share the same parent - recursively
				this.recursivelyUpdateSharedAncestor(ownerToolWindow.ToolWindowContainer);

				// Calculate the sibling before/after guids
				int index = ownerToolWindow.ToolWindowContainer.ToolWindows.IndexOf(ownerToolWindow);
				// Example: with A, B and C in the container and owner B at index 1, A goes to
				// AttachedToAfter and C to AttachedToBefore, while the owner itself at i equal to
				// index is skipped. The Contains checks keep each guid once.
				for (int i = 0; i < ownerToolWindow.ToolWindowContainer.ToolWindows.Count; i++) {
					ToolWindow innerToolWindow = ownerToolWindow.ToolWindowContainer.ToolWindows[i];
					if ((i < index) && (!(this.myAttachedToAfter.Contains(innerToolWindow.Guid)))) {
						this.myAttachedToAfter.Add(innerToolWindow.Guid);
					} else if ((i > index) && (!(this.myAttachedToBefore.Contains(innerToolWindow.Guid)))) {
						this.myAttachedToBefore.Add(innerToolWindow.Guid);
					}
				}
			}

		}

		/// <summary>
		/// Recursively scans and updates dock info for dock containers above this one with a shared orientation.
		/// </summary>
		private void recursivelyUpdateSharedAncestor(DockContainer dockContainer) {
			// Two cases. If the parent is a DockContainerContainer, its sibling containers are
			// recorded by side and the scan moves up one level. Otherwise the first
			// non-DockContainerContainer ancestor scans the controls after this container.
			Control parent = dockContainer.Parent;
			int index;
			DockContainer parentDockContainer;

			if (parent is DockContainerContainer) {
				DockContainerContainer dockContainerContainer = (DockContainerContainer) parent;
				index = dockContainerContainer.DockContainers.IndexOf(dockContainer);

				// Update dock containers before the siblingDockContainer
				for (int i = index - 1; i >= 0; i--) {
					// Example: in a vertical container holding X, Y and this container, X and Y
					// are recorded with attach side Bottom and not top-most.
					updateDockContainerAsDockedBy(dockContainerContainer.DockContainers[i], (dockContainerContainer.Orientation == Orientation.Vertical ? DockStyle.Bottom : DockStyle.Right), false);
				}

				// Update dock containers after the siblingDockContainer
				for (int i = (index + 1); i < dockContainerContainer.DockContainers.Count; i++) {
					// Siblings later in the list get Top in a vertical container and Left
					// otherwise.
					updateDockContainerAsDockedBy(dockContainerContainer.DockContainers[i], (dockContainerContainer.Orientation == Orientation.Vertical ? DockStyle.Top : DockStyle.Left), false);
				}

				// Recurse one level up
				recursivelyUpdateSharedAncestor(dockContainerContainer);
				// Returning here means the scan below runs only for the first ancestor that is not
				// a DockContainerContainer.
				return;
			}
			
			// Loop through docked open dock containers after window
			index = parent.Controls.IndexOf(dockContainer) + 1;
			while (index < parent.Controls.Count) {
				parentDockContainer = (parent.Controls[index] as DockContainer);
				if (parentDockContainer != null) {
					DockStyle eParentRootDockStyle = this.myRootDock;
					switch (eParentRootDockStyle) {
						case DockStyle.Left:
						case DockStyle.Top:
						case DockStyle.Right:
						case DockStyle.Bottom:
							DockStyle eParentDockStyle = parentDockContainer.Dock;
							switch (eParentDockStyle) {
								case DockStyle.Left:
								case DockStyle.Top:
								case DockStyle.Right:
								case DockStyle.Bottom:
									// Acts only when both the recorded root dock and the
									// neighbour's dock are edge sides. It is skipped when the root
									// dock equals the side GetOppositeDockStyle returns for the
									// neighbour; otherwise that side becomes the attach style,
									// marked top-most.
									if (eParentRootDockStyle != parentDockContainer.DockManager.GetOppositeDockStyle(parentDockContainer.Dock)) { // If the rootDock isn't shared, it doesn't matter if it is docked in opposite orientation
										updateDockContainerAsDockedBy(parentDockContainer, parentDockContainer.DockManager.GetOppositeDockStyle(parentDockContainer.Dock), true);
									}
									break;
							}
							break;
					}
				}

				index++;
			}
		}

		/// <summary>
		/// Updates information in the dock state to indicate the window is docked before the specified docked container.
		/// </summary>
		/// <param name="dockContainer">The <see cref="DockContainer"/> to update information for.</param>
		/// <param name="attachStyle">The UI indicator attach side chosen in the drag operation.</param>
		/// <param name="isTopMost">A value indicating whether this is the "TopMost" side.</param>
		private void updateDockContainerAsDockedBy(DockContainer dockContainer, DockStyle attachStyle, bool isTopMost) {
			// Every tool window the container holds is gathered into a temporary collection, and
			// each gets a fresh DockedByInfo replacing any earlier entry with the same guid.
			ToolWindowCollection collection = new ToolWindowCollection();
			dockContainer.AddToolWindowsToCollection(collection);
			foreach (ToolWindow toolWindow in collection) {
				// Remove previous entry
				for (int i = this.myDockedBy.Count - 1; i >= 0; i--) {
					if (((DockedByInfo) this.myDockedBy[i]).Guid == toolWindow.Guid) {
						this.myDockedBy.RemoveAt(i);
						// Stops after the first match from the end, which suffices while this
						// method keeps one entry per guid.
						break;
					}
				}

				// Add current value
				DockedByInfo info = new DockedByInfo();
				info.Guid = toolWindow.Guid;
				info.RootDock = dockContainer.Dock;
				// The second argument is true when the side is top-most or the container is not a
				// ToolWindowContainer, so plain sibling dock containers also pass true.
				info.DockOperationType = dockContainer.DockManager.GetDockOperationTypeFromDockStyle(attachStyle, (isTopMost || (!(dockContainer is ToolWindowContainer))));
				info.IsTopMost = isTopMost;
				this.myDockedBy.Add(info);
			}
		}

		#region DockedByInfo Private Class

		/// <summary>
		/// Plain record held in DockedBy: the docking tool window's guid, its container's dock, the
		/// derived operation type and the top-most flag.
		/// </summary>
		internal class DockedByInfo {
			internal string Guid;
			internal DockStyle RootDock;
			internal DockOperationType DockOperationType;
			internal bool IsTopMost;
		}

		#endregion
	}

	/// <summary>
	/// Snapshot for one tool window drag: permissions, sizes, start bounds and pointer offset are
	/// fixed at construction, while drop state changes during the drag. Dispose only releases the
	/// drop target.
	/// </summary>
	internal class ToolWindowDragInfo : IDisposable {
		private bool myIsDragging;
		private bool myIsInternalTabStripDrag;
		private bool myCanAttach;
		private bool myCanBecomeDocument;
		private bool myCanDockHostBottom;
		private bool myCanDockHostLeft;
		private bool myCanDockHostRight;
		private bool myCanDockHostTop;
		private bool myCanDrag;
		/// <summary>
		/// CanDrop starts true; every other permission comes from the constructor.
		/// </summary>
		private bool myCanDrop = true;
		private bool myCanFloat;
		private Size myDockedSize;
		private int myDragStartDeviceDpi;
		private DockOperationType myDockOperationType;
		private Rectangle myDragStartBounds;
		/// <summary>
		/// Cleared whenever DropTargetFound is set to false.
		/// </summary>
		private object myDropTarget;
		private bool myDropTargetFound;
		private Size myFloatingSize;
		private Rectangle myHostContainerInnerDockBounds;
		private Rectangle myHostContainerOuterDockBounds;
		private Rectangle myMouseDragBounds;
		/// <summary>
		/// Pointer position inside the dragged control as a fraction of its width and height,
		/// clamped to 0.02 to 0.98.
		/// </summary>
		private float myXOffsetPercentage;
		private float myYOffsetPercentage;

		internal ToolWindowDragInfo(bool isDesignMode, bool canDrag, bool canAttach, bool canBecomeDocument, bool canDockHostLeft, bool canDockHostTop, bool canDockHostRight, bool canDockHostBottom, bool canFloat, Size dockedSize, Size floatingSize, Rectangle dragStartBounds, Rectangle dragControlBounds, int dragStartDeviceDpi) {
			this.myCanDrag = canDrag;
			this.myCanAttach = canAttach;
			this.myCanBecomeDocument = canBecomeDocument;
			this.myCanDockHostLeft = canDockHostLeft;
			this.myCanDockHostTop = canDockHostTop;
			this.myCanDockHostRight = canDockHostRight;
			this.myCanDockHostBottom = canDockHostBottom;
			this.myCanFloat = canFloat;
			this.myDockedSize = dockedSize;
			this.myFloatingSize = floatingSize;
			this.myDragStartBounds = dragStartBounds;
			this.myDragStartDeviceDpi = dragStartDeviceDpi;

			// Design mode turns off becoming a document and floating, whatever the arguments say.
			if (isDesignMode) {
				this.myCanBecomeDocument = false;
				this.myCanFloat = false;
			}

			// A system drag-size rectangle centred on the pointer. Example: a 4 by 4 drag size at
			// (100, 100) becomes (98, 98, 4, 4).
			this.myMouseDragBounds = new Rectangle(Control.MousePosition, SystemInformation.DragSize);
			this.myMouseDragBounds.Offset(-this.myMouseDragBounds.Width / 2, -this.myMouseDragBounds.Height / 2);

			// Clamp to 2-98%
			this.myXOffsetPercentage = Math.Max(.02f, Math.Min(.98f, (float) (Control.MousePosition.X - dragControlBounds.Left) / (float) dragControlBounds.Width));
			// Example: a pointer 30 pixels into a 200-pixel-tall control gives 0.15, and a pointer
			// on the top edge gives 0, clamped up to 0.02.
			this.myYOffsetPercentage = Math.Max(.02f, Math.Min(.98f, (float) (Control.MousePosition.Y - dragControlBounds.Top) / (float) dragControlBounds.Height));
		}
		/// <summary>
		/// Fill, None and any other non-edge style return false.
		/// </summary>
		internal bool AllowHostSide(DockStyle dockStyle) { 
			switch (dockStyle) { 
				case DockStyle.Left: return this.myCanDockHostLeft; 
				case DockStyle.Top: return this.myCanDockHostTop; 
				case DockStyle.Right: return this.myCanDockHostRight; 
				case DockStyle.Bottom: return this.myCanDockHostBottom; 
				default: return false;
			}
		}
		internal bool CanAttach { get { return this.myCanAttach; } set { this.myCanAttach = value; } }
		internal bool CanBecomeDocument { get { return this.myCanBecomeDocument; } set { this.myCanBecomeDocument = value; } }
		internal bool CanDockHostBottom { get { return this.myCanDockHostBottom; } set { this.myCanDockHostBottom = value; } }
		internal bool CanDockHostLeft { get { return this.myCanDockHostLeft; } set { this.myCanDockHostLeft = value; } }
		internal bool CanDockHostRight { get { return this.myCanDockHostRight; } set { this.myCanDockHostRight = value; } }
		internal bool CanDockHostTop { get { return this.myCanDockHostTop; } set { this.myCanDockHostTop = value; } }
		internal bool CanDrag { get { return this.myCanDrag; } set { this.myCanDrag = value; } }
		internal bool CanDrop { get { return this.myCanDrop; } set { this.myCanDrop = value; } }
		internal bool CanFloat { get { return this.myCanFloat; } set { this.myCanFloat = value; } }
		internal int DragStartDeviceDpi {
			get { return this.myDragStartDeviceDpi; }
			private set { this.myDragStartDeviceDpi = value; }
		}
		internal Size DockedSize { get { return this.myDockedSize; } }
		internal DockOperationType DockOperationType { get { return this.myDockOperationType; } set { this.myDockOperationType = value; } }
		internal object DropTarget { get { return this.myDropTarget; } set { this.myDropTarget = value; } }
		/// <summary>
		/// Setting false also clears DropTarget; setting true leaves it as it is.
		/// </summary>
		internal bool DropTargetFound { get { return this.myDropTargetFound; } set { if (!(value)) this.myDropTarget = null; this.myDropTargetFound = value; } }
		internal Size FloatingSize { get { return this.myFloatingSize; } }
		internal Rectangle HostContainerInnerDockBounds { get { return this.myHostContainerInnerDockBounds; } set { this.myHostContainerInnerDockBounds = value; } }
		internal Rectangle HostContainerOuterDockBounds { get { return this.myHostContainerOuterDockBounds; } set { this.myHostContainerOuterDockBounds = value; } }
		internal bool IsDragging { get { return this.myIsDragging; } set { this.myIsDragging = value; } }
		internal bool IsInternalTabStripDrag { get { return this.myIsInternalTabStripDrag; } set { this.myIsInternalTabStripDrag = value; } }
		/// <summary>
		/// True only once the pointer leaves both the drag-size rectangle around the start point
		/// and the drag start bounds.
		/// </summary>
		internal bool MouseExceedsDragStartBounds { get { return ((!(this.myMouseDragBounds.Contains(Control.MousePosition))) && (!(this.myDragStartBounds.Contains(Control.MousePosition)))); } }
		internal float XOffsetPercentage { get { return this.myXOffsetPercentage; } }
		internal float YOffsetPercentage { get { return this.myYOffsetPercentage; } }
		/// <summary>
		/// Drops only the reference to the drop target; other fields keep their values.
		/// </summary>
		public void Dispose() { this.myDropTarget = null; }
	}
}
