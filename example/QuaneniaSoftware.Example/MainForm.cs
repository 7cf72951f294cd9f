using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Exporters;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Tagging.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Bars;
using QuaneniaSoftware.UI.WinForms.Controls.Docking;
using QuaneniaSoftware.UI.WinForms.Controls.MarkupLabel;
using QuaneniaSoftware.Text.Languages.JavaScript.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.Wizard;
using QuaneniaSoftware.UI.WinForms.Drawing;
using QuaneniaSoftware.UI.WinForms.Services;
using QuaneniaSoftware.UI.WinForms.Services.Implementation;

namespace QuaneniaSoftware.Example
{

	/// <summary>
	/// The example program's one form: it hosts the suite's controls the way a host program does.
	/// </summary>
	public class MainForm : Form
	{

		/// <summary>
		/// Initializes a new instance of the <see cref="MainForm"/> class.
		/// </summary>
		public MainForm()
		{
			this.Text = "Quanenia WinForms Controls";
			this.ClientSize = new Size(1000, 700);
			this.StartPosition = FormStartPosition.CenterScreen;
			this.LayoutFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Quanenia", "Example");

			// A color picker, as a host shows one: the picked color is reported when the user picks it.
			var colorsPanel = new Panel { Name = "colorsPanel" };
			var colorPicker = new StandardColorPicker { Location = new Point(8, 8), Name = "colorPicker" };
			var pickedColorLabel = new Label { Location = new Point(8, 196), AutoSize = true, Name = "pickedColorLabel", Text = "Picked color: none" };
			colorPicker.SelectedColorChanged += (sender, e) => pickedColorLabel.Text = "Picked color: " + UIColor.FromColor(colorPicker.SelectedColor).ToWebColor();
			colorsPanel.Controls.Add(colorPicker);
			colorsPanel.Controls.Add(pickedColorLabel);

			// A color drop-down, as a host opens one from a button: it shows below the button without taking the focus and
			// closes when a color is picked from it.
			var colorPopup = new StandardColorPickerPopup();
			var colorButton = new Button { Location = new Point(8, 220), AutoSize = true, Name = "colorButton", Text = "More colors..." };
			colorButton.Click += (sender, e) =>
			{
				colorPopup.NegotiateLocation(colorButton.RectangleToScreen(colorButton.ClientRectangle), 0);
				colorPopup.ShowPopup(colorButton, false);
			};
			colorPopup.SelectedColorChanged += (sender, e) => pickedColorLabel.Text = "Picked color: " + UIColor.FromColor(colorPopup.SelectedColor).ToWebColor();
			this.Disposed += (sender, e) => colorPopup.Dispose();
			colorsPanel.Controls.Add(colorButton);

			// A host asks the user for a file through the prompt service, which the suite's controls use as well.
			var outputPanel = new Panel { Name = "outputPanel" };
			var openButton = new Button { Location = new Point(8, 8), AutoSize = true, Name = "openButton", Text = "Open File..." };
			var openedFileLabel = new Label { Location = new Point(116, 14), AutoSize = true, Name = "openedFileLabel", Text = "Opened file: none" };
			openButton.Click += (sender, e) =>
			{
				IOpenFileResult result = UserPromptService.Default.BuildOpenFilePrompt().WithTitle("Open File").WithFilterForAllFiles(select: true).Show();
				if (result.DialogResult == DialogResult.OK)
					openedFileLabel.Text = "Opened file: " + result.Options.FileName;
			};
			outputPanel.Controls.Add(openButton);
			outputPanel.Controls.Add(openedFileLabel);

			// A MarkupLabel shows formatted text; a click on its link puts the link's address in the title.
			var markupLabel = new MarkupLabel { Dock = DockStyle.Bottom, Height = 40 };
			markupLabel.Text = "<b>Quanenia</b> <i>WinForms</i> <u>controls</u>: <span style='color: #C00000'>MarkupLabel</span><br/><a href='https://example.org/'>A link</a>";
			markupLabel.LinkClick += (sender, e) => this.Text = e.Element.HRef;
			outputPanel.Controls.Add(markupLabel);

			// Menus, toolbars and a status bar: a bar manager docks a menu bar and a toolbar in a host panel, whose Greet
			// command writes in the status bar. Without a licence the bars are refused (the licence form, then a
			// LicenseException) and the refusal stands in their place.
			try
			{
				CreateBars();
			}
			catch (LicenseException ex)
			{
				this.Controls.Add(new Label { Dock = DockStyle.Bottom, Height = 40, Name = "barsRefusal", Text = ex.Message });
			}

			// A TabStrip with three pages; its close button closes the selected page. The TabStrip checks the Docking
			// licence when it is created: without one the licence form shows, and the refusal stands in its place.
			Control startContent;
			try
			{
				var tabStrip = new TabStrip { Dock = DockStyle.Fill, Name = "tabStrip", CloseButtonVisible = true, TabOverflowStyle = TabStripTabOverflowStyle.ScrollButtons };
				foreach (string name in new[] { "Start", "Colors", "Notes" })
				{
					var page = new TabStripPage(name.ToLowerInvariant(), name, null);
					page.Controls.Add(new Label { Location = new Point(8, 8), AutoSize = true, Text = "The " + name + " page." });
					tabStrip.Pages.Add(page);
				}
				tabStrip.Command += (sender, e) =>
				{
					if ((e.Command == TabStrip.CloseCommand) && (tabStrip.SelectedPage != null))
						tabStrip.Pages.Remove(tabStrip.SelectedPage);
				};
				startContent = tabStrip;
			}
			catch (LicenseException ex)
			{
				startContent = new Label { Dock = DockStyle.Fill, Name = "tabStripRefusal", Text = ex.Message };
			}

			// A dock manager hosts the colors and output panels in tool windows docked left and bottom, and tabbed
			// documents in the middle. It checks no licence.
			this.dockManager = new DockManager();
			((ISupportInitialize)this.dockManager).BeginInit();
			this.dockManager.HostContainerControl = this;
			this.dockManager.DocumentMdiStyle = DocumentMdiStyle.Tabbed;
			this.dockManager.DocumentWindowsCanFloat = true;
			((ISupportInitialize)this.dockManager).EndInit();
			new ToolWindow(this.dockManager, "colors", "Colors", null, colorsPanel) { DockedSize = new Size(250, 250) }.DockTo(this.dockManager, DockOperationType.LeftOuter);
			new ToolWindow(this.dockManager, "output", "Output", null, outputPanel) { DockedSize = new Size(200, 120) }.DockTo(this.dockManager, DockOperationType.BottomOuter);

			// A SyntaxEditor in the first document, as a host creates one, showing a document: the example text of the language
			// that SimpleBasic.langdef (beside the program) defines, with line numbers, and the outlining, squiggles, bookmarks
			// and adornments that SimpleBasicFeatures adds. The editor checks the SyntaxEditor
			// licence when it is created: without one the licence form shows, and the refusal stands in its place.
			Control codeContent;
			try
			{
				var syntaxEditor = new SyntaxEditor { Name = "syntaxEditor", IsLineNumberMarginVisible = true, IsOutliningMarginVisible = true, IsIndicatorMarginVisible = true };
				var document = new EditorDocument();
				string languagePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SimpleBasic.langdef");
				if (File.Exists(languagePath))
				{
					ISyntaxLanguage language = new SyntaxLanguageDefinitionSerializer().LoadFromFile(languagePath);
					SimpleBasicFeatures.Register(language);
					document.Language = language;
					document.SetText(document.Language.GetService<IExampleTextProvider>().ExampleText);
				}
				else
					document.SetText("' The example's language definition, SimpleBasic.langdef, is not beside the program.");
				// The text the document is loaded with is no undo step
				document.UndoHistory.Clear();
				syntaxEditor.Document = document;
				// Completion, quick info, parameter info and code snippets (Snippets, beside the program) for the language,
				// as a host adds them.
				if (File.Exists(languagePath))
					SimpleBasicIntelliPrompt.Register(syntaxEditor, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Snippets"));
				this.codeDocuments["Program.bas"] = document;
				this.syntaxEditor = syntaxEditor;
				codeContent = syntaxEditor;
			}
			catch (LicenseException ex)
			{
				codeContent = new Label { Dock = DockStyle.Fill, Name = "syntaxEditorRefusal", Text = ex.Message };
			}
			this.codeWindow = new DocumentWindow(this.dockManager, "code", "Program.bas", null, codeContent);
			this.codeWindow.Activate();
			new DocumentWindow(this.dockManager, "start", "Start", null, startContent).Activate();
			this.CreateDocument("notes", "Notes");
			// The editor's document is the one in front at the start
			this.codeWindow.Activate();

			// The View menu saves the tool window and document layouts to files and loads them back; the Window menu
			// arranges the documents. A menu command runs a wizard dialog; without a licence for the Wizard it is refused.
			var menu = new MenuStrip { Name = "menu" };
			var viewMenu = new ToolStripMenuItem("&View") { Name = "viewMenu" };
			viewMenu.DropDownItems.Add(new ToolStripMenuItem("&Save Layout", null, (sender, e) => this.SaveLayout()) { Name = "saveLayoutMenuItem" });
			viewMenu.DropDownItems.Add(new ToolStripMenuItem("&Load Layout", null, (sender, e) => this.LoadLayout()) { Name = "loadLayoutMenuItem" });
			var windowMenu = new ToolStripMenuItem("&Window") { Name = "windowMenu" };
			windowMenu.DropDownItems.Add(new ToolStripMenuItem("&New Document", null, (sender, e) => this.CreateDocument("document" + (++this.documentCount), "Document " + this.documentCount)) { Name = "newDocumentMenuItem" });
			foreach (DocumentMdiStyle style in new[] { DocumentMdiStyle.Tabbed, DocumentMdiStyle.Standard, DocumentMdiStyle.ToolWindowInnerFill, DocumentMdiStyle.None })
				windowMenu.DropDownItems.Add(new ToolStripMenuItem(style.ToString(), null, (sender, e) => this.dockManager.DocumentMdiStyle = style) { Name = style + "MenuItem" });
			windowMenu.DropDownItems.Add(new ToolStripMenuItem("&Cascade", null, (sender, e) => this.dockManager.CascadeDocuments()) { Name = "cascadeMenuItem" });
			windowMenu.DropDownItems.Add(new ToolStripMenuItem("Tile &Horizontally", null, (sender, e) => this.dockManager.TileDocumentsHorizontally()) { Name = "tileHorizontallyMenuItem" });
			windowMenu.DropDownItems.Add(new ToolStripMenuItem("Tile &Vertically", null, (sender, e) => this.dockManager.TileDocumentsVertically()) { Name = "tileVerticallyMenuItem" });
			// The Code menu shows a JavaScript or a JSON document in the SyntaxEditor in place of the Simple Basic one, and
			// formats the document or the selection as its language does. Each language checks the licence of the JavaScript
			// add-on when it is created: without one the licence form shows, and the refusal is shown in a message.
			var codeMenu = new ToolStripMenuItem("&Code") { Name = "codeMenu", Enabled = this.syntaxEditor != null };
			codeMenu.DropDownItems.Add(new ToolStripMenuItem("Program.&bas", null, (sender, e) => this.ShowCodeDocument("Program.bas", null, null)) { Name = "basicDocumentMenuItem" });
			codeMenu.DropDownItems.Add(new ToolStripMenuItem("&script.js", null, (sender, e) => this.ShowCodeDocument("script.js", () => new JavaScriptSyntaxLanguage(), JavaScriptText)) { Name = "javaScriptDocumentMenuItem" });
			codeMenu.DropDownItems.Add(new ToolStripMenuItem("&data.json", null, (sender, e) => this.ShowCodeDocument("data.json", () => new JsonSyntaxLanguage(), JsonText)) { Name = "jsonDocumentMenuItem" });
			codeMenu.DropDownItems.Add(new ToolStripSeparator());
			codeMenu.DropDownItems.Add(new ToolStripMenuItem("Format &Document", null, (sender, e) => this.syntaxEditor.ActiveView.ExecuteEditAction(new FormatDocumentAction())) { Name = "formatDocumentMenuItem" });
			codeMenu.DropDownItems.Add(new ToolStripMenuItem("Format &Selection", null, (sender, e) => this.syntaxEditor.ActiveView.ExecuteEditAction(new FormatSelectionAction())) { Name = "formatSelectionMenuItem" });
			codeMenu.DropDownItems.Add(new ToolStripMenuItem("Co&mment Lines", null, (sender, e) => this.syntaxEditor.ActiveView.ExecuteEditAction(new CommentLinesAction())) { Name = "commentLinesMenuItem" });
			codeMenu.DropDownItems.Add(new ToolStripMenuItem("&Uncomment Lines", null, (sender, e) => this.syntaxEditor.ActiveView.ExecuteEditAction(new UncommentLinesAction())) { Name = "uncommentLinesMenuItem" });
			codeMenu.DropDownItems.Add(new ToolStripSeparator());
			this.AddFeatureMenuItems(codeMenu);
			var toolsMenu = new ToolStripMenuItem("&Tools");
			toolsMenu.DropDownItems.Add(new ToolStripMenuItem("&Setup Wizard...", null, (sender, e) => this.ShowSetupWizard()) { Name = "setupWizardMenuItem" });
			menu.Items.Add(viewMenu);
			menu.Items.Add(windowMenu);
			menu.Items.Add(codeMenu);
			menu.Items.Add(toolsMenu);
			this.MainMenuStrip = menu;
			this.Controls.Add(menu);
		}

		/// <summary>
		/// Gets the dock manager that hosts the tool windows and documents.
		/// </summary>
		public DockManager DockManager => this.dockManager;

		/// <summary>
		/// Gets or sets the folder where the View menu saves the layouts.
		/// </summary>
		public string LayoutFolder { get; set; }

		private DockManager dockManager;
		private int documentCount;
		private SyntaxEditor syntaxEditor;
		private DocumentWindow codeWindow;
		private readonly Dictionary<string, IEditorDocument> codeDocuments = new Dictionary<string, IEditorDocument>();

		private const string JavaScriptText = "// Greets the users of a page.\n" +
			"class Greeter {\n\tconstructor(name) {\n\t\tthis.name = name;\n\t}\n\n\tgreet(users) {\n" +
			"\t\treturn users.filter(user => /^[A-Z]/.test(user)).map(user => `Hello, ${user}, from ${this.name}!`);\n\t}\n}\n\n" +
			"function main() {\n\tvar greeter = new Greeter(\"Quanenia\");\n\tvar options = { loud: true, times: [1, 2, 3] };\n" +
			"\tif (options.loud)\n\t\tconsole.log(greeter.greet([\"Ada\", \"bob\"]).join(\"\\n\"));\n}\n";

		private const string JsonText = "{\n\t\"name\": \"quanenia-example\",\n\t\"version\": \"1.0.0\",\n\t\"private\": true,\n" +
			"\t\"keywords\": [\"editor\", \"docking\", \"bars\"],\n\t\"settings\": {\n\t\t\"tabSize\": 4,\n" +
			"\t\t\"wordWrap\": false,\n\t\t\"ratio\": -1.5e3,\n\t\t\"theme\": null\n\t}\n}\n";

		/// <summary>
		/// Shows a document in the SyntaxEditor, made in the language the first time with the text.
		/// </summary>
		private void ShowCodeDocument(string title, Func<ISyntaxLanguage> createLanguage, string text)
		{
			try
			{
				if (!this.codeDocuments.TryGetValue(title, out IEditorDocument document))
				{
					document = new EditorDocument { Language = createLanguage() };
					document.SetText(text);
					document.UndoHistory.Clear();
					this.codeDocuments[title] = document;
				}
				this.syntaxEditor.Document = document;
				this.codeWindow.Text = title;
				this.codeWindow.Activate();
			}
			catch (LicenseException ex)
			{
				MessageBox.Show(this, ex.Message, title);
			}
		}

		/// <summary>
		/// Adds the items of the editor's features to the Code menu: outlining, bookmarks, macros, the dark palette, print preview
		/// and export.
		/// </summary>
		private void AddFeatureMenuItems(ToolStripMenuItem codeMenu)
		{
			SyntaxEditor editor = this.syntaxEditor;
			void Add(string text, string name, Action action) => codeMenu.DropDownItems.Add(new ToolStripMenuItem(text, null, (sender, e) => action()) { Name = name });
			Add("&Toggle Outlining Expansion", "toggleOutliningMenuItem", () => editor.ActiveView.ExecuteEditAction(new ToggleOutliningExpansionAction()));
			Add("&Collapse to Definitions", "collapseToDefinitionsMenuItem", () => editor.ActiveView.ExecuteEditAction(new CollapseToDefinitionsAction()));
			Add("&Expand All Outlining", "expandAllOutliningMenuItem", () => editor.ActiveView.ExecuteEditAction(new ExpandAllOutliningAction()));
			Add("Toggle &Bookmark", "toggleBookmarkMenuItem", () => editor.Document.IndicatorManager.Bookmarks.Toggle(editor.ActiveView.CurrentSnapshot.Lines[editor.ActiveView.Selection.CaretPosition.Line],
				new BookmarkIndicatorTag { ContentProvider = new PlainTextContentProvider("Bookmark") }));
			Add("&Record Macro", "recordMacroMenuItem", () => editor.ActiveView.ExecuteEditAction(new ToggleMacroRecordingAction()));
			Add("Run &Macro", "runMacroMenuItem", () => editor.ActiveView.ExecuteEditAction(new RunMacroAction()));
			Add("&Dark Colors", "darkColorsMenuItem", () =>
			{
				// The registry's palette colours the text; the editor's own colours its background and plain text
				IHighlightingStyleRegistry registry = AmbientHighlightingStyleRegistry.Instance;
				bool isDark = registry.CurrentColorPalette != registry.DarkColorPalette;
				registry.CurrentColorPalette = isDark ? registry.DarkColorPalette : registry.LightColorPalette;
				editor.BackColor = isDark ? Color.FromArgb(30, 30, 30) : SystemColors.Window;
				editor.ForeColor = isDark ? Color.Gainsboro : SystemColors.WindowText;
			});
			Add("Print Pre&view...", "printPreviewMenuItem", () =>
			{
				editor.PrintSettings.DocumentTitle = this.codeWindow.Text;
				try
				{
					editor.ShowPrintPreviewDialog();
				}
				catch (InvalidPrinterException ex)
				{
					MessageBox.Show(this, ex.Message, "Print Preview");
				}
			});
			Add("Export to &HTML", "exportHtmlMenuItem", () =>
			{
				IHtmlTextExporter exporter = new TextExporterFactory(AmbientHighlightingStyleRegistry.Instance).CreateHtmlInline();
				exporter.Title = this.codeWindow.Text;
				this.Export(editor, this.codeWindow.Text + ".html", exporter);
			});
			Add("Export to R&TF", "exportRtfMenuItem", () => this.Export(editor, this.codeWindow.Text + ".rtf", new TextExporterFactory(AmbientHighlightingStyleRegistry.Instance).CreateRtf()));
		}

		/// <summary>
		/// Exports the editor's text to a file in the layout folder, and names the file in the title.
		/// </summary>
		private void Export(SyntaxEditor editor, string fileName, ITextExporter exporter)
		{
			ITextSnapshot snapshot = editor.Document.CurrentSnapshot;
			Directory.CreateDirectory(this.LayoutFolder);
			string path = Path.Combine(this.LayoutFolder, fileName);
			File.WriteAllText(path, exporter.Export(snapshot, new[] { snapshot.SnapshotRange.TextRange }));
			this.Text = "Exported to " + path;
		}

		/// <summary>
		/// Creates a document holding a text box, in the dock manager's document style.
		/// </summary>
		private void CreateDocument(string key, string text)
		{
			var textBox = new TextBox { Multiline = true, ScrollBars = ScrollBars.Both, Name = key + "TextBox" };
			new DocumentWindow(this.dockManager, key, text, null, textBox).Activate();
		}

		/// <summary>
		/// Saves the tool window and document layouts in the layout folder.
		/// </summary>
		public void SaveLayout()
		{
			Directory.CreateDirectory(this.LayoutFolder);
			this.dockManager.SaveToolWindowLayoutToFile(Path.Combine(this.LayoutFolder, "ToolWindowLayout.xml"));
			this.dockManager.SaveDocumentLayoutToFile(Path.Combine(this.LayoutFolder, "DocumentLayout.xml"));
		}

		/// <summary>
		/// Loads the tool window and document layouts from the layout folder; where no layout was saved there, it tells the
		/// user so and leaves the layout as it is.
		/// </summary>
		public void LoadLayout()
		{
			try
			{
				this.dockManager.LoadToolWindowLayoutFromFile(Path.Combine(this.LayoutFolder, "ToolWindowLayout.xml"));
				this.dockManager.LoadDocumentLayoutFromFile(Path.Combine(this.LayoutFolder, "DocumentLayout.xml"));
			}
			catch (FileNotFoundException ex)
			{
				MessageBox.Show(this, ex.Message, "Load Layout");
			}
		}

		private void ShowSetupWizard()
		{
			try
			{
				using (var form = new SetupWizardForm())
					form.ShowDialog(this);
			}
			catch (LicenseException ex)
			{
				MessageBox.Show(this, ex.Message, "Setup Wizard");
			}
		}

		/// <summary>
		/// A wizard dialog with a welcome page and two interior pages, its title showing the step.
		/// </summary>
		private sealed class SetupWizardForm : WizardDialogForm
		{
			public SetupWizardForm()
			{
				this.TitleBarText = "Setup";
				this.TitleStyle = WizardDialogTitleStyle.Step;
				((ISupportInitialize)this.Wizard).BeginInit();
				this.Wizard.Pages.Add(new WizardWelcomePage { PageCaption = "Welcome" });
				this.Wizard.Pages.Add(new WizardPage { PageCaption = "Options", PageDescription = "Choose the options to set up." });
				this.Wizard.Pages.Add(new WizardPage { PageCaption = "Ready", PageDescription = "Press Finish to set up." });
				((ISupportInitialize)this.Wizard).EndInit();
			}
		}

		/// <summary>
		/// Adds the panel that hosts the bars: a menu bar and a toolbar that run the Greet command, and a status bar. The
		/// panel is on the form before the bar manager is initialized, as the manager finds its host form then.
		/// </summary>
		private void CreateBars()
		{
			var barManager = new BarManager();
			var statusBar = new QuaneniaSoftware.UI.WinForms.Controls.Bars.StatusBar { Dock = DockStyle.Bottom, Height = 22, Name = "statusBar" };
			var statusPanel = new StatusBarLabelPanel("Status", 200, "Ready", QuaneniaSoftware.UI.WinForms.Controls.Bars.StatusBarPanelAutoSize.Spring);
			statusBar.Panels.Add(statusPanel);
			var barsHost = new Panel { Dock = DockStyle.Bottom, Height = 80, Name = "barsHost" };
			barsHost.Controls.Add(statusBar);
			this.Controls.Add(barsHost);

			((ISupportInitialize)barManager).BeginInit();
			barManager.HostContainerControl = barsHost;
			var greetCommand = new BarButtonCommand("Help", "Greet", "&Greet", -1);
			greetCommand.KeyboardShortcuts.Add(new BarKeyboardShortcut(null, Keys.None, Keys.F5));
			var helpCommand = new BarPopupButtonCommand("Menu", "Help", "&Help", -1);
			barManager.Commands.Add(greetCommand);
			barManager.Commands.Add(helpCommand);
			var helpLink = (BarPopupButtonLink)helpCommand.CreateCommandLink();
			helpLink.CommandLinks.Add(greetCommand.CreateCommandLink());
			var menuBar = new MenuBar("MainMenu") { Active = true };
			menuBar.CommandLinks.Add(helpLink);
			barManager.DockableToolBars.Add(menuBar);
			var toolBar = new DockableToolBar("Standard") { Active = true };
			toolBar.CommandLinks.Add(greetCommand.CreateCommandLink());
			barManager.DockableToolBars.Add(toolBar);
			((ISupportInitialize)barManager).EndInit();
			barManager.CommandClick += (sender, e) =>
			{
				if (e.Command == greetCommand)
					statusPanel.Text = "Hello from the bars (" + DateTime.Now.ToLongTimeString() + ")";
			};
		}

	}

}
