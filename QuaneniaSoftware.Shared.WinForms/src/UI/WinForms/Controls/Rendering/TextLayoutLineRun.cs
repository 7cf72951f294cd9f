namespace QuaneniaSoftware.UI.WinForms.Controls.Rendering;

using QuaneniaSoftware.Win32;

/// <summary>
/// Represents a run of characters from the input text.
/// </summary>
internal class TextLayoutLineRun
{
	private NativeMethods.SCRIPT_ANALYSIS analysis;
	private float baseline;
	private int endCharacterIndex;
	private TextLayoutFormat format;
	private int height;
	private bool isNonRenderableWhitespaceCharacter;
	private int startCharacterIndex;
	private int width;
	private int x;

	/// <summary>
	/// Initializes a new <c>TextLayoutLineRun</c> instance.
	/// </summary>
	/// <param name="startCharacterIndex">The starting character index in the input text.</param>
	/// <param name="endCharacterIndex">The ending character index in the input text (exclusive).</param>
	/// <param name="analysis">The <see cref="NativeMethods.SCRIPT_ANALYSIS" /> that identifies the shaping attributes for the character run.</param>
	/// <param name="x">The x coordinate of the run.</param>
	/// <param name="width">The width of the run.</param>
	/// <param name="height">The height of the run.</param>
	/// <param name="baseline">The baseline of the run.</param>
	/// <param name="format">The run format.</param>
	/// <param name="isNonRenderableWhitespaceCharacter">Whether this run represents a non-renderable whitespace character.</param>
	internal TextLayoutLineRun(int startCharacterIndex, int endCharacterIndex, NativeMethods.SCRIPT_ANALYSIS analysis, int x, int width, int height, float baseline, TextLayoutFormat format, bool isNonRenderableWhitespaceCharacter)
	{
		// Indexes follow the half-open rule [start, end), so CharacterCount and Length equal end
		// minus start.
		StartCharacterIndex = startCharacterIndex;
		EndCharacterIndex = endCharacterIndex;
		Analysis = analysis;
		X = x;
		Width = width;
		Height = height;
		Baseline = baseline;
		Format = format;
		IsNonRenderableWhitespaceCharacter = isNonRenderableWhitespaceCharacter;
	}
	
	/// <summary>
	/// Gets the <see cref="NativeMethods.SCRIPT_ANALYSIS" /> that identifies the shaping attributes for the character run.
	/// </summary>
	public NativeMethods.SCRIPT_ANALYSIS Analysis
	{
		get => analysis;
	    private set => analysis = value;
	}
	
	/// <summary>
	/// Gets the baseline of the run.
	/// </summary>
	public float Baseline
	{
		get => baseline;
	    private set => baseline = value;
	}
	
	/// <summary>
	/// Gets the number of characters included in the run.
	/// </summary>
	public int CharacterCount => (EndCharacterIndex - StartCharacterIndex);
	
	/// <summary>
	/// Gets the ending character index in the input text (exclusive).
	/// </summary>
	public int EndCharacterIndex
	{
	    get => endCharacterIndex;
	    private set => endCharacterIndex = value;
	}
	
	/// <summary>
	/// Gets the run format.
	/// </summary>
	public TextLayoutFormat Format
	{
	    get => format;
	    private set => format = value;
	}
	
	/// <summary>
	/// Gets the height of the run.
	/// </summary>
	public int Height
	{
	    get => height;
	    private set => height = value;
	}
	
	/// <summary>
	/// Gets whether this run represents a non-renderable whitespace character.
	/// </summary>
	public bool IsNonRenderableWhitespaceCharacter
	{
		get => isNonRenderableWhitespaceCharacter;
	    private set => isNonRenderableWhitespaceCharacter = value;
	}
	
	/// <summary>
	/// Gets whether the run is right-to-left.
	/// </summary>
	public bool IsRightToLeft => Analysis.IsRightToLeft;
	
	/// <summary>
	/// Gets the number of characters included in the run.
	/// </summary>
	public int Length => (EndCharacterIndex - StartCharacterIndex);
	
	/// <summary>
	/// Splits the run and returns a new run.
	/// </summary>
	/// <param name="splitCharacterIndex">The index to split the run at.</param>
	/// <param name="widthBefore">The width before the split point.</param>
	/// <returns>A <c>TextLayoutLineRun</c> created from the splitting this instance.</returns>
	/// <remarks>The split portion of the run is returned as a new instance.</remarks>
	public TextLayoutLineRun Split(int splitCharacterIndex, int widthBefore)
	{
		// The new run keeps the same analysis, format, height and baseline, starts at X +
		// widthBefore and takes the remaining width. For example, a run at X 10 with width 50
		// split with widthBefore 20 gives a new run at X 30 with width 30. The new run is always
		// marked as renderable, whatever this run was marked.
		var result = new TextLayoutLineRun(splitCharacterIndex, EndCharacterIndex, Analysis, X + widthBefore, Width - widthBefore, Height, Baseline, Format, false);
		// This instance is shortened in place so that it ends where the returned run begins.
		// StartCharacterIndex and X stay unchanged, so callers that hold this run see it shrink.
		EndCharacterIndex = splitCharacterIndex;
		Width = widthBefore;
		return result;
	}
	
	/// <summary>
	/// Gets the starting character index in the input text.
	/// </summary>
	public int StartCharacterIndex
	{
	    get => startCharacterIndex;
	    private set => startCharacterIndex = value;
	}
	
	/// <summary>
	/// Returns a string that represents the current object.
	/// </summary>
	public override string ToString()
	{
		// The text shows start-end indexes first, then X and width, for debugging only.
		return string.Format("TextLayoutLineRun ({0}-{1}, {2} - {3})", StartCharacterIndex, EndCharacterIndex, X, Width);
	}
	
	/// <summary>
	/// Gets the width of the run.
	/// </summary>
	public int Width
	{
	    get => width;
	    private set => width = value;
	}
	
	/// <summary>
	/// Gets the x coordinate of the run.
	/// </summary>
	public int X
	{
	    get => x;
	    // Only X has an internal setter, so line layout can move a run after it is created without
	    // changing its characters or size.
	    internal set => x = value;
	}
}
