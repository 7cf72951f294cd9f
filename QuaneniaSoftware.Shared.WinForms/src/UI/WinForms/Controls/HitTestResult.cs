namespace QuaneniaSoftware.UI.WinForms.Controls;


/// <summary>
/// Contains information about a hit test.
/// </summary>
public abstract class HitTestResult
{
	/// <summary>
	/// Assigned only in the constructor; no member here changes it.
	/// </summary>
	private IUIElement element;

	/// <summary>
	/// Initializes a new instance of the <see cref="HitTestResult"/> class.
	/// </summary>
	/// <param name="element">
	/// A UI element whose boundary is used to determine the point of intersection by the hit test.
	/// </param>
	public HitTestResult(
		IUIElement element)
	{
		// Null is not rejected, so Element can be null.
		this.element = element;
	}

	/// <summary>
	/// Gets a <see cref="IUIElement"/> whose boundary is used to test for intersection.
	/// </summary>
	/// <value>
	/// A <see cref="IUIElement"/> whose boundary is used to test for intersection.
	/// </value>
	public IUIElement Element => element;
}
