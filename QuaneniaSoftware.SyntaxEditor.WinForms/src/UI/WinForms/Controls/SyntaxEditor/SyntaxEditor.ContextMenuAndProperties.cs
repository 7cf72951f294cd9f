using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Printing;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using QuaneniaSoftware;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Products.SyntaxEditor;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.UI;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

/// <summary>
/// Represents an advanced code editor that supports multiple views, syntax highlighting, code completion, outlining, and more.
/// </summary>
public partial class SyntaxEditor : UIControl, INotifyPropertyChanged, IWeakEventListener
{
	/// <summary>
	/// A separator item whose text is "-".
	/// </summary>
	private static ToolStripSeparator CreateDefaultContextMenuSeparator() => new() { Text = "-" };

	[SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "targetView")]
	private ToolStripMenuItem CreateDefaultContextMenuCommandItem(IEditorView targetView, string text, IEditAction command)
	{
		var item = new ToolStripMenuItem();
		// The command runs on targetView through ExecuteActiveViewAction when the item is clicked,
		// not when the menu is built.
		item.Click += (sender, e) => ExecuteActiveViewAction(actionView => command.Execute(actionView), targetView);
		// Every "&&" is removed from the resource text before display.
		item.Text = text.Replace("&&", string.Empty);
		return item;
	}

	protected virtual ContextMenuStrip CreateDefaultContextMenu(IEditorView targetView)
	{
		// A null target view falls back to the view that is active when the menu is built.
		targetView ??= ActiveView;

		var menu = new ContextMenuStrip();
		var items = menu.Items;
		items.Add(CreateDefaultContextMenuCommandItem(targetView, SR.GetString(SRName.UIMenuItemUndoText), EditorCommands.Undo));
		items.Add(CreateDefaultContextMenuCommandItem(targetView, SR.GetString(SRName.UIMenuItemRedoText), EditorCommands.Redo));
		items.Add(CreateDefaultContextMenuSeparator());
		items.Add(CreateDefaultContextMenuCommandItem(targetView, SR.GetString(SRName.UIMenuItemCutText), EditorCommands.CutToClipboard));
		items.Add(CreateDefaultContextMenuCommandItem(targetView, SR.GetString(SRName.UIMenuItemCopyText), EditorCommands.CopyToClipboard));
		items.Add(CreateDefaultContextMenuCommandItem(targetView, SR.GetString(SRName.UIMenuItemPasteText), EditorCommands.PasteFromClipboard));
		items.Add(CreateDefaultContextMenuCommandItem(targetView, SR.GetString(SRName.UIMenuItemDeleteText), EditorCommands.Delete));
		items.Add(CreateDefaultContextMenuSeparator());
		items.Add(CreateDefaultContextMenuCommandItem(targetView, SR.GetString(SRName.UIMenuItemSelectAllText), EditorCommands.SelectAll));

		return menu;
	}

	/// <summary>
	/// Builds the default context menu (when enabled and appropriate), raises the menu request and shows the resulting menu.
	/// </summary>
	/// <param name="args">A <see cref="SyntaxEditorMenuEventArgs"/> that contains event data.</param>
	/// <returns><see langword="true"/> if a menu was shown; otherwise, <see langword="false"/>.</returns>
	internal bool OnContextMenuInternal(SyntaxEditorMenuEventArgs args)
	{
		if (args == null)
			return false;

		IHitTestResult? hitTestResult = args.HitTestResult;

		if (IsDefaultContextMenuEnabled)
		{
			// With no hit-test result the request came from the keyboard, so the menu is always
			// built; a gripper menu is also built regardless of what was hit.
			var showMenu = (hitTestResult == null) || (args.Kind == SyntaxEditorMenuKind.SelectionGripperMenu);
			if (!showMenu)
			{
				var hitTestType = hitTestResult.Type;
				// Only hits on text, the modification-mark margin, the selection, a gripper or the
				// selection margin get the default menu; other regions such as other margins or
				// scroll bars leave args.Menu as it was.
				showMenu = hitTestType is HitTestResultType.ViewTextArea or HitTestResultType.ViewTextAreaOverCharacter or HitTestResultType.ViewTextAreaOverLine
					or HitTestResultType.ViewMargin;
			}
			if (showMenu)
			{
				// A keyboard request has no hit view, so the menu targets the active view instead.
				var targetView = hitTestResult?.View ?? ActiveView;
				args.Menu = CreateDefaultContextMenu(targetView);
			}
		}

		// Handlers run after the default menu is assigned, so they can add to it, replace it or
		// set it to null to suppress it.
		OnMenuRequested(args);

		if (args.Menu != null)
		{
			// An empty menu counts as no menu, so a handler that clears all items stops anything
			// from being shown.
			if (args.Menu.Items.Count > 0)
			{
				HandleDefaultContextMenuDisplay(args.Menu, hitTestResult);
				return true;
			}
		}

		return false;
	}

	private void HandleDefaultContextMenuDisplay(ContextMenuStrip menu, IHitTestResult hitTestResult)
	{
		try
		{
			// No hit-test result means no pointer location, so the menu is placed relative to the
			// caret instead.
			if (hitTestResult == null)
			{
				IEditorView selectedView = ActiveView;
				TextBounds textBounds = selectedView.GetCharacterBounds(selectedView.Selection.EndPosition);
				// When the selection end has no valid vertical bounds, for example when it is
				// scrolled out of view, the menu falls back to the top-left of the text area
				// viewport.
				if (textBounds.IsYValid)
				{
					// Character bounds are in text-area coordinates; they are converted to view
					// coordinates and then to this control's coordinates before showing the menu.
					Rectangle selectionRectFromEditor = selectedView.TransformFromTextArea(textBounds.Rect);

					// The menu is shown just below the selection end position
					Point menuToolTipLocation = selectedView.VisualElement.TransformToAncestor(this).Transform(new Point(selectionRectFromEditor.Left, selectionRectFromEditor.Bottom));
					menu.Show(this, menuToolTipLocation);
				}
				else
				{
					Rectangle editorTextAreaViewportBounds = selectedView.TextAreaViewportBounds;
					Point menuToolTipLocationViewport = selectedView.VisualElement.TransformToAncestor(this).Transform(new Point(editorTextAreaViewportBounds.X, editorTextAreaViewportBounds.Y));
					menu.Show(this, menuToolTipLocationViewport);
				}
			}
			else
			{
				// The hit-test location is used directly as a point in this control's coordinates.
				menu.Show(this, hitTestResult.Location);
			}
		}
		catch (InvalidOperationException)
		{
		}
	}

	/// <summary>
	/// Occurs when a property value changes.
	/// </summary>
	public event PropertyChangedEventHandler PropertyChanged
	{
		// Lock-free add: the combined delegate is stored only if propertyChanged still holds the value read,
		// otherwise the loop retries with the newer list, so concurrent subscribers are never
		// lost.
		add
		{
			PropertyChangedEventHandler handler = propertyChanged;
			PropertyChangedEventHandler comparand;
			do
			{
				comparand = handler;
				var combined = (PropertyChangedEventHandler)Delegate.Combine(comparand, value);
				// CompareExchange returns the value that was in propertyChanged; when it equals comparand the
				// swap succeeded and the loop ends.
				handler = Interlocked.CompareExchange(ref propertyChanged, combined, comparand);
			}
			while (handler != comparand);
		}
		// Same compare-and-swap loop as add; removing a handler that is not subscribed leaves the
		// list unchanged and still ends the loop after one pass.
		remove
		{
			PropertyChangedEventHandler handler = propertyChanged;
			PropertyChangedEventHandler comparand;
			do
			{
				comparand = handler;
				var removed = (PropertyChangedEventHandler)Delegate.Remove(comparand, value);
				handler = Interlocked.CompareExchange(ref propertyChanged, removed, comparand);
			}
			while (handler != comparand);
		}
	}

	/// <summary>
	/// Returns the window colors used by the current renderer.
	/// </summary>
	/// <returns>An <see cref="IWindowsColorScheme"/> that represents the colors that are used by the current renderer.</returns>
	internal IWindowsColorScheme GetColorScheme() => (RendererResolved as IUIRenderer)?.ColorScheme ?? WindowsColorScheme.WindowsClassic;

	/// <summary>
	/// Redraws the caret in all views and restarts the blink timer so a changed caret setting shows
	/// at once; the timer is skipped when it has not been created.
	/// </summary>
	private void DoResetCaretBlinkTimer()
	{
		InvalidateViews(EditorViewChangeKind.Caret);
		if (caretController != null)
			caretController.RestartBlinking();
	}

	/// <summary>
	/// Gets or sets whether the Tab key is accepted, allowing for the insertion of tab stops and/or indenting blocks of text.
	/// </summary>
	/// <value>
	/// <see langword="true"/> if the Tab key is accepted, allowing for the insertion of tab stops and/or indenting blocks of text; otherwise, <see langword="false"/>.
	/// The default is <see langword="true"/>.
	/// </value>
	[Category("Behavior")]
	[DefaultValue(true)]
	[Description("Whether the Tab key is accepted, allowing for the insertion of tab stops and/or indenting blocks of text.")]
	public bool AcceptsTab
	{
		get => acceptsTab;
		set
		{
			if (acceptsTab != value)
			{
				acceptsTab = value;

				NotifyPropertyChanged("AcceptsTab");
			}
		}
	}

	/// <summary>
	/// Gets the active editor view.
	/// </summary>
	/// <value>The active editor view.</value>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public IEditorView ActiveView
	{
		get => activeView;
		internal set
		{
			if (activeView != value)
			{
				activeView = value;

				NotifyPropertyChanged("ActiveView");
			}
		}
	}

	/// <summary>
	/// Gets or sets whether dragging text from the editor is allowed.
	/// </summary>
	/// <value>
	/// <see langword="true"/> if dragging text from the editor is allowed; otherwise, <see langword="false"/>. The default is <see langword="true"/>.
	/// </value>
	[Category("Behavior")]
	[DefaultValue(true)]
	[Description("Whether dragging text from the editor is allowed.")]
	public bool AllowDrag
	{
		get => allowDrag;
		set
		{
			if (allowDrag != value)
			{
				allowDrag = value;

				NotifyPropertyChanged("AllowDrag");
			}
		}
	}

	/// <summary>
	/// Gets or sets whether column guides are visible.
	/// </summary>
	/// <value>
	/// <see langword="true"/> if column guides are visible; otherwise, <see langword="false"/>. The default is <see langword="true"/>.
	/// </value>
	[Category("Appearance")]
	[DefaultValue(true)]
	[Description("Whether column guides are visible.")]
	public bool AreColumnGuidesVisible
	{
		get => areColumnGuidesVisible;
		set
		{
			if (areColumnGuidesVisible != value)
			{
				areColumnGuidesVisible = value;
				// Column guides are drawn as adornments, so only that layer is invalidated.
				InvalidateViews(EditorViewChangeKind.Adornments);

				NotifyPropertyChanged("AreColumnGuidesVisible");
			}
		}
	}

	/// <summary>
	/// Gets or sets whether indentation guides are visible.
	/// </summary>
	/// <value>
	/// <see langword="true"/> if indentation guides are visible; otherwise, <see langword="false"/>. The default is <see langword="false"/>.
	/// </value>
	[Category("Appearance")]
	[DefaultValue(false)]
	[Description("Whether indentation guides are visible.")]
	public bool AreIndentationGuidesVisible
	{
		get => areIndentationGuidesVisible;
		set
		{
			if (areIndentationGuidesVisible != value)
			{
				areIndentationGuidesVisible = value;
				InvalidateViews(EditorViewChangeKind.IndentationGuides);

				NotifyPropertyChanged("AreIndentationGuidesVisible");
			}
		}
	}

	/// <summary>
	/// Gets or sets whether line modification marks are visible.
	/// </summary>
	/// <value>
	/// <see langword="true"/> if line modification marks are visible; otherwise, <see langword="false"/>. The default is <see langword="true"/>.
	/// </value>
	[Category("Appearance")]
	[DefaultValue(true)]
	[Description("Whether line modification marks are visible.")]
	public bool AreLineModificationMarksVisible
	{
		get => areLineModificationMarksVisible;
		set
		{
			if (areLineModificationMarksVisible != value)
			{
				areLineModificationMarksVisible = value;
				InvalidateViews(EditorViewChangeKind.Adornments);

				NotifyPropertyChanged("AreLineModificationMarksVisible");
			}
		}
	}

	/// <summary>
	/// Gets or sets whether multiple selection range features (and related carets) are enabled.
	/// </summary>
	/// <value>
	/// <see langword="true"/> if multiple selection range features (and related carets) are enabled; otherwise, <see langword="false"/>.
	/// The default is <see langword="true"/>.
	/// </value>
	[Category("Behavior")]
	[DefaultValue(true)]
	[Description("Whether multiple selection range features (and related carets) are enabled.")]
	public bool AreMultipleSelectionRangesEnabled
	{
		get => areMultipleSelectionRangesEnabled;
		set
		{
			if (areMultipleSelectionRangesEnabled != value)
			{
				areMultipleSelectionRangesEnabled = value;

				NotifyPropertyChanged("AreMultipleSelectionRangesEnabled");
			}
		}
	}

	/// <summary>
	/// Whether selection grippers (when touching a view) are enabled.
	/// </summary>
	/// <value>
	/// <see langword="true"/> if selection grippers (when touching a view) are enabled; otherwise, <see langword="false"/>. The default is <see langword="true"/>.
	/// </value>
	[DefaultValue(true)]
	[Category("Behavior")]
	[Description("Whether selection grippers (when touching a view) are enabled.")]
	public bool AreSelectionGrippersEnabled
	{
		get => areSelectionGrippersEnabled;
		set
		{
			if (areSelectionGrippersEnabled != value)
			{
				areSelectionGrippersEnabled = value;

				NotifyPropertyChanged("AreSelectionGrippersEnabled");
			}
		}
	}

	/// <summary>
	/// Gets or sets whether word wrap glyphs are visible when word wrap is enabled.
	/// </summary>
	/// <value>
	/// <see langword="true"/> if word wrap glyphs are visible when word wrap is enabled; otherwise, <see langword="false"/>. The default is <see langword="false"/>.
	/// </value>
	[Category("Appearance")]
	[DefaultValue(false)]
	[Description("Whether word wrap glyphs are visible when word wrap is enabled.")]
	public bool AreWordWrapGlyphsVisible
	{
		get => areWordWrapGlyphsVisible;
		set
		{
			if (areWordWrapGlyphsVisible != value)
			{
				// The previous value is captured before the field is overwritten so the change
				// handler receives both values.
				bool oldValue = areWordWrapGlyphsVisible;
				areWordWrapGlyphsVisible = value;
				OnAreWordWrapGlyphsVisiblePropertyChanged(oldValue, areWordWrapGlyphsVisible);

				NotifyPropertyChanged("AreWordWrapGlyphsVisible");
			}
		}
	}

	/// <summary>
	/// Gets or sets the border style for editor views.
	/// </summary>
	/// <value>One of the <see cref="System.Windows.Forms.BorderStyle"/> values. The default is <see cref="System.Windows.Forms.BorderStyle.FixedSingle"/>.</value>
	[Category("Appearance")]
	[DefaultValue(BorderStyle.FixedSingle)]
	[Description("The border style for editor views.")]
	public BorderStyle BorderStyle
	{
		get => borderStyle;
		set
		{
			if (borderStyle != value)
			{
				borderStyle = value;

				// A border change alters the size of each view, so every view is re-measured, not
				// just repainted.
				using (var enumerator = AllEditorViews.GetEnumerator())
				{
					while (enumerator.MoveNext())
						enumerator.Current.InvalidateMeasure();
				}

				NotifyPropertyChanged("BorderStyle");
			}
		}
	}

	/// <summary>
	/// Gets or sets whether a Backspace key pressed before the first non-whitespace character of a line will backspace to the previous tab stop.
	/// </summary>
	/// <value><see langword="true"/> if the Backspace key pressed before the first non-whitespace character of a line will backspace to the previous tab stop; otherwise, <see langword="false"/>. The default is <see langword="true"/>.</value>
	[Category("Behavior")]
	[DefaultValue(true)]
	[Description("Whether a Backspace key pressed before the first non-whitespace character of a line will backspace to the previous tab stop.")]
	public bool CanBackspaceOverSpacesToTabStop
	{
		get => canBackspaceOverSpacesToTabStop;
		set
		{
			if (canBackspaceOverSpacesToTabStop != value)
			{
				canBackspaceOverSpacesToTabStop = value;
				NotifyPropertyChanged(nameof(CanBackspaceOverSpacesToTabStop));
			}
		}
	}

	/// <summary>
	/// Gets or sets whether cut/copy operations on a blank line with no selection overwrites the clipboard with the blank line.
	/// </summary>
	/// <value><see langword="true"/> if cut/copy operations on a blank line with no selection overwrites the clipboard with the blank literal; otherwise, <see langword="false"/>. The default is <see langword="true"/>.</value>
	[Category("Behavior")]
	[DefaultValue(true)]
	[Description("Whether cut/copy operations on a blank line with no selection overwrites the clipboard with the blank line.")]
	public bool CanCutCopyBlankLineWhenNoSelection
	{
		get => canCutCopyBlankLine;
		set
		{
			// Setting the current value again does not raise PropertyChanged.
			if (canCutCopyBlankLine == value)
				return;

			canCutCopyBlankLine = value;
			NotifyPropertyChanged(nameof(CanCutCopyBlankLineWhenNoSelection));
		}
	}

	/// <summary>
	/// Gets or sets whether the cutting and copying of text to the clipboard or dragging text also copies the text in HTML format, which retains syntax highlighting.
	/// </summary>
	/// <value>
	/// <see langword="true"/> if the cutting and copying of text to the clipboard or dragging text also copies the text in HTML format, which retains syntax highlighting; otherwise, <see langword="false"/>. The default is <see langword="false"/>.
	/// </value>
	[Category("Behavior")]
	[DefaultValue(false)]
	[Description("Whether the cutting and copying of text to the clipboard or dragging text also copies the text in HTML format, which retains syntax highlighting.")]
	public bool CanCutCopyDragWithHtml
	{
		get => canCutCopyDragWithHtml;
		set
		{
			if (canCutCopyDragWithHtml != value)
			{
				canCutCopyDragWithHtml = value;
				NotifyPropertyChanged("CanCutCopyDragWithHtml");
			}
		}
	}

	/// <summary>
	/// Gets or sets whether the cutting and copying of text to the clipboard or dragging text also copies the text in RTF format, which retains syntax highlighting.
	/// </summary>
	/// <value>
	/// <see langword="true"/> if the cutting and copying of text to the clipboard or dragging text also copies the text in RTF format, which retains syntax highlighting; otherwise, <see langword="false"/>. The default is <see langword="true"/>.
	/// </value>
	[Category("Behavior")]
	[DefaultValue(true)]
	[Description("Whether the cutting and copying of text to the clipboard or dragging text also copies the text in RTF format, which retains syntax highlighting.")]
	public bool CanCutCopyDragWithRtf
	{
		get => canCutCopyDragWithRtf;
		set
		{
			if (canCutCopyDragWithRtf != value)
			{
				canCutCopyDragWithRtf = value;
				NotifyPropertyChanged("CanCutCopyDragWithRtf");
			}
		}
	}

	/// <summary>
	/// Gets or sets whether incremental search can ignore typed characters appended to the find text when no match was found for the previous find text.
	/// </summary>
	/// <value>
	/// <see langword="true"/> if incremental search can ignore typed characters appended to the find text when no match was found for the previous find text; otherwise, <see langword="false"/>. The default is <see langword="true"/>.
	/// </value>
	[Category("Behavior")]
	[DefaultValue(true)]
	[Description("Whether incremental search can ignore typed characters appended to the find text when no match was found for the previous find text.")]
	public bool CanIncrementalSearchTrimUnmatchedFindText
	{
		get => canIncrementalSearchTrimUnmatchedFindText;
		set
		{
			if (canIncrementalSearchTrimUnmatchedFindText != value)
			{
				canIncrementalSearchTrimUnmatchedFindText = value;
				NotifyPropertyChanged("CanIncrementalSearchTrimUnmatchedFindText");
			}
		}
	}

	/// <summary>
	/// Gets or sets whether to move the caret when a secondary pointer button (e.g. a right mouse button) is pressed outside of the current selection.
	/// </summary>
	/// <value><see langword="true"/> if the caret is moved when a secondary pointer button (e.g. a right mouse button) is pressed outside of the current selection; otherwise, <see langword="false"/>. The default is <see langword="true"/>.</value>
	[Category("Behavior")]
	[DefaultValue(true)]
	[Description("Whether to move the caret when a secondary pointer button (e.g. a right mouse button) is pressed outside of the current selection.")]
	public bool CanMoveCaretForSecondaryPointerButton
	{
		get => canMoveCaretForSecondaryPointerButton;
		set
		{
			if (canMoveCaretForSecondaryPointerButton != value)
			{
				canMoveCaretForSecondaryPointerButton = value;
				NotifyPropertyChanged(nameof(CanMoveCaretForSecondaryPointerButton));
			}
		}
	}

	/// <summary>
	/// Gets or sets whether to move the caret to the next view line when pressing the right-arrow key at the end of a view line.
	/// </summary>
	/// <value><see langword="true"/> if the caret is moved to the next view line when pressing the right-arrow key at the end of a view line; otherwise, <see langword="false"/>. The default is <see langword="true"/>.</value>
	[Category("Behavior")]
	[DefaultValue(true)]
	[Description("Whether to move the caret to the next view line when pressing the right-arrow key at the end of a view line.")]
	public bool CanMoveCaretToNextLineAtLineEnd
	{
		get => canMoveCaretToNextLineAtLineEnd;
		set
		{
			if (canMoveCaretToNextLineAtLineEnd != value)
			{
				canMoveCaretToNextLineAtLineEnd = value;
				NotifyPropertyChanged(nameof(CanMoveCaretToNextLineAtLineEnd));
			}
		}
	}

	/// <summary>
	/// Gets or sets whether to move the caret to the next view line when pressing the left-arrow key at the end of a view line.
	/// </summary>
	/// <value><see langword="true"/> if the caret is moved to the next view line when pressing the left-arrow key at the end of a view line; otherwise, <see langword="false"/>. The default is <see langword="true"/>.</value>
	[Category("Behavior")]
	[DefaultValue(true)]
	[Description("Whether to move the caret to the next view line when pressing the left-arrow key at the end of a view line.")]
	public bool CanMoveCaretToPreviousLineAtLineStart
	{
		get => canMoveCaretToPreviousLineAtLineStart;
		set
		{
			if (canMoveCaretToPreviousLineAtLineStart != value)
			{
				canMoveCaretToPreviousLineAtLineStart = value;
				NotifyPropertyChanged(nameof(CanMoveCaretToPreviousLineAtLineStart));
			}
		}
	}

	/// <summary>
	/// Gets or sets whether pointer (mouse) wheels can scroll unfocused editor views.
	/// </summary>
	/// <value><see langword="true"/> if pointer (mouse) wheels can scroll unfocused editor views; otherwise, <see langword="false"/>. The default is <see langword="true"/>.</value>
	[Category("Behavior")]
	[DefaultValue(true)]
	[Description("Whether pointer (mouse) wheels can scroll unfocused editor views.")]
	public bool CanPointerWheelScrollUnfocusedViews
	{
		get => canPointerWheelScrollUnfocusedViews;
		set
		{
			if (canPointerWheelScrollUnfocusedViews != value)
			{
				canPointerWheelScrollUnfocusedViews = value;
				NotifyPropertyChanged(nameof(CanPointerWheelScrollUnfocusedViews));
			}
		}
	}

	/// <summary>
	/// Gets or sets whether it is possible to scroll past the end of the document.
	/// </summary>
	/// <value>
	/// <see langword="true"/> if it is possible to scroll past the end of the document; otherwise, <see langword="false"/>. The default is <see langword="true"/>.
	/// </value>
	[Category("Behavior")]
	[DefaultValue(true)]
	[Description("Whether it is possible to scroll past the end of the document.")]
	public bool CanScrollPastDocumentEnd
	{
		get => canScrollPastDocumentEnd;
		set
		{
			if (canScrollPastDocumentEnd != value)
			{
				canScrollPastDocumentEnd = value;
				// The scrollable extent depends on this flag, so views recompute it.
				InvalidateViews(EditorViewChangeKind.ScrollExtent);

				NotifyPropertyChanged("CanScrollPastDocumentEnd");
			}
		}
	}

	/// <summary>
	/// Gets or sets whether the editor can be split horizontally to show more than one view.
	/// </summary>
	/// <value>
	/// <see langword="true"/> if the editor can be split horizontally to show more than one view; otherwise, <see langword="false"/>. The default is <see langword="true"/>.
	/// </value>
	[Category("Appearance")]
	[DefaultValue(true)]
	[Description("Whether the editor can be split horizontally to show more than one view.")]
	public bool CanSplitHorizontally
	{
		get => canSplitHorizontally;
		set
		{
			if (canSplitHorizontally != value)
			{
				bool old = canSplitHorizontally;
				canSplitHorizontally = value;
				OnCanSplitHorizontallyPropertyChanged(old, canSplitHorizontally);

				NotifyPropertyChanged("CanSplitHorizontally");
			}
		}
	}

	/// <summary>
	/// Gets or sets the interval at which the caret blinks.
	/// </summary>
	/// <value>The interval, in milliseconds, that it takes for the caret to blink. The default is 500 milliseconds.</value>
	[Category("Appearance")]
	[DefaultValue(500)]
	[Description("The interval at which the caret blinks.")]
	public int CaretBlinkInterval
	{
		get => caretBlinkInterval;
		set
		{
			if (caretBlinkInterval != value)
			{
				caretBlinkInterval = value;
				// Caret settings go through DoResetCaretBlinkTimer so the new interval or shape is
				// shown without waiting for the next blink.
				DoResetCaretBlinkTimer();

				NotifyPropertyChanged("CaretBlinkInterval");
			}
		}
	}

	/// <summary>
	/// Gets or sets the kind of the caret when in insert mode.
	/// </summary>
	/// <value>A <see cref="CaretKind"/> enumeration value that represents the caret kind when in insert mode. The default is <see cref="CaretKind.VerticalLine"/>.</value>
	[Category("Appearance")]
	[DefaultValue(CaretKind.VerticalLine)]
	[Description("The kind of the caret when in insert mode.")]
	public CaretKind CaretInsertKind
	{
		get => caretInsertKind;
		set
		{
			if (caretInsertKind != value)
			{
				caretInsertKind = value;
				DoResetCaretBlinkTimer();

				NotifyPropertyChanged("CaretInsertKind");
			}
		}
	}

	/// <summary>
	/// Gets or sets the width of the caret when in insert mode, if a non-block caret style is used.
	/// </summary>
	/// <value>
	/// The width, in pixels, of the caret when in insert mode. The default is 1 pixel.
	/// </value>
	[Category("Appearance")]
	[DefaultValue(1)]
	[Description("The width of the caret when in insert mode, if a non-block caret style is used.")]
	public int CaretInsertWidth
	{
		get => caretInsertWidth;
		set
		{
			if (caretInsertWidth != value)
			{
				caretInsertWidth = value;
				DoResetCaretBlinkTimer();

				NotifyPropertyChanged("CaretInsertWidth");
			}
		}
	}

	/// <summary>
	/// Gets or sets the kind of the caret when in overwrite mode.
	/// </summary>
	/// <value>A <see cref="CaretKind"/> enumeration value that represents the caret kind when in overwrite mode. The default is <see cref="CaretKind.Block"/>.</value>
	[Category("Appearance")]
	[DefaultValue(CaretKind.Block)]
	[Description("The kind of the caret when in overwrite mode.")]
	public CaretKind CaretOverwriteKind
	{
		get => caretOverwriteKind;
		set
		{
			if (caretOverwriteKind != value)
			{
				caretOverwriteKind = value;
				DoResetCaretBlinkTimer();

				NotifyPropertyChanged("CaretOverwriteKind");
			}
		}
	}

	/// <summary>
	/// Gets or sets the width of the caret when in overwrite mode, if a non-block caret style is used.
	/// </summary>
	/// <value>
	/// The width, in pixels, of the caret when in overwrite mode. The default is 1 pixel.
	/// </value>
	[Category("Appearance")]
	[DefaultValue(1)]
	[Description("The width of the caret when in overwrite mode, if a non-block caret style is used.")]
	public int CaretOverwriteWidth
	{
		get => caretOverwriteWidth;
		set
		{
			if (caretOverwriteWidth != value)
			{
				caretOverwriteWidth = value;
				DoResetCaretBlinkTimer();

				NotifyPropertyChanged("CaretOverwriteWidth");
			}
		}
	}

	/// <summary>
	/// Gets or sets the column guides information for the editor.
	/// </summary>
	/// <value>An <see cref="IColumnGuideCollection"/> that represents the column guides to show in the editor.</value>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public IColumnGuideCollection ColumnGuides
	{
		get => columnGuides;
		set
		{
			if (columnGuides != value)
			{
				IColumnGuideCollection oldValue = columnGuides;
				columnGuides = value;
				OnColumnGuidesPropertyChanged(oldValue, columnGuides);

				NotifyPropertyChanged("ColumnGuides");
			}
		}
	}

	/// <summary>
	/// Gets or sets the document being displayed.
	/// </summary>
	/// <value>An <see cref="IEditorDocument"/> that represents a document.</value>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public IEditorDocument Document
	{
		get => document;
		set
		{
			if (document != value)
			{
				// Null is never stored: a fresh empty EditorDocument replaces it, so Document is
				// non-null once it has been assigned.
				if (value == null)
					value = new EditorDocument();

				// The old document is passed on so the change handler can detach from it before
				// the new one is used.
				IEditorDocument oldValue = document;
				document = value;
				OnDocumentPropertyChanged(oldValue, document);

				NotifyPropertyChanged("Document");
			}
		}
	}

	/// <summary>
	/// Gets or sets whether the editor is currently split horizontally to show more than one view.
	/// </summary>
	/// <value>
	/// <see langword="true"/> if the editor is currently split horizontally to show more than one view; otherwise, <see langword="false"/>. The default is <see langword="false"/>.
	/// </value>
	[Category("Appearance")]
	[DefaultValue(false)]
	[Description("Whether the editor is currently split horizontally to show more than one view.")]
	public bool HasHorizontalSplit
	{
		get => hasHorizontalSplit;
		set
		{
			if (hasHorizontalSplit != value)
			{
				bool oldValue = hasHorizontalSplit;
				hasHorizontalSplit = value;
				OnHasHorizontalSplitPropertyChanged(oldValue, hasHorizontalSplit);

				NotifyPropertyChanged("HasHorizontalSplit");
			}
		}
	}

	/// <summary>
	/// Gets or sets whether the editor has key bindings (hotkeys) that trigger the built-in search overlay pane.
	/// </summary>
	/// <value>
	/// <see langword="true"/> if the editor has key bindings (hotkeys) that trigger the built-in search overlay pane; otherwise, <see langword="false"/>. The default is <see langword="true"/>.
	/// </value>
	[Category("Behavior")]
	[DefaultValue(true)]
	[Description("Whether the editor has key bindings (hotkeys) that trigger the built-in search overlay pane.")]
	public bool HasSearchOverlayPaneKeyBindings
	{
		get => hasSearchOverlayPaneKeyBindings;
		set
		{
			if (hasSearchOverlayPaneKeyBindings != value)
			{
				bool oldValue = hasSearchOverlayPaneKeyBindings;
				hasSearchOverlayPaneKeyBindings = value;
				OnHasSearchOverlayPaneKeyBindingsPropertyChanged(oldValue, hasSearchOverlayPaneKeyBindings);

				NotifyPropertyChanged(nameof(HasSearchOverlayPaneKeyBindings));
			}
		}
	}

	/// <summary>
	/// Gets or sets the <see cref="IHighlightingStyleRegistry"/> that defines the styles for language-based highlighting.
	/// </summary>
	/// <value>An <see cref="IHighlightingStyleRegistry"/>.</value>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public IHighlightingStyleRegistry? HighlightingStyleRegistry
	{
		get => highlightingStyleRegistry;
		set
		{
			if (highlightingStyleRegistry != value)
			{
				var oldValue = highlightingStyleRegistry;
				highlightingStyleRegistry = value;
				OnHighlightingStyleRegistryPropertyChanged(oldValue, highlightingStyleRegistry);
				NotifyPropertyChanged("HighlightingStyleRegistry");
			}
		}
	}
}
