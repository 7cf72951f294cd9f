using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using QuaneniaSoftware.Products.Shared;

namespace QuaneniaSoftware.UI.WinForms.Services.Implementation;

/// <summary>
/// Represents the default implementation of the <see cref="IUserPromptService"/>.
/// </summary>
public class UserPromptService : IUserPromptService, IDesignerSafeUserPromptService
{
	/// <summary>
	/// PublicationOnly lets racing first callers each build an instance, but only one is published
	/// and every later read of Default returns that one.
	/// </summary>
	private static readonly Lazy<IUserPromptService> instance = new(() => new UserPromptService(), LazyThreadSafetyMode.PublicationOnly);

	#region Constructors

	/// <summary>
	/// Initializes a new instance of the <see cref="UserPromptService"/> class.
	/// </summary>
	protected UserPromptService()
	{
		// The list holds the registration order that GetDialogOwnerWindow falls back on when
		// priorities tie.
		_ownerProviders = [];
	}

	#endregion

	#region Properties

	/// <summary>
	/// Gets the instance of the underlying <see cref="IUserPromptService"/>.
	/// </summary>
	/// <value>
	/// The instance of the underlying <see cref="IUserPromptService"/>.
	/// </value>
	public static IUserPromptService Default => instance.Value;

	/// <summary>
	/// Gets the default message caption.
	/// </summary>
	/// <value>The default message caption.</value>
	protected static string DefaultMessageCaption => SR.GetString("UserPromptService_DefaultMessageCaption");

	/// <summary>
	/// Gets the default warning caption.
	/// </summary>
	/// <value>The default warning caption.</value>
	protected static string DefaultWarningCaption => SR.GetString("UserPromptService_DefaultWarningCaption");

	/// <summary>
	/// Gets the default error caption.
	/// </summary>
	/// <value>The default error caption.</value>
	protected static string DefaultErrorCaption => SR.GetString("UserPromptService_DefaultErrorCaption");

	/// <summary>
	/// Gets the list of <see cref="IUserPromptOwnerProvider"/> instances.
	/// </summary>
	/// <value>The list of <see cref="IUserPromptOwnerProvider"/> instances.</value>
	private readonly IList<IUserPromptOwnerProvider> _ownerProviders;

	#endregion

	#region Methods

	/// <summary>
	/// Adds the specified owner provider.
	/// </summary>
	/// <param name="ownerProvider">An <see cref="IUserPromptOwnerProvider"/> that represents the owner provider.</param>
	void IDesignerSafeUserPromptService.AddOwnerProvider(IUserPromptOwnerProvider ownerProvider)
	{
		if (ownerProvider is null) throw new ArgumentNullException(nameof(ownerProvider));

		// Registering the same provider twice is a silent no-op, so one provider is never
		// consulted twice per lookup.
		if (_ownerProviders.Contains(ownerProvider))
			return;

		_ownerProviders.Add(ownerProvider);
	}

	/// <summary>
	/// Removes the specified owner provider.
	/// </summary>
	/// <param name="ownerProvider">An <see cref="IUserPromptOwnerProvider"/> that represents the owner provider.</param>
	void IDesignerSafeUserPromptService.RemoveOwnerProvider(IUserPromptOwnerProvider ownerProvider)
	{
		if (ownerProvider is null) throw new ArgumentNullException(nameof(ownerProvider));
		// Removing a provider that was never registered just returns false, so this call never
		// throws for an unknown provider.
		_ownerProviders.Remove(ownerProvider);
	}

	/// <summary>
	/// Builds a standard "Open File" prompt.
	/// </summary>
	/// <returns>An <see cref="IDesignerSafeOpenFilePromptBuilder"/> that can be used to build the prompt.</returns>
	IDesignerSafeOpenFilePromptBuilder IDesignerSafeUserPromptService.BuildOpenFilePrompt() => ((IUserPromptService)this).BuildOpenFilePrompt();

	/// <summary>
	/// Builds a standard "Open File" prompt.
	/// </summary>
	/// <returns>An <see cref="IOpenFilePromptBuilder"/> that can be used to build the prompt.</returns>
	IOpenFilePromptBuilder IUserPromptService.BuildOpenFilePrompt() => new OpenFilePromptBuilder(this);

