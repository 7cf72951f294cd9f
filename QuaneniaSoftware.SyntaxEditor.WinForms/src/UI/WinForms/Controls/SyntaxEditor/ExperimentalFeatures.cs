namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;


/// <summary>
/// Provides switches for experimental features of the control.
/// </summary>
public abstract class ExperimentalFeatures {

	/// <summary>
	/// Gets or sets whether to improve scroll bar behavior for collapsed ranges.
	/// </summary>
	public static bool ImproveScrollBarBehaviorForCollapsedRanges { get; set; } = true;

}
