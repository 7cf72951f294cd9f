/*
 * Supplies the docking library's localized UI strings as static properties, each looking up a
 * fixed key in the embedded resource set named after this class. Every lookup goes through one
 * lazily created ResourceManager and passes the shared Culture value, so setting Culture changes
 * the language of every property read afterwards. Two internal helpers check for, and hand out, a
 * separately held Resources instance.
 */
namespace QuaneniaSoftware.Products.Docking {
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	public class Resources {

		/// <summary>
		/// Cached manager, created on the first read of ResourceManager and reused for all later
		/// lookups.
		/// </summary>
		private static global::System.Resources.ResourceManager resourceMan;

		/// <summary>
		/// Culture override passed to every GetString call. It stays null until Culture is set, and
		/// a null value makes the manager use the current thread's UI culture.
		/// </summary>
		private static global::System.Globalization.CultureInfo resourceCulture;

		/// <summary>
		/// Holds the instance that IsInstanceNull checks and GetInstance returns.
		/// </summary>
		internal static Resources resourceInstance;

		/// <summary>
		/// The constructor is empty and internal, so code outside the assembly can't create
		/// instances. Every string is reached through the static members instead.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal Resources() {
		}

		/// <summary>
		/// Returns the shared manager, building it on first access from the base name
		/// "QuaneniaSoftware.Products.Docking.Resources" in this class's assembly.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public static global::System.Resources.ResourceManager ResourceManager {
			get {
				// The null test makes creation lazy. There is no lock, so concurrent first reads
				// may each build a manager. The field keeps whichever is assigned last, and each
				// one serves the same resources.
				if (object.ReferenceEquals(resourceMan, null)) {
					// The base name must match the embedded resource's full name. If it doesn't,
					// the error shows up later, when GetString throws
					// MissingManifestResourceException on the first lookup, not at this line.
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaneniaSoftware.Products.Docking.Resources", typeof(Resources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		/// <summary>
		/// All properties share the static field, so setting this changes the lookups of every
		/// property at once. Setting it back to null returns lookups to the thread's current UI
		/// culture.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public static global::System.Globalization.CultureInfo Culture {
			get {
				return resourceCulture;
			}
			set {
				resourceCulture = value;
			}
		}

		public static string Dock_Command_ActiveFiles_Text {
			get {
				// Every property below follows this pattern. GetString searches the chosen
				// culture, then its parent cultures, then the neutral resources. It returns null
				// if none of them has the key.
				return ResourceManager.GetString("Dock_Command_ActiveFiles_Text", resourceCulture);
			}
		}

		public static string Dock_Command_AutoHide_Text {
			get {
				return ResourceManager.GetString("Dock_Command_AutoHide_Text", resourceCulture);
			}
		}

		/// <summary>
		/// Dock_Command_Close_Text and TabStrip_Command_Close_Text are separate keys, so the close
		/// command can be worded differently on dock windows and on tab strips.
		/// </summary>
		public static string Dock_Command_Close_Text {
			get {
				return ResourceManager.GetString("Dock_Command_Close_Text", resourceCulture);
			}
		}

		public static string Dock_Command_Options_Text {
			get {
				return ResourceManager.GetString("Dock_Command_Options_Text", resourceCulture);
			}
		}

		public static string Dock_MenuItem_AutoHide {
			get {
				return ResourceManager.GetString("Dock_MenuItem_AutoHide", resourceCulture);
			}
		}

		public static string Dock_MenuItem_Cancel {
			get {
				return ResourceManager.GetString("Dock_MenuItem_Cancel", resourceCulture);
			}
		}

		public static string Dock_MenuItem_Close {
			get {
				return ResourceManager.GetString("Dock_MenuItem_Close", resourceCulture);
			}
		}

		/// <summary>
		/// Each menu item caption comes from its own key, so translators can change one caption
		/// without touching the rest.
		/// </summary>
		public static string Dock_MenuItem_CloseAllButThis {
			get {
				return ResourceManager.GetString("Dock_MenuItem_CloseAllButThis", resourceCulture);
			}
		}

		public static string Dock_MenuItem_Dockable {
			get {
				return ResourceManager.GetString("Dock_MenuItem_Dockable", resourceCulture);
			}
		}

		public static string Dock_MenuItem_Floating {
			get {
				return ResourceManager.GetString("Dock_MenuItem_Floating", resourceCulture);
			}
		}

		public static string Dock_MenuItem_Hide {
			get {
				return ResourceManager.GetString("Dock_MenuItem_Hide", resourceCulture);
			}
		}

		public static string Dock_MenuItem_MoveToNextTabbedMdiContainer {
			get {
				return ResourceManager.GetString("Dock_MenuItem_MoveToNextTabbedMdiContainer", resourceCulture);
			}
		}

		public static string Dock_MenuItem_MoveToPreviousTabbedMdiContainer {
			get {
				return ResourceManager.GetString("Dock_MenuItem_MoveToPreviousTabbedMdiContainer", resourceCulture);
			}
		}

		public static string Dock_MenuItem_NewHorizontalTabbedMdiContainer {
			get {
				return ResourceManager.GetString("Dock_MenuItem_NewHorizontalTabbedMdiContainer", resourceCulture);
			}
		}

		public static string Dock_MenuItem_NewVerticalTabbedMdiContainer {
			get {
				return ResourceManager.GetString("Dock_MenuItem_NewVerticalTabbedMdiContainer", resourceCulture);
			}
		}

		public static string Dock_MenuItem_TabbedDocument {
			get {
				return ResourceManager.GetString("Dock_MenuItem_TabbedDocument", resourceCulture);
			}
		}

		public static string General_CancelButton_Text {
			get {
				return ResourceManager.GetString("General_CancelButton_Text", resourceCulture);
			}
		}

		public static string General_CloseButton_Text {
			get {
				return ResourceManager.GetString("General_CloseButton_Text", resourceCulture);
			}
		}

		public static string General_Error {
			get {
				return ResourceManager.GetString("General_Error", resourceCulture);
			}
		}

		public static string General_OkButton_Text {
			get {
				return ResourceManager.GetString("General_OkButton_Text", resourceCulture);
			}
		}

		public static string NextWindowNavForm_ActiveFiles {
			get {
				return ResourceManager.GetString("NextWindowNavForm_ActiveFiles", resourceCulture);
			}
		}

		public static string NextWindowNavForm_ActiveToolWindows {
			get {
				return ResourceManager.GetString("NextWindowNavForm_ActiveToolWindows", resourceCulture);
			}
		}

		public static string RendererSelectionForm_SelectRendererLabel_Text {
			get {
				return ResourceManager.GetString("RendererSelectionForm_SelectRendererLabel_Text", resourceCulture);
			}
		}

		public static string RendererSelectionForm_Text {
			get {
				return ResourceManager.GetString("RendererSelectionForm_Text", resourceCulture);
			}
		}

		/// <summary>
		/// This key is independent of the Dock_Command texts, so the tab strip's commands can be
		/// translated on their own.
		/// </summary>
		public static string TabStrip_Command_Close_Text {
			get {
				return ResourceManager.GetString("TabStrip_Command_Close_Text", resourceCulture);
			}
		}

		public static string TabStrip_Command_Options_Text {
			get {
				return ResourceManager.GetString("TabStrip_Command_Options_Text", resourceCulture);
			}
		}

		public static string TabStrip_Command_ScrollBackward_Text {
			get {
				return ResourceManager.GetString("TabStrip_Command_ScrollBackward_Text", resourceCulture);
			}
		}

		public static string TabStrip_Command_ScrollForward_Text {
			get {
				return ResourceManager.GetString("TabStrip_Command_ScrollForward_Text", resourceCulture);
			}
		}

		public static string ToolWindowListForm_ActivateButton_Text {
			get {
				return ResourceManager.GetString("ToolWindowListForm_ActivateButton_Text", resourceCulture);
			}
		}

		public static string ToolWindowListForm_AutoHideButton_Text {
			get {
				return ResourceManager.GetString("ToolWindowListForm_AutoHideButton_Text", resourceCulture);
			}
		}

		public static string ToolWindowListForm_DockLeftButton_Text {
			get {
				return ResourceManager.GetString("ToolWindowListForm_DockLeftButton_Text", resourceCulture);
			}
		}

		public static string ToolWindowListForm_HideButton_Text {
			get {
				return ResourceManager.GetString("ToolWindowListForm_HideButton_Text", resourceCulture);
			}
		}

		public static string ToolWindowListForm_RemoveButton_Text {
			get {
				return ResourceManager.GetString("ToolWindowListForm_RemoveButton_Text", resourceCulture);
			}
		}

		public static string ToolWindowListForm_Text {
			get {
				return ResourceManager.GetString("ToolWindowListForm_Text", resourceCulture);
			}
		}

		/// <summary>
		/// The five list view column headers use keys ending in Column0 through Column4. A key
		/// missing from the resources yields a null header text for that column.
		/// </summary>
		public static string ToolWindowListForm_ToolWindowsListView_Column0_Text {
			get {
				return ResourceManager.GetString("ToolWindowListForm_ToolWindowsListView_Column0_Text", resourceCulture);
			}
		}

		public static string ToolWindowListForm_ToolWindowsListView_Column1_Text {
			get {
				return ResourceManager.GetString("ToolWindowListForm_ToolWindowsListView_Column1_Text", resourceCulture);
			}
		}

		public static string ToolWindowListForm_ToolWindowsListView_Column2_Text {
			get {
				return ResourceManager.GetString("ToolWindowListForm_ToolWindowsListView_Column2_Text", resourceCulture);
			}
		}

		public static string ToolWindowListForm_ToolWindowsListView_Column3_Text {
			get {
				return ResourceManager.GetString("ToolWindowListForm_ToolWindowsListView_Column3_Text", resourceCulture);
			}
		}

		public static string ToolWindowListForm_ToolWindowsListView_Column4_Text {
			get {
				return ResourceManager.GetString("ToolWindowListForm_ToolWindowsListView_Column4_Text", resourceCulture);
			}
		}

		/// <summary>
		/// Returns true while resourceInstance holds no reference. Callers can test this before
		/// calling GetInstance to avoid working with null.
		/// </summary>
		internal static bool IsInstanceNull() {
			return resourceInstance == null;
		}

		/// <summary>
		/// Returns the stored instance unchanged, which is null whenever IsInstanceNull reports
		/// true.
		/// </summary>
		internal static Resources GetInstance() {
			return resourceInstance;
		}
	}
}