	/// <summary>
	/// Builds a standard Save File prompt.
	/// </summary>
	/// <returns>An <see cref="IDesignerSafeSaveFilePromptBuilder"/> that can be used to build the prompt.</returns>
	IDesignerSafeSaveFilePromptBuilder IDesignerSafeUserPromptService.BuildSaveFilePrompt() => ((IUserPromptService)this).BuildSaveFilePrompt();

	/// <summary>
	/// Builds a standard Save File prompt.
	/// </summary>
	/// <returns>An <see cref="ISaveFilePromptBuilder"/> that can be used to build the prompt.</returns>
	ISaveFilePromptBuilder IUserPromptService.BuildSaveFilePrompt() => new SaveFilePromptBuilder(this);

	DialogResult IUserPromptService.ShowDialog(Form form) => ShowDialog(form);

	Task<DialogResult> IUserPromptService.ShowDialogAsync(Form form) => ShowDialogAsync(form);

	/// <summary>
	/// The error, warning and message helpers all show a box with only an OK button, so their
	/// result is discarded.
	/// </summary>
	void IDesignerSafeUserPromptService.ShowError(string message) => ShowError(message);

	void IDesignerSafeUserPromptService.ShowError(Exception ex) => ShowError(ex);

	void IDesignerSafeUserPromptService.ShowError(Exception ex, string message) => ShowError(ex, message);

	IOpenFileResult IUserPromptService.ShowFileOpen(IOpenFileOptions options) => ShowFileOpen(options);

	Task<IOpenFileResult> IDesignerSafeUserPromptService.ShowFileOpenAsync(IOpenFileOptions options) => ShowFileOpenAsync(options);

	void IDesignerSafeUserPromptService.ShowFileOpenAsync(IOpenFileOptions options, Action<IOpenFileResult> handler) => ShowFileOpenAsync(options, handler);

	ISaveFileResult IUserPromptService.ShowFileSave(ISaveFileOptions options) => ShowFileSave(options);

	Task<ISaveFileResult> IDesignerSafeUserPromptService.ShowFileSaveAsync(ISaveFileOptions options) => ShowFileSaveAsync(options);

	void IDesignerSafeUserPromptService.ShowFileSaveAsync(ISaveFileOptions options, Action<ISaveFileResult> handler) => ShowFileSaveAsync(options, handler);

	void IDesignerSafeUserPromptService.ShowMessage(string message) => ShowMessage(message);

	void IDesignerSafeUserPromptService.ShowMessage(string message, string caption) => ShowMessage(message, caption);

	/// <summary>
	/// These overloads pass no owner, so the owner is resolved from the registered providers.
	/// </summary>
	DialogResult IUserPromptService.ShowMessageBox(string message, string caption, MessageBoxButtons buttons)
		=> ShowMessageBox(null!, message, caption, buttons, default, default);

