/*
 * Shows a find and replace pane over the top right of an editor view and keeps its text boxes and
 * toggle check boxes in step with an IEditorSearchOptions object, both ways. Setting SearchOptions
 * copies the options into the controls through UpdateControls, and each control edit copies every
 * control back through UpdateSearchOptions; the isUpdatingControls flag keeps the first from
 * setting off the second. Find and replace requests go to the view's searcher, and the editor's
 * ViewSearch event sets the no-results tint. UpdatePlacement measures the rows into paneSize, and
 * SetBoundsCore then keeps the pane at that size at the top right of its parent.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Products.SyntaxEditor;
using QuaneniaSoftware.Text.Searching;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Input;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives
{
	/// <summary>
	/// Represents the find and replace pane that an <see cref="IEditorView"/> shows over the top right of its text area.
	/// </summary>
	[System.ComponentModel.ToolboxItem(false)]
	public class SearchOverlayPane : OverlayPaneBase
	{
		/// <summary>
		/// Used as the gap between controls, as the pane's margin, and as the extra height that a
		/// row of buttons has over a text box.
		/// </summary>
		private const int Spacing = 4;

		private readonly TextBox findTextBox = new TextBox();
		private readonly TextBox replaceTextBox = new TextBox();
		private readonly Button toggleReplaceButton = new Button();
		private readonly Button findNextButton = new Button();
		private readonly Button closeButton = new Button();
		private readonly Button replaceNextButton = new Button();
		private readonly Button replaceAllButton = new Button();
		private readonly CheckBox matchCaseCheckBox = new CheckBox();
		private readonly CheckBox matchWholeWordCheckBox = new CheckBox();
		private readonly CheckBox useRegularExpressionsCheckBox = new CheckBox();
		private readonly CheckBox searchUpCheckBox = new CheckBox();
		private readonly ToolTip toolTip = new ToolTip();
		private readonly IEditorView view;
		private bool hasNoSearchResults;
		private bool isReplaceVisible;
		/// <summary>
		/// True while UpdateControls fills the controls, so that their change handlers do not write
		/// half-updated values back into the options.
		/// </summary>
		private bool isUpdatingControls;
		private IEditorSearchOptions searchOptions;
		private Control parent;
		/// <summary>
		/// Stays empty until the first UpdatePlacement, and until then SetBoundsCore applies the
		/// bounds it is given unchanged.
		/// </summary>
		private Size paneSize;

		/// <summary>
		/// Initializes a new instance of the <see cref="SearchOverlayPane"/> class.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> that the pane searches.</param>
		public SearchOverlayPane(IEditorView view)
			: base(EditorOverlayPaneKeys.Search, view)
		{
			this.view = view;
			this.ForeColor = SystemColors.ControlText;
			this.BackColor = SystemColors.Control;

			// Buttons act on Click; check boxes only write their state into the options, which the
			// next search reads.
			InitializeButton(toggleReplaceButton, "\u25B8", SRName.UISearchOverlayPaneToggleReplaceButtonToolTip, (sender, e) => IsReplaceVisible = !IsReplaceVisible);
			InitializeButton(findNextButton, "\u2192", SRName.UISearchOverlayPaneFindNextButtonToolTip, (sender, e) => FindNext());
			InitializeButton(closeButton, "\u00D7", SRName.UISearchOverlayPaneCloseButtonToolTip, (sender, e) => Close());
			InitializeButton(replaceNextButton, "\u21B5", SRName.UISearchOverlayPaneReplaceNextButtonToolTip, (sender, e) => ReplaceNext());
			InitializeButton(replaceAllButton, "\u21CA", SRName.UISearchOverlayPaneReplaceAllButtonToolTip, (sender, e) => ReplaceAll());
			InitializeCheckBox(matchCaseCheckBox, "Aa", SRName.UISearchOverlayPaneMatchCaseButtonToolTip);
			InitializeCheckBox(matchWholeWordCheckBox, "ab|", SRName.UISearchOverlayPaneMatchWholeWordButtonToolTip);
			InitializeCheckBox(useRegularExpressionsCheckBox, ".*", SRName.UISearchOverlayPaneUseRegularExpressionsButtonToolTip);
			InitializeCheckBox(searchUpCheckBox, "\u2191", SRName.UISearchOverlayPaneSearchUpButtonToolTip);
			toolTip.SetToolTip(findTextBox, SR.GetString(SRName.UISearchOverlayPaneFindWhatTextBoxPlaceholderText));
			toolTip.SetToolTip(replaceTextBox, SR.GetString(SRName.UISearchOverlayPaneReplaceWithTextBoxPlaceholderText));
			// Each keystroke in either box rewrites all the options and clears the no-results
			// tint.
			findTextBox.TextChanged += (sender, e) => UpdateSearchOptions();
			replaceTextBox.TextChanged += (sender, e) => UpdateSearchOptions();
			Controls.AddRange(new Control[] { toggleReplaceButton, findTextBox, findNextButton, closeButton, replaceTextBox, replaceNextButton, replaceAllButton,
				matchCaseCheckBox, matchWholeWordCheckBox, useRegularExpressionsCheckBox, searchUpCheckBox });

			view.SyntaxEditor.ViewSearch += OnViewSearch;
			// Set after the handlers are attached, so UpdateControls fills the controls under its
			// guard; setting IsReplaceVisible next runs the first layout, which fixes paneSize.
			this.SearchOptions = view.SyntaxEditor.SearchOptions;
			this.IsReplaceVisible = false;
		}

		/// <summary>
		/// Gets or sets whether the last search found nothing, which the find box shows.
		/// </summary>
		public bool HasNoSearchResults
		{
			get => hasNoSearchResults;
			set
			{
				hasNoSearchResults = value;
				findTextBox.BackColor = value ? Color.MistyRose : SystemColors.Window;
			}
		}

		/// <summary>
		/// Gets or sets whether the replace box and its buttons are shown.
		/// </summary>
		public bool IsReplaceVisible
		{
			get => isReplaceVisible;
			set
			{
				isReplaceVisible = value;
				toggleReplaceButton.Text = value ? "\u25BE" : "\u25B8";
				// The replace row adds to the pane's height, so the pane is measured and placed
				// again.
				replaceTextBox.Visible = replaceNextButton.Visible = replaceAllButton.Visible = value;
				UpdatePlacement();
			}
		}

		/// <summary>
		/// Gets or sets the search options that the pane edits and searches with.
		/// </summary>
		public IEditorSearchOptions SearchOptions
		{
			get => searchOptions;
			set
			{
				searchOptions = value;
				// With null options, the boxes are cleared and every check box is unchecked.
				UpdateControls();

				// The matches of the pane's options are highlighted in the view while the pane is open
				if (view.SyntaxEditor.IsSearchResultHighlightingEnabled)
					view.HighlightedResultSearchOptions = value;
			}
		}

		/// <inheritdoc/>
		public override void Activate()
		{
			findTextBox.Focus();
			findTextBox.SelectAll();
		}

		/// <inheritdoc/>
		protected override void OnClosed()
		{
			view.SyntaxEditor.ViewSearch -= OnViewSearch;
			// The highlight is cleared only if it still uses this pane's options, so highlighting
			// set from elsewhere stays.
			if (view.HighlightedResultSearchOptions == searchOptions)
				view.HighlightedResultSearchOptions = null;
			base.OnClosed();
		}

		/// <inheritdoc/>
		protected override void OnParentChanged(EventArgs e)
		{
			// The Resize handler moves from the old parent to the new one, so the pane can follow
			// the right edge of whichever control holds it.
			if (parent != null)
				parent.Resize -= OnParentResize;
			parent = Parent;
			if (parent != null)
				parent.Resize += OnParentResize;
			base.OnParentChanged(e);
			// Keeps the pane drawn above the other child controls of its parent.
			BringToFront();
			UpdatePlacement();
		}

		/// <inheritdoc/>
		/// <remarks>The pane keeps its own size, at the top right of the control that holds it, whatever bounds it is given.</remarks>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			// For example, a parent 800 wide, a pane 300 wide and a scroll bar 17 wide give x =
			// 800 - 300 - 17 - 4 = 479; a parent narrower than that clamps x to 0.
			if (!paneSize.IsEmpty)
			{
				width = paneSize.Width;
				height = paneSize.Height;
				x = (parent != null) ? Math.Max(0, parent.ClientSize.Width - width - SystemInformation.VerticalScrollBarWidth - Spacing) : 0;
				y = Spacing;
			}
			// All is passed so that every replaced value is applied, even when the caller
			// specified only some of them.
			base.SetBoundsCore(x, y, width, height, BoundsSpecified.All);
		}

		private void OnParentResize(object sender, EventArgs e)
		{
			UpdatePlacement();
		}

		/// <summary>
		/// Sizes the pane to its rows and places it at the top right of the control that holds it.
		/// </summary>
		public void UpdatePlacement()
		{
			// Buttons are a little taller than the text boxes, which leaves room for their text
			var rowHeight = findTextBox.PreferredHeight + Spacing;
			// With a PreferredHeight of 20: rowHeight and buttonWidth are 24, text boxes 216 wide,
			// the toggle 16 wide; the pane is 300 wide, and 60 high, or 88 with the replace row.
			var buttonWidth = rowHeight;
			var textBoxWidth = rowHeight * 9;
			var y = Spacing;

			// With the replace row shown, the toggle spans both rows and the gap between them.
			toggleReplaceButton.Bounds = new Rectangle(Spacing, y, rowHeight * 2 / 3, isReplaceVisible ? rowHeight * 2 + Spacing : rowHeight);
			var x = toggleReplaceButton.Right + Spacing;
			// The half-gap offset centres the text box in the taller row.
			findTextBox.Bounds = new Rectangle(x, y + Spacing / 2, textBoxWidth, findTextBox.PreferredHeight);
			findNextButton.Bounds = new Rectangle(findTextBox.Right + Spacing, y, buttonWidth, rowHeight);
			closeButton.Bounds = new Rectangle(findNextButton.Right + Spacing, y, buttonWidth, rowHeight);
			if (isReplaceVisible)
			{
				y += rowHeight + Spacing;
				replaceTextBox.Bounds = new Rectangle(x, y + Spacing / 2, textBoxWidth, replaceTextBox.PreferredHeight);
				replaceNextButton.Bounds = new Rectangle(replaceTextBox.Right + Spacing, y, buttonWidth, rowHeight);
				replaceAllButton.Bounds = new Rectangle(replaceNextButton.Right + Spacing, y, buttonWidth, rowHeight);
			}
			y += rowHeight + Spacing;
			foreach (var checkBox in new[] { matchCaseCheckBox, matchWholeWordCheckBox, useRegularExpressionsCheckBox, searchUpCheckBox })
			{
				// Each check box is one and a half buttons wide; for the sizes above, the four
				// take up 24 to 180, within the pane's width.
				checkBox.Bounds = new Rectangle(x, y, buttonWidth * 3 / 2, rowHeight);
				x = checkBox.Right + Spacing;
			}

			paneSize = new Size(closeButton.Right + Spacing, y + rowHeight + Spacing);
			// The location passed here is ignored: SetBoundsCore replaces it with paneSize and the
			// top right place.
			SetBounds(0, 0, paneSize.Width, paneSize.Height);
		}

		/// <inheritdoc/>
		protected override bool ProcessKeyDown(ModifierKeys modifierKeys, Keys key)
		{
			// Enter in the replace box replaces the next match; elsewhere it finds the next match, or the previous one with Shift
			if (key == Keys.Enter)
			{
				// Only plain Shift counts as reverse, so Ctrl+Enter in the replace box still
				// replaces, and Ctrl+Shift+Enter finds forward; returning true keeps Enter from
				// the base handling.
				if (replaceTextBox.Focused && (modifierKeys != Input.ModifierKeys.Shift))
					ReplaceNext();
				else
					FindNext(modifierKeys == Input.ModifierKeys.Shift);
				return true;
			}
			return base.ProcessKeyDown(modifierKeys, key);
		}

		private void FindNext()
		{
			FindNext(false);
		}

		private void FindNext(bool reverse)
		{
			// As the find actions do, an empty find text finds nothing
			if ((searchOptions == null) || string.IsNullOrEmpty(searchOptions.FindText))
				return;

			var searchUp = searchOptions.SearchUp;
			// Reverse flips the direction: SearchUp true with reverse true searches down; the
			// finally restores the flag, so the check box still matches the options even if the
			// search throws.
			searchOptions.SearchUp = searchUp != reverse;
			try
			{
				view.Searcher.FindNext(searchOptions);
			}
			finally
			{
				searchOptions.SearchUp = searchUp;
			}
		}

		private void InitializeButton(Button button, string text, SRName toolTipName, EventHandler click)
		{
			button.Text = text;
			button.FlatStyle = FlatStyle.Flat;
			// Without tab stops, Tab moves only between the two text boxes.
			button.TabStop = false;
			button.Click += click;
			toolTip.SetToolTip(button, SR.GetString(toolTipName));
		}

		private void InitializeCheckBox(CheckBox checkBox, string text, SRName toolTipName)
		{
			checkBox.Text = text;
			// Button appearance makes each check box a toggle button that stays pressed while
			// checked.
			checkBox.Appearance = Appearance.Button;
			checkBox.FlatStyle = FlatStyle.Flat;
			checkBox.TextAlign = ContentAlignment.MiddleCenter;
			checkBox.TabStop = false;
			checkBox.CheckedChanged += (sender, e) => UpdateSearchOptions();
			toolTip.SetToolTip(checkBox, SR.GetString(toolTipName));
		}

		private void OnViewSearch(object sender, EditorViewSearchEventArgs e)
		{
			// Searches in other views, and searches without a result set, leave the tint as it is.
			if ((e.View == view) && (e.ResultSet != null))
				HasNoSearchResults = (e.ResultSet.Results.Count == 0);
		}

		private void ReplaceAll()
		{
			// Replacing needs an EditorViewSearcher; with another searcher nothing happens.
			if ((searchOptions != null) && !string.IsNullOrEmpty(searchOptions.FindText))
				(view.Searcher as EditorViewSearcher)?.ReplaceAll(searchOptions);
		}

		private void ReplaceNext()
		{
			if ((searchOptions != null) && !string.IsNullOrEmpty(searchOptions.FindText))
				(view.Searcher as EditorViewSearcher)?.ReplaceNext(searchOptions);
		}

		private void UpdateControls()
		{
			isUpdatingControls = true;
			try
			{
				findTextBox.Text = searchOptions?.FindText ?? string.Empty;
				replaceTextBox.Text = searchOptions?.ReplaceText ?? string.Empty;
				matchCaseCheckBox.Checked = searchOptions?.MatchCase ?? false;
				matchWholeWordCheckBox.Checked = searchOptions?.MatchWholeWord ?? false;
				// Null options compare unequal to the regular expression provider, so the box is
				// unchecked.
				useRegularExpressionsCheckBox.Checked = (searchOptions?.PatternProvider == SearchPatternProviders.RegularExpression);
				searchUpCheckBox.Checked = searchOptions?.SearchUp ?? false;
			}
			finally
			{
				isUpdatingControls = false;
			}
		}

		private void UpdateSearchOptions()
		{
			if (isUpdatingControls || (searchOptions == null))
				return;
			searchOptions.FindText = findTextBox.Text;
			searchOptions.ReplaceText = replaceTextBox.Text;
			searchOptions.MatchCase = matchCaseCheckBox.Checked;
			searchOptions.MatchWholeWord = matchWholeWordCheckBox.Checked;
			// Any control change writes Normal unless the box is checked, so a different provider
			// set elsewhere does not survive the edit.
			searchOptions.PatternProvider = useRegularExpressionsCheckBox.Checked ? SearchPatternProviders.RegularExpression : SearchPatternProviders.Normal;
			searchOptions.SearchUp = searchUpCheckBox.Checked;
			// The options changed, so the last search's empty result no longer describes them.
			HasNoSearchResults = false;
		}
	}
}
