using System;

namespace QuaneniaSoftware.UI.WinForms;

/// <summary>
/// Provides data for a <see cref="LogicalTreeNode"/> collection event.
/// </summary>
public class LogicalTreeNodeCollectionEventArgs : EventArgs {
    /// <summary>
    /// The index and node are fixed at construction and exposed read-only. Neither is checked, so a
    /// negative index or a null node is passed through as given.
    /// </summary>
    private readonly int index;
    private readonly ILogicalTreeNode logicalTreeNode;

    /// <summary>
    /// Initializes a new instance of the <see cref="LogicalTreeNodeCollectionEventArgs"/> class.
    /// </summary>
    public LogicalTreeNodeCollectionEventArgs(int index, ILogicalTreeNode logicalTreeNode) {
            this.logicalTreeNode = logicalTreeNode;
            this.index = index;
        }

    /// <summary>
    /// Gets the collection index.
    /// </summary>
    public int Index => index;

    /// <summary>
    /// Gets the <see cref="LogicalTreeNode"/>.
    /// </summary>
    public ILogicalTreeNode LogicalTreeNode => logicalTreeNode;
}
