/*
 * Tests the prompt service without showing any real dialog. A subclass overrides the three
 * protected display hooks; each hook records what it was given and answers OK. The test then
 * drives the public interface with three message calls, then an open-file builder and a save-file
 * builder. It checks the recorded captions and icons, the filter strings the builders compose, and
 * which filter entry each `select: true` picks.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Services;
using QuaneniaSoftware.UI.WinForms.Services.Implementation;
using Xunit;

namespace QuaneniaSoftware.Tests.Shared
{

	public class UserPromptServiceTests
	{

		/// <summary>
		/// The prompt service with the message box and the file dialogs answered as a user would answer them.
		/// </summary>
		private class AnsweringUserPromptService : UserPromptService
		{
			/// <summary>
			/// Each shown message box, in call order, as "caption: message (buttons, icon)", so one
			/// assertion checks all three calls.
			/// </summary>
			public readonly List<string> MessageBoxes = new List<string>();
			/// <summary>
			/// Both file hooks set this field, so after each Show it holds the options of whichever
			/// hook ran last.
			/// </summary>
			public ISelectFileOptions LastOptions;

			protected override DialogResult ShowMessageBox(IWin32Window owner, string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
			{
				this.MessageBoxes.Add($"{caption}: {message} ({buttons}, {icon})");
				return DialogResult.OK;
			}

			protected override IOpenFileResult ShowFileOpen(IOpenFileOptions options)
			{
				this.LastOptions = options;
				// Sets the file name as a user's pick would before the result is built, so the
				// result's Options carry it.
				options.FileName = "/tmp/a.txt";
				return CreateOpenFileResult(DialogResult.OK, options);
			}

			protected override ISaveFileResult ShowFileSave(ISaveFileOptions options)
			{
				this.LastOptions = options;
				options.FileName = "/tmp/b.png";
				return CreateSaveFileResult(DialogResult.OK, options);
			}
		}

		[Fact]
		public void UserPromptServiceBuildsMessageOpenAndSavePrompts()
		{
			var service = new AnsweringUserPromptService();
			IUserPromptService prompts = service;

			prompts.ShowWarning("Disk is full");
			prompts.ShowError(new System.IO.IOException("Cannot read"));
			prompts.ShowMessage("Done");
			Assert.Equal(new[]
			{
				$"Warning: Disk is full (OK, {MessageBoxIcon.Warning})",
				$"Error: Cannot read (OK, {MessageBoxIcon.Error})",
				$"Message: Done (OK, {MessageBoxIcon.Information})",
			}, service.MessageBoxes);

			IOpenFileResult opened = prompts.BuildOpenFilePrompt()
				.WithTitle("Open Text")
				.WithFilter("Text Files", "*.txt")
				.WithFilterForAllFiles(select: true)
				.Show();
			Assert.Equal(DialogResult.OK, opened.DialogResult);
			Assert.Equal("/tmp/a.txt", opened.Options.FileName);
			Assert.Equal("Open Text", service.LastOptions.Title);
			// Filters join as "name (pattern)|pattern" pairs. The all-files entry is second, and
			// `select: true` on it gives FilterIndex 2, so the index counts from one.
			Assert.Equal("Text Files (*.txt)|*.txt|All Files (*.*)|*.*", service.LastOptions.Filter);
			Assert.Equal(2, service.LastOptions.FilterIndex);

			ISaveFileResult saved = prompts.BuildSaveFilePrompt()
				.WithFilterForImageFiles(includeMetafiles: true, select: true)
				.WithFileName("b.png")
				.Show();
			Assert.Equal("/tmp/b.png", saved.Options.FileName);
			Assert.True(saved.Options.OverwritePrompt);
			Assert.Equal("All Image Files (*.bmp;*.gif;*.ico;*.jpg;*.jpeg;*.png;*.emf;*.wmf)|*.bmp;*.gif;*.ico;*.jpg;*.jpeg;*.png;*.emf;*.wmf|Bitmap Files (*.bmp;*.gif;*.ico;*.jpg;*.jpeg;*.png)|*.bmp;*.gif;*.ico;*.jpg;*.jpeg;*.png|Metafiles (*.emf;*.wmf)|*.emf;*.wmf", service.LastOptions.Filter);
			// Here `select: true` picks the first entry, "All Image Files". With
			// `includeMetafiles` set, the bitmap and metafile groups follow it.
			Assert.Equal(1, service.LastOptions.FilterIndex);
		}

	}

}
