namespace QuaneniaSoftware.UI.WinForms.Services.Implementation;


/// <summary>
/// Represents common configurable options that can be applied when hosting one of the <see cref="UserPromptService"/> built-in prompts based on <see cref="SelectFilePromptBuilder{TOptions, TResult}"/>.
/// </summary>
internal abstract class SelectFileOptions : ISelectFileOptions
{
	/// <summary>
	/// Initializes a new instance of the <see cref="SelectFileOptions"/> class.
	/// </summary>
	protected SelectFileOptions()
	{
		// These defaults apply to both open and save options because each derived constructor
		// chains to this one.
		this.addExtension = true;
		this.checkPathExists = true;
		// Filter indexes start at one, so 1 selects the first filter pair; a value of 0 is stored
		// as given.
		this.filterIndex = 1;
	}

	/// <summary>
	/// Creates an <see cref="ISelectFileOptions"/> instance that can be used to prompt to open a file.
	/// </summary>
	public static IOpenFileOptions CreateOpen()
		=> new OpenFileOptions();

	/// <summary>
	/// Creates an <see cref="ISelectFileOptions"/> instance that can be used to prompt to save a file.
	/// </summary>
	public static ISaveFileOptions CreateSave()
		=> new SaveFileOptions();

	private bool addExtension;

	/// <summary>
	/// Gets or sets a value indicating whether the dialog box automatically adds an extension to a file name if the user omits the extension.
	/// </summary>
	public bool AddExtension
	{
		get => this.addExtension;
		set => this.addExtension = value;
	}

	private bool checkPathExists;

	/// <summary>
	/// Gets or sets a value indicating whether the dialog box displays a warning if the user specifies a path that does not exist.
	/// </summary>
	public bool CheckPathExists
	{
		get => this.checkPathExists;
		set => this.checkPathExists = value;
	}

	/// <summary>
	/// Left false here, so neither the open nor the save options check that the file exists unless
	/// a caller sets it.
	/// </summary>
	private bool checkFileExists;

	/// <summary>
	/// Gets or sets a value indicating whether the dialog box displays a warning if the user specifies a file that does not exist.
	/// </summary>
	public bool CheckFileExists
	{
		get => this.checkFileExists;
		set => this.checkFileExists = value;
	}

	/// <summary>
	/// Null means no default extension, so AddExtension has nothing to append.
	/// </summary>
	private string? defaultExt;

	/// <summary>
	/// Gets or sets the default file name extension.
	/// </summary>
	public string? DefaultExt
	{
		get => this.defaultExt;
		set => this.defaultExt = value;
	}

	/// <summary>
	/// On a prompt this can seed the initial name and later carries the chosen name, since the same
	/// options object is handed to the prompt and to its result.
	/// </summary>
	private string? fileName;

	/// <summary>
	/// Gets or sets a string containing the file name selected in the file dialog box.
	/// </summary>
	public string? FileName
	{
		get => this.fileName;
		set => this.fileName = value;
	}

	private string? filter;

	/// <summary>
	/// Gets or sets the filter string for the dialog which determines the choices that appear in the "Files of type" box.
	/// </summary>
	public string Filter
	{
		// Never returns null: an unset or null filter reads as an empty string, while the field
		// keeps null so callers can assign null freely.
		get => this.filter ?? string.Empty;
		set => this.filter = value;
	}

	/// <summary>
	/// Stored without range checks; a value past the number of filter pairs is passed on unchanged.
	/// </summary>
	private int filterIndex;

	/// <summary>
	/// Gets or sets the index of the filter currently selected in the file dialog box.
	/// </summary>
	public int FilterIndex
	{
		get => this.filterIndex;
		set => this.filterIndex = value;
	}

	private string? initialDirectory;

	/// <summary>
	/// Gets or sets the initial directory displayed by the file dialog box.
	/// </summary>
	public string? InitialDirectory
	{
		get => this.initialDirectory;
		set => this.initialDirectory = value;
	}

	private bool restoreDirectory;

	/// <summary>
	/// Gets or sets a value indicating whether the dialog box restores the current directory before closing.
	/// </summary>
	public bool RestoreDirectory
	{
		get => this.restoreDirectory;
		set => this.restoreDirectory = value;
	}

	private string? title;

	/// <summary>
	/// Gets or sets the file dialog box title.
	/// </summary>
	public string? Title
	{
		get => this.title;
		set => this.title = value;
	}
}
