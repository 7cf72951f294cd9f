namespace QuaneniaSoftware.Products.Docking
{
	/// <summary>
	/// Specifies the name of a string of the docking assembly.
	/// </summary>
	internal enum SRName
	{
		/// <summary>The ContextMenu TabbedMdiWindow Close text.</summary>
		ContextMenu_TabbedMdiWindow_Close,

		/// <summary>The ContextMenu TabbedMdiWindow CloseAllBut text.</summary>
		ContextMenu_TabbedMdiWindow_CloseAllBut,

		/// <summary>The ContextMenu TabbedMdiWindow DropTargetCancel text.</summary>
		ContextMenu_TabbedMdiWindow_DropTargetCancel,

		/// <summary>The ContextMenu TabbedMdiWindow MoveToNextTabbedMdiContainer text.</summary>
		ContextMenu_TabbedMdiWindow_MoveToNextTabbedMdiContainer,

		/// <summary>The ContextMenu TabbedMdiWindow MoveToPreviousTabbedMdiContainer text.</summary>
		ContextMenu_TabbedMdiWindow_MoveToPreviousTabbedMdiContainer,

		/// <summary>The ContextMenu TabbedMdiWindow NewHorizontalTabbedMdiContainer text.</summary>
		ContextMenu_TabbedMdiWindow_NewHorizontalTabbedMdiContainer,

		/// <summary>The ContextMenu TabbedMdiWindow NewVerticalTabbedMdiContainer text.</summary>
		ContextMenu_TabbedMdiWindow_NewVerticalTabbedMdiContainer,

		/// <summary>The ContextMenu ToolWindow AutoHide text.</summary>
		ContextMenu_ToolWindow_AutoHide,

		/// <summary>The ContextMenu ToolWindow Close text.</summary>
		ContextMenu_ToolWindow_Close,

		/// <summary>The ContextMenu ToolWindow Dockable text.</summary>
		ContextMenu_ToolWindow_Dockable,

		/// <summary>The ContextMenu ToolWindow Float text.</summary>
		ContextMenu_ToolWindow_Float,

		/// <summary>The ContextMenu ToolWindow MoveToTabbedDocument text.</summary>
		ContextMenu_ToolWindow_MoveToTabbedDocument,

		/// <summary>The DockingCannotAssignDuplicateKey text.</summary>
		DockingCannotAssignDuplicateKey,

		/// <summary>The DockingNodeTypeInvalid text.</summary>
		DockingNodeTypeInvalid,

		/// <summary>The FileNotFoundFormat1 text.</summary>
		FileNotFoundFormat1,

		/// <summary>The FloatingWindowTabModifiedIndicator text.</summary>
		FloatingWindowTabModifiedIndicator,

		/// <summary>The HostContainerControlChangeDeniedError text.</summary>
		HostContainerControlChangeDeniedError,

		/// <summary>The ParameterIsRequired text.</summary>
		ParameterIsRequired,

		/// <summary>The ValueIsRequired text.</summary>
		ValueIsRequired,
	}
}
