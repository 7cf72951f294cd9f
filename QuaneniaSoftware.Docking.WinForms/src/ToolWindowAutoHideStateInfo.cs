namespace QuaneniaSoftware.UI.WinForms.Controls.Docking;

using System;
using System.Collections.Specialized;
using System.Windows.Forms;
using System.Xml;

/// <summary>
/// Represents auto-hide state information for a <see cref="ToolWindow" />.
/// </summary>
internal class ToolWindowAutoHideStateInfo {
  private StringCollection attachedToAfter;
  private StringCollection attachedToBefore;
  private DockStyle rootDock;

  public ToolWindowAutoHideStateInfo() {
    this.attachedToAfter = new StringCollection();
    this.attachedToBefore = new StringCollection();
    this.rootDock = DockStyle.Left;
  }

  /// <summary>
  /// Gets a list of GUIDs representing <see cref="ToolWindow" />s after this tool window in the auto-hide container.
  /// </summary>
  internal StringCollection AttachedToAfter {
    get {
      return this.attachedToAfter;
    }
  }

  /// <summary>
  /// Gets a list of GUIDs representing <see cref="ToolWindow" />s before this tool window in the auto-hide container.
  /// </summary>
  internal StringCollection AttachedToBefore {
    get {
      return this.attachedToBefore;
    }
  }

  /// <summary>
  /// Replaces both lists and resets the dock before reading, so nothing from an earlier state
  /// survives. A missing or unknown RootDock attribute makes Enum.Parse throw, leaving the lists
  /// empty and the dock at Left.
  /// </summary>
  internal void Deserialize(XmlTextReader reader) {
    this.attachedToAfter = new StringCollection();
    this.attachedToBefore = new StringCollection();
    this.rootDock = DockStyle.Left;

    //** Attributes **//
    this.rootDock = (DockStyle)Enum.Parse(typeof(DockStyle), reader.GetAttribute("RootDock"), true);

    //** Elements **//
    if (reader.IsEmptyElement) return;
    // Child elements are read until the reader climbs back to this element's depth, which leaves
    // the reader on the closing tag. Unknown elements are skipped, and a missing GUID attribute
    // adds a null entry.
    int rootDepth = reader.Depth;
    reader.Read();
    while (!reader.EOF) {
      if (reader.Depth <= rootDepth) break;
      if (reader.NodeType == XmlNodeType.Element) {
        switch (reader.Name) {
          case "AttachedToAfter":
            this.attachedToAfter.Add(reader.GetAttribute("GUID"));
            break;
          case "AttachedToBefore":
            this.attachedToBefore.Add(reader.GetAttribute("GUID"));
            break;
        }
      }
      reader.Read();
    }
  }

  /// <summary>
  /// Walks backwards so that RemoveAt does not shift entries that are still to be checked. When the
  /// state is only a default, every entry is dropped. Otherwise an entry goes if its window no
  /// longer exists or is itself active and auto-hidden.
  /// </summary>
  private void InternalPurge(DockManager dockManager, StringCollection guidList, bool isForDefaultState) {
    if (isForDefaultState) {
      guidList.Clear();
    }
    else {
      for (int i = guidList.Count - 1; i >= 0; i--) {
        ToolWindow toolWindow = dockManager.ToolWindows.GetToolWindowFromGuid(guidList[i]);
        if (toolWindow == null)
          guidList.RemoveAt(i);
        else if ((toolWindow.Active) && (toolWindow.State == ToolWindowState.AutoHide))
          guidList.RemoveAt(i);
      }
    }
  }

  /// <summary>
  /// Gets or sets the dock representing the layout root to automatically show and hide the auto-hide container.
  /// </summary>
  internal DockStyle RootDock {
    get {
      return this.rootDock;
    }
    set {
      this.rootDock = value;
    }
  }

  /// <summary>
  /// Writes the before list first, then the after list. Deserialize accepts them in either order,
  /// because it matches by element name.
  /// </summary>
  internal void Serialize(XmlTextWriter writer) {
    //** Attributes **//
    writer.WriteAttributeString("RootDock", this.rootDock.ToString());

    //** Elements **//
    StringEnumerator enumerator = null;

    // Output attachedToBefore
    enumerator = this.attachedToBefore.GetEnumerator();
    try {
      while (enumerator.MoveNext()) {
        string guid = enumerator.Current;
        writer.WriteStartElement("AttachedToBefore");
        writer.WriteAttributeString("GUID", guid);
        writer.WriteEndElement();
      }
    }
    finally {
      // StringEnumerator does not implement IDisposable, so this check finds nothing to dispose.
      IDisposable disposable = enumerator as IDisposable;
      if (disposable != null) disposable.Dispose();
    }

    // Output attachedToAfter
    enumerator = this.attachedToAfter.GetEnumerator();
    try {
      while (enumerator.MoveNext()) {
        string guid = enumerator.Current;
        writer.WriteStartElement("AttachedToAfter");
        writer.WriteAttributeString("GUID", guid);
        writer.WriteEndElement();
      }
    }
    finally {
      IDisposable disposable = enumerator as IDisposable;
      if (disposable != null) disposable.Dispose();
    }
  }

  /// <summary>
  /// Updates the <see cref="ToolWindow" /> tracking.
  /// </summary>
  /// <param name="ownerToolWindow">The owner <see cref="ToolWindow" />.</param>
  internal void Update(ToolWindow ownerToolWindow) {
    // A window with no container, or one whose strip now sits on a different edge, cannot use the
    // old neighbours, so both lists are cleared rather than pruned.
    bool isForDefaultState = (
      (ownerToolWindow.AutoHideContainer == null) ||
      (this.rootDock != ownerToolWindow.AutoHideContainer.AutoHideTabStripPanel.Dock)
    );

    // Purge each list
    this.InternalPurge(ownerToolWindow.DockManager, this.attachedToAfter, isForDefaultState);
    this.InternalPurge(ownerToolWindow.DockManager, this.attachedToBefore, isForDefaultState);

    // At this point, we know if we should refresh the full state of an existing item or not
    if (ownerToolWindow.AutoHideContainer != null) {
      //** Track From Scratch **//
      this.rootDock = ownerToolWindow.AutoHideContainer.AutoHideTabStripPanel.Dock;
      // The owner's siblings are recorded by index. Those before it go into attachedToAfter and
      // those after it into attachedToBefore. For example, with [A, B, Owner, C], A and B go into
      // attachedToAfter and C into attachedToBefore. Contains keeps GUIDs from being added twice.
      int index = ownerToolWindow.AutoHideContainer.ToolWindows.IndexOf(ownerToolWindow);
      for (int i = 0; i < ownerToolWindow.AutoHideContainer.ToolWindows.Count; i++) {
        ToolWindow toolWindow = ownerToolWindow.AutoHideContainer.ToolWindows[i];
        if (i < index) {
          if (!this.attachedToAfter.Contains(toolWindow.Guid)) this.attachedToAfter.Add(toolWindow.Guid);
        }
        else if (i > index) {
          if (!this.attachedToBefore.Contains(toolWindow.Guid)) this.attachedToBefore.Add(toolWindow.Guid);
        }
      }
    }
  }
}
