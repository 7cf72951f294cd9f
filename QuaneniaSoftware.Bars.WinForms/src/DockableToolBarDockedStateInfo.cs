/*
 * Remembers a docked toolbar's side, row and column, plus guids of the toolbars around it in its
 * own row and in other rows. Update captures these from the live layout. Serialize and Deserialize
 * move them to and from XML. Setting a coordinate to a new value clears the neighbor lists that no
 * longer fit it.
 */
using System.Collections.Specialized;
using System.Xml;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	internal class DockableToolBarDockedStateInfo
	{
		/// <summary>
		/// In each list, After holds toolbars this one follows and Before holds toolbars that
		/// follow it. The Same lists cover its row and the Different lists cover other rows of the
		/// dock area.
		/// </summary>
		private StringCollection mDifferentRowAfter;

		private StringCollection mDifferentRowBefore;

		private int mDockedColumn;

		private int mDockedRow;

		private DockableToolBarPosition mPosition;

		private StringCollection mSameRowAfter;

		private StringCollection mSameRowBefore;

		internal static DockableToolBarDockedStateInfo MenuBarDockedStateInfo;

		public DockableToolBarDockedStateInfo()
		{
			Reset(null);
		}

		internal StringCollection DifferentRowAfter
		{
			get
			{
				return mDifferentRowAfter;
			}
		}

		internal StringCollection DifferentRowBefore
		{
			get
			{
				return mDifferentRowBefore;
			}
		}

		internal void Deserialize(XmlTextReader reader)
		{
			// Resetting first keeps old entries from merging in. A missing row or column converts
			// to 0, and the position name is matched ignoring case.
			Reset(null);
			mPosition = (DockableToolBarPosition)System.Enum.Parse(typeof(DockableToolBarPosition), reader.GetAttribute("position"), true);
			mDockedRow = System.Convert.ToInt32(reader.GetAttribute("row"));
			mDockedColumn = System.Convert.ToInt32(reader.GetAttribute("column"));
			if (!reader.IsEmptyElement)
			{
				// Walks child nodes until the reader returns to this element's depth, and ignores
				// unknown element names.
				int depth = reader.Depth;
				reader.Read();
				while (!reader.EOF && reader.Depth > depth)
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
						string name = reader.Name;
						if (name == "diffRowAfter")
						{
							mDifferentRowAfter.Add(reader.GetAttribute("guid"));
						}
						else if (name == "diffRow")
						{
							mDifferentRowBefore.Add(reader.GetAttribute("guid"));
						}
						else if (name == "sameRowAfter")
						{
							mSameRowAfter.Add(reader.GetAttribute("guid"));
						}
						else if (name == "sameRow")
						{
							mSameRowBefore.Add(reader.GetAttribute("guid"));
						}
					}
					reader.Read();
				}
			}
		}

		/// <summary>
		/// If the owner stayed put, only guids that still resolve to an inactive toolbar are kept.
		/// The loop walks backwards so RemoveAt does not shift entries it has yet to visit. If the
		/// owner moved, all entries are stale.
		/// </summary>
		private void Discard(BarManager barManager, StringCollection stringCollection, bool dockableToolBarMoved)
		{
			if (!dockableToolBarMoved)
			{
				for (int i = stringCollection.Count - 1; i >= 0; i--)
				{
					DockableToolBar dockableToolBarFromGuid = barManager.DockableToolBars.GetDockableToolBarFromGuid(stringCollection[i].ToString());
					if (dockableToolBarFromGuid == null || dockableToolBarFromGuid.Active)
					{
						stringCollection.RemoveAt(i);
					}
				}
				return;
			}
			stringCollection.Clear();
		}

		internal int DockedColumn
		{
			get
			{
				return mDockedColumn;
			}
			set
			{
				// The toolbar is still in its row, so the row lists stay and only the same-row
				// lists are cleared.
				if (mDockedColumn != value)
				{
					mDockedColumn = value;
					SameRowBefore.Clear();
					SameRowAfter.Clear();
				}
			}
		}

		internal int DockedRow
		{
			get
			{
				return mDockedRow;
			}
			set
			{
				if (mDockedRow != value)
				{
					mDockedRow = value;
					DifferentRowBefore.Clear();
					DifferentRowAfter.Clear();
					SameRowBefore.Clear();
					SameRowAfter.Clear();
				}
			}
		}

		internal DockableToolBarPosition Position
		{
			get
			{
				return mPosition;
			}
			set
			{
				if (mPosition != value)
				{
					mPosition = value;
					DifferentRowBefore.Clear();
					DifferentRowAfter.Clear();
					SameRowBefore.Clear();
					SameRowAfter.Clear();
				}
			}
		}

		/// <summary>
		/// With null, defaults to column 0, the top side and row 1000.
		/// </summary>
		internal void Reset(DockableToolBar dockableToolBar)
		{
			mDifferentRowAfter = new StringCollection();
			mDifferentRowBefore = new StringCollection();
			if (dockableToolBar != null)
			{
				mDockedColumn = dockableToolBar.DockedColumn;
				mDockedRow = dockableToolBar.DockedRow;
				mPosition = dockableToolBar.Position;
			}
			else
			{
				mDockedColumn = 0;
				// Here the argument is null, so the is-check is false and the row is always 1000.
				mDockedRow = ((!(dockableToolBar is MenuBar)) ? 1000 : 0);
				mPosition = DockableToolBarPosition.Top;
			}
			mSameRowAfter = new StringCollection();
			mSameRowBefore = new StringCollection();
		}

		internal StringCollection SameRowAfter
		{
			get
			{
				return mSameRowAfter;
			}
		}

		internal StringCollection SameRowBefore
		{
			get
			{
				return mSameRowBefore;
			}
		}

		internal void Serialize(XmlTextWriter writer)
		{
			// Only attributes and child elements are written. The caller opens and closes the
			// enclosing element.
			writer.WriteAttributeString("position", mPosition.ToString());
			writer.WriteAttributeString("row", mDockedRow.ToString());
			writer.WriteAttributeString("column", mDockedColumn.ToString());
			foreach (string toolBarGuid in mDifferentRowAfter)
			{
				writer.WriteStartElement("diffRowAfter");
				writer.WriteAttributeString("guid", toolBarGuid);
				writer.WriteEndElement();
			}
			foreach (string toolBarGuid in mSameRowAfter)
			{
				writer.WriteStartElement("sameRowAfter");
				writer.WriteAttributeString("guid", toolBarGuid);
				writer.WriteEndElement();
			}
			foreach (string toolBarGuid in mSameRowBefore)
			{
				// Deserialize maps sameRow and diffRow back to the Before lists.
				writer.WriteStartElement("sameRow");
				writer.WriteAttributeString("guid", toolBarGuid);
				writer.WriteEndElement();
			}
			foreach (string toolBarGuid in mDifferentRowBefore)
			{
				writer.WriteStartElement("diffRow");
				writer.WriteAttributeString("guid", toolBarGuid);
				writer.WriteEndElement();
			}
		}

		internal void Update(DockableToolBar ownerToolBar)
		{
			// This is computed before the coordinates are overwritten below, because Discard needs
			// the old values.
			bool dockableToolBarMoved = mPosition != ownerToolBar.Position || mDockedRow != ownerToolBar.DockedRow || mDockedColumn != ownerToolBar.DockedColumn;
			this.Discard(ownerToolBar.BarManager, mDifferentRowAfter, dockableToolBarMoved);
			this.Discard(ownerToolBar.BarManager, mSameRowAfter, dockableToolBarMoved);
			this.Discard(ownerToolBar.BarManager, mSameRowBefore, dockableToolBarMoved);
			this.Discard(ownerToolBar.BarManager, mDifferentRowBefore, dockableToolBarMoved);
			mPosition = ownerToolBar.Position;
			mDockedRow = ownerToolBar.DockedRow;
			mDockedColumn = ownerToolBar.DockedColumn;
			// A floating toolbar, or one with no row, gets no fresh neighbors, so its lists keep
			// only what Discard retained.
			if (ownerToolBar.Row != null && mPosition != DockableToolBarPosition.Floating)
			{
				// For a row [A, B, C] with the owner B at index 1, A goes to SameRowAfter and C to
				// SameRowBefore. Rows above and below fill the Different lists the same way.
				int indexInRow = ownerToolBar.Row.ToolBars.IndexOf(ownerToolBar);
				for (int i = 0; i < indexInRow; i++)
				{
					this.mSameRowAfter.Add(ownerToolBar.Row.ToolBars[i].Guid);
				}
				for (int i = indexInRow + 1; i < ownerToolBar.Row.ToolBars.Count; i++)
				{
					this.mSameRowBefore.Add(ownerToolBar.Row.ToolBars[i].Guid);
				}
				int index = ownerToolBar.Row.Index;
				for (int i = 0; i < index; i++)
				{
					foreach (DockableToolBar dockableToolBar in ownerToolBar.Row.DockArea.Rows[i].ToolBars)
					{
						this.mDifferentRowAfter.Add(dockableToolBar.Guid);
					}
				}
				for (int i = index + 1; i < ownerToolBar.Row.DockArea.Rows.Count; i++)
				{
					foreach (DockableToolBar dockableToolBar in ownerToolBar.Row.DockArea.Rows[i].ToolBars)
					{
						this.mDifferentRowBefore.Add(dockableToolBar.Guid);
					}
				}
			}
		}
	}
}