	DialogResult IUserPromptService.ShowMessageBox(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		=> ShowMessageBox(null!, message, caption, buttons, icon, default);

	DialogResult IUserPromptService.ShowMessageBox(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
		=> ShowMessageBox(null!, message, caption, buttons, icon, defaultButton);

	DialogResult IUserPromptService.ShowMessageBox(IWin32Window owner, string message, string caption, MessageBoxButtons buttons)
		=> ShowMessageBox(owner, message, caption, buttons, default, default);

	DialogResult IUserPromptService.ShowMessageBox(IWin32Window owner, string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		=> ShowMessageBox(owner, message, caption, buttons, icon, default);

	DialogResult IUserPromptService.ShowMessageBox(IWin32Window owner, string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
		=> ShowMessageBox(owner, message, caption, buttons, icon, defaultButton);

	/// <summary>
	/// The omitted arguments default to no icon and the first button, the same values the longer
	/// overloads accept explicitly.
	/// </summary>
	void IDesignerSafeUserPromptService.ShowMessageBoxAsync(string message, string caption, MessageBoxButtons buttons, Action<DialogResult> handler)
		=> ShowMessageBoxAsync(message, caption, buttons, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, handler);

	void IDesignerSafeUserPromptService.ShowMessageBoxAsync(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, Action<DialogResult> handler)
		=> ShowMessageBoxAsync(message, caption, buttons, icon, MessageBoxDefaultButton.Button1, handler);

	void IDesignerSafeUserPromptService.ShowMessageBoxAsync(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, Action<DialogResult> handler)
		=> ShowMessageBoxAsync(message, caption, buttons, icon, defaultButton, handler);

	/// <summary>
	/// These defaults match the handler-based overloads above, so both async styles behave alike.
	/// </summary>
	Task<DialogResult> IDesignerSafeUserPromptService.ShowMessageBoxAsync(string message, string caption, MessageBoxButtons buttons)
		=> ShowMessageBoxAsync(message, caption, buttons, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);

	Task<DialogResult> IDesignerSafeUserPromptService.ShowMessageBoxAsync(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		=> ShowMessageBoxAsync(message, caption, buttons, icon, MessageBoxDefaultButton.Button1);

	Task<DialogResult> IDesignerSafeUserPromptService.ShowMessageBoxAsync(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
		=> ShowMessageBoxAsync(message, caption, buttons, icon, defaultButton);

	void IDesignerSafeUserPromptService.ShowWarning(string message) => ShowWarning(message);

	void IDesignerSafeUserPromptService.ShowWarning(string message, string caption) => ShowWarning(message, caption);

	/// <summary>
	/// Creates an OpenFileDialog instance based on the specified options.
	/// </summary>
	/// <param name="options">The options to use to initialize the instance.</param>
	/// <returns>A new OpenFileDialog instance based on the specified options.</returns>
	private OpenFileDialog CreateOpenFileDialog(IOpenFileOptions options)
	{
		var openFileDialog = new OpenFileDialog
		{
			AddExtension = options.AddExtension,
			CheckFileExists = options.CheckFileExists,
			CheckPathExists = options.CheckPathExists,
			FilterIndex = Math.Max(1, options.FilterIndex),
			Multiselect = options.Multiselect,
			RestoreDirectory = options.RestoreDirectory,
		};
		// Blank or whitespace option values leave the dialog's own defaults in place instead of
		// overwriting them with empty text.
		if (!string.IsNullOrWhiteSpace(options.DefaultExt))
			openFileDialog.DefaultExt = options.DefaultExt;
		if (!string.IsNullOrWhiteSpace(options.FileName))
			openFileDialog.FileName = options.FileName;
		if (!string.IsNullOrWhiteSpace(options.Filter))
			openFileDialog.Filter = options.Filter;
		if (!string.IsNullOrWhiteSpace(options.InitialDirectory))
			openFileDialog.InitialDirectory = options.InitialDirectory;
		if (!string.IsNullOrWhiteSpace(options.Title))
			openFileDialog.Title = options.Title;
		return openFileDialog;
	}

	/// <summary>
	/// Creates a SaveFileDialog instance based on the specified options.
	/// </summary>
	/// <param name="options">The options to use to initialize the instance.</param>
	/// <returns>A new SaveFileDialog instance based on the specified options.</returns>
	private SaveFileDialog CreateSaveFileDialog(ISaveFileOptions options)
	{
		var saveFileDialog = new SaveFileDialog
		{
			AddExtension = options.AddExtension,
			CheckFileExists = options.CheckFileExists,
			CheckPathExists = options.CheckPathExists,
			CreatePrompt = options.CreatePrompt,
			FilterIndex = Math.Max(1, options.FilterIndex),
			OverwritePrompt = options.OverwritePrompt,
			RestoreDirectory = options.RestoreDirectory,
		};
		// Blank strings are ignored here too, so the dialog's default extension, filter and title
		// survive.
		if (!string.IsNullOrWhiteSpace(options.DefaultExt))
			saveFileDialog.DefaultExt = options.DefaultExt;
		if (!string.IsNullOrWhiteSpace(options.FileName))
			saveFileDialog.FileName = options.FileName;
		if (!string.IsNullOrWhiteSpace(options.Filter))
			saveFileDialog.Filter = options.Filter;
		if (!string.IsNullOrWhiteSpace(options.InitialDirectory))
			saveFileDialog.InitialDirectory = options.InitialDirectory;
		if (!string.IsNullOrWhiteSpace(options.Title))
			saveFileDialog.Title = options.Title;
		return saveFileDialog;
	}

	/// <summary>
	/// Runs the specified user prompt on a new single-threaded apartment thread.
	/// </summary>
	/// <typeparam name="TResult">The type of the prompt's result.</typeparam>
	/// <param name="userPrompt">The function that manages the user prompt</param>
	private Task<TResult> InvokeUserPrompt<TResult>(Func<TResult> userPrompt)
	{
		var taskCompletionSource = new TaskCompletionSource<TResult>();
		// Each prompt gets its own thread. A thread created this way is a foreground thread, so
		// the process stays alive until the prompt closes.
		var thread = new Thread(() =>
		{
			try
			{
				// Any exception from the prompt is caught and stored on the task instead of
				// escaping the thread. An escaped exception would terminate the process.
				var result = userPrompt();
				taskCompletionSource.SetResult(result);
			}
			catch (Exception ex)
			{
				taskCompletionSource.SetException(ex);
			}
		});
		// The apartment state can only be set before Start. Windows Forms dialogs and message
		// boxes need an STA thread.
		thread.SetApartmentState(ApartmentState.STA);
		thread.Start();
		// The task completes only when the prompt returns, so the caller gets control back while
		// the prompt is still open.
		return taskCompletionSource.Task;
	}

	/// <summary>
	/// Shows the specified CommonDialog with the owner provider or without owner provider.
	/// </summary>
	/// <param name="dialog">A CommonDialog that represents the dialog box.</param>
	/// <returns>One of the <see cref="DialogResult"/> values.</returns>
	private DialogResult InvokeWithDialogOwnerWindow(CommonDialog dialog)
	{
		// An owner comes only from the registered providers. Common dialogs have no explicit-owner
		// path here.
		IWin32Window? hWnd = GetDialogOwnerWindow();
		if (hWnd is not null)
			return dialog.ShowDialog(hWnd);
		else
			return dialog.ShowDialog();
	}

	/// <summary>
	/// Creates a result instance for a standard "Open File" prompt.
	/// </summary>
	/// <param name="dialogResult">The original dialog result.</param>
	/// <param name="options">The options used to display the prompt.</param>
	/// <returns>An <see cref="IOpenFileResult"/> that represents the result.</returns>
	protected static IOpenFileResult CreateOpenFileResult(DialogResult dialogResult, IOpenFileOptions options)
		=> new OpenFileResult(dialogResult, options);

	/// <summary>
	/// Creates a result instance for a standard "Save File" prompt.
	/// </summary>
	/// <param name="dialogResult">The original dialog result.</param>
	/// <param name="options">The options used to display the prompt.</param>
	/// <returns>An <see cref="ISaveFileResult"/> that represents the result.</returns>
	protected static ISaveFileResult CreateSaveFileResult(DialogResult dialogResult, ISaveFileOptions options)
		=> new SaveFileResult(dialogResult, options);

	/// <summary>
	/// Gets the dialog owner window.
	/// </summary>
	/// <returns>The dialog owner window.</returns>
	protected IWin32Window? GetDialogOwnerWindow()
	{
		// Lower Priority values are consulted first. OrderBy is stable, so providers with equal
		// priority keep their registration order. The first provider that yields a usable window
		// wins.
		foreach (var item in _ownerProviders.OrderBy(p => p.Priority))
		{
			var dialogOwnerWindow = item.GetDialogOwnerWindow();

			// A provider that returns null, or a window whose handle is still zero, is skipped. A
			// window not yet created cannot parent a dialog.
			if ((dialogOwnerWindow?.Handle ?? IntPtr.Zero) != IntPtr.Zero)
				return dialogOwnerWindow;
		}

		// When no provider yields a window, callers fall back to the parameterless ShowDialog or
		// MessageBox.Show.
		return null;
	}

	/// <summary>
	/// Shows the specific <see cref="Form"/>.
	/// </summary>
	/// <param name="form">The <see cref="Form"/> to show.</param>
	/// <returns>One of the <see cref="DialogResult"/> values.</returns>
	protected virtual DialogResult ShowDialog(Form form)
	{
		if (form is null) throw new ArgumentNullException(nameof(form));

		// The owner is resolved before the form registers itself. If the order were reversed, the
		// form could be picked as its own owner.
		IWin32Window? owner = GetDialogOwnerWindow();
		var formDialogOwnerProvider = new FormUserPromptOwnerProvider(form);
		// While the form is open, prompts raised from inside it can resolve this form as their
		// owner, depending on its priority relative to other providers.
		_ownerProviders.Add(formDialogOwnerProvider);

		try
		{
			return (owner is not null) ? form.ShowDialog(owner) : form.ShowDialog();
		}
		finally
		{
			// The finally block unregisters the form even when ShowDialog throws, so a closed form
			// is never offered as an owner.
			_ownerProviders.Remove(formDialogOwnerProvider);
		}
	}

	/// <summary>
	/// Asynchronously shows the specific <see cref="Form"/>.
	/// </summary>
	/// <param name="form">The <see cref="Form"/> to show.</param>
	/// <returns>A <see cref="Task{DialogResult}"/> that represents the asynchronous operation.</returns>
	protected virtual Task<DialogResult> ShowDialogAsync(Form form)
	{
		if (form is null) throw new ArgumentNullException(nameof(form));


		// As in ShowDialog, the owner is captured before registration, here on the calling thread.
		// The prompt thread then uses that captured window.
		IWin32Window? owner = GetDialogOwnerWindow();
		var formDialogOwnerProvider = new FormUserPromptOwnerProvider(form);
		_ownerProviders.Add(formDialogOwnerProvider);

		return InvokeUserPrompt(() =>
		{
			return (owner is not null) ? form.ShowDialog(owner) : form.ShowDialog();
		}).ContinueWith((task) =>
		{
			// The continuation runs whether the prompt completed or faulted, so the form is always
			// unregistered. If the prompt threw, task.Result rethrows it wrapped in an
			// AggregateException.
			_ownerProviders.Remove(formDialogOwnerProvider);
			return task.Result;
		});
	}

	/// <summary>
	/// Shows an error message box.
	/// </summary>
	/// <param name="message">The message to display in the message box.</param>
	/// <param name="caption">The caption to display in the title bar of the message box.<br/>Specifying null shows the default error caption string.</param>
	protected virtual void ShowError(string message, string? caption = default)
		=> ShowNonInteractiveMessageBox(message, caption ?? DefaultErrorCaption, MessageBoxIcon.Error);

	/// <summary>
	/// Shows an error message box of the specified exception.
	/// </summary>
	/// <param name="ex">An exception to show.</param>
	/// <param name="message">The message to display in the message box. If this argument is null, the exception message is shown.</param>
	protected virtual void ShowError(Exception ex, string? message = default)
	{
		if (ex is null) throw new ArgumentNullException(nameof(ex));
		// A null, empty or whitespace message is replaced by the exception's message. The caption
		// is always the default error caption.
		if (string.IsNullOrWhiteSpace(message)) message = ex.Message;

		ShowNonInteractiveMessageBox(message, DefaultErrorCaption, MessageBoxIcon.Error);
	}

	/// <summary>
	/// Shows a standard "Open File" prompt.
	/// </summary>
	/// <param name="options">The options to display.</param>
	/// <returns>An <see cref="IOpenFileResult"/> instance.</returns>
	protected virtual IOpenFileResult ShowFileOpen(IOpenFileOptions options)
	{
		// The dialog is disposed only after its file names have been copied into the options.
		using (var openFileDialog = CreateOpenFileDialog(options))
		{
			var dialogResult = InvokeWithDialogOwnerWindow(openFileDialog);
			// The options are updated only on OK. On Cancel, FileName and FileNames keep whatever
			// the caller supplied.
			if (dialogResult == DialogResult.OK)
			{
				options.FileName = openFileDialog.FileName;
				// FileNames is copied on every OK, even when Multiselect is off, so callers can
				// always read the array.
				options.FileNames = openFileDialog.FileNames;
			}

			// The result is built from the same options object, which now carries the chosen path
			// or paths.
			return CreateOpenFileResult(dialogResult, options);
		}
	}

	/// <summary>
	/// Shows a standard "Open File" prompt asynchronously.
	/// </summary>
	/// <param name="options">The options to display.</param>
	/// <returns>A <see cref="Task{IOpenFileResult}"/> that represents the asynchronous operation.</returns>
	protected virtual Task<IOpenFileResult> ShowFileOpenAsync(IOpenFileOptions options)
	{
		return InvokeUserPrompt(() => ShowFileOpen(options));
	}

	/// <summary>
	/// Shows a standard "Open File" prompt asynchronously.
	/// </summary>
	/// <param name="options">The options to display.</param>
	/// <param name="handler">The action to perform when the result is available.</param>
	protected virtual void ShowFileOpenAsync(IOpenFileOptions options, Action<IOpenFileResult> handler)
	{
		// The caller's synchronization context is captured here, which throws if the calling
		// thread has none. The handler then runs back on the caller's thread.
		var uiTaskScheduler = TaskScheduler.FromCurrentSynchronizationContext();
		// If the prompt faulted, previousTask.Result rethrows inside the continuation and the
		// handler is not called.
		InvokeUserPrompt(() => ShowFileOpen(options)).ContinueWith((previousTask) => handler(previousTask.Result), uiTaskScheduler);
	}

	/// <summary>
	/// Shows a standard Save File prompt.
	/// </summary>
	/// <param name="options">The options to display.</param>
	/// <returns>An <see cref="ISaveFileResult"/> instance.</returns>
	protected virtual ISaveFileResult ShowFileSave(ISaveFileOptions options)
	{
		using (var saveFileDialog = CreateSaveFileDialog(options))
		{
			var dialogResult = InvokeWithDialogOwnerWindow(saveFileDialog);
			// Only FileName is updated on OK, because the save dialog returns a single path.
			if (dialogResult == DialogResult.OK)
				options.FileName = saveFileDialog.FileName;

			return CreateSaveFileResult(dialogResult, options);
		}
	}

	/// <summary>
	/// Shows a standard Save File prompt asynchronously.
	/// </summary>
	/// <param name="options">The options to display.</param>
	/// <returns>A <see cref="Task{ISaveFileResult}"/> that represents the asynchronous operation.</returns>
	protected virtual Task<ISaveFileResult> ShowFileSaveAsync(ISaveFileOptions options)
	{
		return InvokeUserPrompt(() => ShowFileSave(options));
	}

	/// <summary>
	/// Shows a standard Save File prompt asynchronously.
	/// </summary>
	/// <param name="options">The options to display.</param>
	/// <param name="handler">The action to perform when the result is available.</param>
	protected virtual void ShowFileSaveAsync(ISaveFileOptions options, Action<ISaveFileResult> handler)
	{
		// Same rule as the open-file overload: the calling thread needs a synchronization context,
		// and the handler runs on it.
		var uiTaskScheduler = TaskScheduler.FromCurrentSynchronizationContext();
		InvokeUserPrompt(() => ShowFileSave(options)).ContinueWith((previousTask) => handler(previousTask.Result), uiTaskScheduler);
	}

	/// <summary>
	/// Shows a message.
	/// </summary>
	/// <param name="message">The message to display.</param>
	/// <param name="caption">The caption to display in the title bar, or null to display the default message caption.</param>
	protected virtual void ShowMessage(string message, string? caption = default)
		=> ShowNonInteractiveMessageBox(message, caption ?? DefaultMessageCaption, MessageBoxIcon.Information);

	/// <summary>
	/// Shows the specified message box with the specified owner.
	/// </summary>
	/// <param name="owner">An <see cref="IWin32Window"/> that represents any window that owns the modal MessageBox.</param>
	/// <param name="message">The text to display in the message box.</param>
	/// <param name="caption">The text to display in the title bar of the message box.</param>
	/// <param name="buttons">One of the <see cref="MessageBoxButtons"/> values that specifies which buttons to display in the message box.</param>
	/// <param name="icon">One of the <see cref="MessageBoxIcon"/> values that specifies which icon to display in the message box.</param>
	/// <param name="defaultButton">One of the <see cref="MessageBoxDefaultButton"/> values that specifies the default button to display on the message box.</param>
	/// <returns>One of the <see cref="DialogResult"/> values.</returns>
	protected virtual DialogResult ShowMessageBox(IWin32Window? owner, string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
	{
		// An explicit owner always wins. A null owner falls back to the highest-priority provider
		// window, and then to no owner.
		owner ??= GetDialogOwnerWindow();

		return (owner is not null) ?
			MessageBox.Show(owner, message, caption, buttons, icon, defaultButton) :
			MessageBox.Show(message, caption, buttons, icon, defaultButton);
	}

	/// <summary>
	/// Shows the specified message box asynchronously.
	/// </summary>
	/// <param name="message">The text to display in the message box.</param>
	/// <param name="caption">The text to display in the title bar of the message box.</param>
	/// <param name="buttons">One of the <see cref="MessageBoxButtons"/> values that specifies which buttons to display in the message box.</param>
	/// <param name="icon">One of the <see cref="MessageBoxIcon"/> values that specifies which icon to display in the message box.</param>
	/// <param name="defaultButton">One of the <see cref="MessageBoxDefaultButton"/> values that specifies the default button to display on the message box.</param>
	/// <returns>A <see cref="Task{DialogResult}"/> that represents the asynchronous operation.</returns>
	protected virtual Task<DialogResult> ShowMessageBoxAsync(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
	{
		// The owner is resolved from the providers on the prompt thread, not on the caller's
		// thread.
		return InvokeUserPrompt(() => ShowMessageBox(null!, message, caption, buttons, icon, defaultButton));
	}

	/// <summary>
	/// Shows the specified message box asynchronously.
	/// </summary>
	/// <param name="message">The text to display in the message box.</param>
	/// <param name="caption">The text to display in the title bar of the message box.</param>
	/// <param name="buttons">One of the <see cref="MessageBoxButtons"/> values that specifies which buttons to display in the message box.</param>
	/// <param name="icon">One of the <see cref="MessageBoxIcon"/> values that specifies which icon to display in the message box.</param>
	/// <param name="defaultButton">One of the <see cref="MessageBoxDefaultButton"/> values that specifies the default button to display on the message box.</param>
	/// <param name="handler">The action to perform when the result is available.</param>
	protected virtual void ShowMessageBoxAsync(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, Action<DialogResult> handler)
	{
		// The calling thread needs a synchronization context. The message box itself runs on a
		// separate STA thread.
		var uiTaskScheduler = TaskScheduler.FromCurrentSynchronizationContext();
		InvokeUserPrompt(() => ShowMessageBox(null!, message, caption, buttons, icon, defaultButton))
			.ContinueWith((previousTask) => handler(previousTask.Result), uiTaskScheduler);
	}

	/// <summary>
	/// Shows the specified non-interactive message box.
	/// </summary>
	/// <param name="message">The message to display in the non-interactive message box.</param>
	/// <param name="caption">The caption to display in the title bar of the non-interactive message box.</param>
	/// <param name="icon">One of the MessageBoxIcon values that specifies which icon to display in the non-interactive message box.</param>
	protected virtual void ShowNonInteractiveMessageBox(string message, string caption, MessageBoxIcon icon)
		=> ShowMessageBox(null!, message, caption, MessageBoxButtons.OK, icon, MessageBoxDefaultButton.Button1);

	/// <summary>
	/// Shows a warning message box.
	/// </summary>
	/// <param name="message">The message to display in the message box.</param>
	/// <param name="caption">The caption to display in the title bar of the message box.<br/>Specifying null shows the default warning caption string.</param>
	protected virtual void ShowWarning(string message, string? caption = default)
		=> ShowNonInteractiveMessageBox(message, caption ?? DefaultWarningCaption, MessageBoxIcon.Warning);

	#endregion
}
