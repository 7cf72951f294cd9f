using System.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Rendering;


/// <summary>
/// Represents a text spacer applied to a run.
/// </summary>
internal class TextSpacer : ITextSpacer
{
	private float baseline;
	private int characterIndex;
	private object key;
	private Size size;

	/// <summary>
	/// Every value is set only here, so a spacer cannot change after it is constructed.
	/// </summary>
	public TextSpacer(int characterIndex, object key, Size size, float baseline)
	{
		CharacterIndex = characterIndex;
		Key = key;
		Size = size;
		Baseline = baseline;
	}
	
	/// <summary>
	/// Gets the baseline for the spacer as contributed by the character it is associated with.
	/// </summary>
	public float Baseline
	{
		get => baseline;
	    private set => baseline = value;
	}
	
	/// <summary>
	/// Gets the index of the character the spacer is associated with.
	/// </summary>
	public int CharacterIndex
	{
	    get => characterIndex;
	    private set => characterIndex = value;
	}
	
	/// <summary>
	/// Gets the key of the spacer.
	/// </summary>
	public object Key
	{
	    get => key;
	    private set => key = value;
	}
	
	/// <summary>
	/// Gets the size the spacer.
	/// </summary>
	public Size Size
	{
	    get => size;
	    private set => size = value;
	}
}
