using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.UI.WinForms.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using System.Drawing;
using System.Windows.Forms;
using Extensions = QuaneniaSoftware.UI.WinForms.Controls.Extensions.DpiAwareElementExtensions;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
	
/// <summary>Represents the UI for a code snippet selector.</summary>
[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Intelli")]
public class IntelliPromptCodeSnippetSelector : UIControl {
	
	/// <summary>
	/// The list always holds at least the root folder entry; the last entry is the text being typed
	/// and the earlier ones are the opened folders.
	/// </summary>
	private List<IntelliPromptCodeSnippetSelector.HistoryEntry> historyEntries;
	private bool isInputCaretVisible;
	private Rectangle currentInputRectangle;
	private Timer caretTimer;
	private readonly IWindowsColorScheme colorScheme;

	/// <summary>
	/// Initializes a new <c>IntelliPromptCodeSnippetSelector</c> instance.
	/// </summary>
	/// <param name="session">The code snippet session.</param>
	public IntelliPromptCodeSnippetSelector(ICodeSnippetSelectionSession session) {
		historyEntries = new List<IntelliPromptCodeSnippetSelector.HistoryEntry>();
		isInputCaretVisible = true;
		colorScheme = WindowsColorScheme.WindowsDefault;
		
		if (session != null)
			this.Session = session;
		else
			throw new ArgumentNullException("session");
		// The editor's color scheme is used when the session exposes one; otherwise the global
		// renderer scheme is used.
		colorScheme = (session as IntelliPromptSessionBase)?.View?.SyntaxEditor?.GetColorScheme() ?? UIRendererManager.ColorScheme;

		// Standard initialization
		this.SetStyle(ControlStyles.Selectable, true);
		// Opaque is valid because OnRender fills the whole client rectangle itself.
		this.SetStyle(ControlStyles.Opaque, true);
		this.BackColor = UIColor.FromMix(this.ColorScheme.GetKnownColor(KnownColor.Highlight), this.ColorScheme.GetKnownColor(KnownColor.Window), 0.75).ToColor();

		// Add root folder history entry
		historyEntries.Add(new IntelliPromptCodeSnippetSelector.HistoryEntry(session.RootFolder));
	}

	/// <summary>Gets the scaled border thickness.</summary>
	private int LogicalBorderThickness => Extensions.DpiAwareElementExtensions.ScaleLogicalValue(this, 1);

	/// <summary>Gets the color scheme used for rendering.</summary>
	private IWindowsColorScheme ColorScheme => colorScheme;

	/// <summary>Gets the horizontal location of the input caret.</summary>
	private int InputCaretX {
		// The path is right-aligned to the caret. When it is wider than the input rectangle, it is
		// shifted left so the caret stays at the right edge and the oldest folders are clipped
		// off. For example, Left 10, Width 300, path 500 gives x = 10 - 201 = -191 and a caret at
		// 309, the last pixel column inside.
		get {
			int width = this.GetCurrentInputTextHorizontalOffsetWithHistory();
			int x = currentInputRectangle.Left;
			if (width + 1 > currentInputRectangle.Width)
				x -= (width + 1 - currentInputRectangle.Width);
			return x + width;
		}
	}

	/// <summary>Gets the scaled padding reserved for a directory membership separator.</summary>
	private int LogicalDirectoryMembershipSeparatorPadding => Extensions.DpiAwareElementExtensions.ScaleLogicalValue(this, 15);

	/// <summary>Gets the scaled preferred width.</summary>
	private int PreferredWidth => Extensions.DpiAwareElementExtensions.ScaleLogicalValue(this, 450);
	
	/// <summary>Gets a value indicating the horizontal offset of the current input text.</summary>
	/// <value>The horizontal offset of the current input text.</value>
	public int CurrentInputTextHorizontalOffset => this.InputCaretX - historyEntries[historyEntries.Count - 1].TextWidth;
	
	/// <summary>Updates the control when the DPI scale factor changes.</summary>
	/// <param name="scaleFactor">The new DPI scaling factor.</param>
	public override void DpiScaleChanged(SizeF scaleFactor) {
		base.DpiScaleChanged(scaleFactor);

		// Clear the measured widths of the history entries
		this.ResetHistoryEntryTextWidths();

		// Update
		this.Invalidate();
		this.PerformLayout();

		// Update size
		this.Session.Reposition();
	}

	/// <summary>Gets the preferred size of the control given a proposed size.</summary>
	/// <param name="proposedSize">The proposed size the element should use when determining the preferred size.</param>
	/// <returns>A <see cref="Size"/> representing the preferred <c>Size</c> value.</returns>
	public override Size GetPreferredSize(Size proposedSize) {
		using Font font = DpiHelper.AutoScaleFont(SystemInformation.MenuFont, this.DpiScaleFactor);
		// The height is font height plus one pixel and the border on each side; for example, a 15
		// px font with a 1 px border gives 19.
		return new Size(
			this.PreferredWidth,
			font.Height + 2 * (1 + this.LogicalBorderThickness)
		);
	}

	/// <summary>Measures the preferred layout size of the control.</summary>
	/// <param name="g">The device upon which to draw.</param>
	/// <param name="availableSize">The available size.</param>
	/// <returns>A <see cref="Size"/> representing the measured size.</returns>
	protected override Size MeasureOverride(Graphics g, Size availableSize) {
		this.MeasureHistoryEntries(g);

		// The typed text and its path are drawn inside the border, after the bold label.
		int labelWidth = 0;
		if (this.Session.Label != null) {
			using Font font = DpiHelper.AutoScaleFont(SystemInformation.MenuFont, this.DpiScaleFactor);
			using Font boldFont = new(font, FontStyle.Bold);
			using StringFormat sf = DrawingHelper.GetStringFormat(StringAlignment.Near, StringAlignment.Center, StringTrimming.None, false, false);
			labelWidth = DrawingHelper.MeasureString(g, this.Session.Label, boldFont, sf).Width + this.LogicalDirectoryMembershipSeparatorPadding;
		}
		int inset = 1 + this.LogicalBorderThickness;
		this.currentInputRectangle = new Rectangle(inset + labelWidth, this.LogicalBorderThickness, Math.Max(0, availableSize.Width - 2 * inset - labelWidth), Math.Max(0, availableSize.Height - 2 * this.LogicalBorderThickness));

		base.MeasureOverride(g, availableSize);
		// The control takes all of the space it is offered. The measure pass exists to refresh the
		// entry widths before layout and paint.
		return availableSize;
	}

	/// <summary>Convenience method to force focus back to the editor.</summary>
	/// <param name="e">An <see cref="EventArgs"/> that provides the event data.</param>
	protected override void OnGotFocus(EventArgs e) {
		// Focus is handed straight back to the editor view so keystrokes keep going to the editor,
		// which feeds this control.
		base.OnGotFocus(e);
		this.Session.View.Focus(FocusState.Programmatic);
	}

	/// <summary>Raises the <see cref="Control.MouseDown"/> event.</summary>
	/// <param name="e">The event data.</param>
	protected override void OnMouseDown(MouseEventArgs e) {
		base.OnMouseDown(e);

		// Get the current input text horizontal offset
		int x = this.GetCurrentInputTextHorizontalOffsetWithHistory();
		// This must repeat the shift used in InputCaretX exactly, or clicks will not line up with
		// where the folders are drawn.
		int tx = currentInputRectangle.Left;
		if (x + 1 > currentInputRectangle.Width)
			tx -= (x + 1 - currentInputRectangle.Width);

		// Check for a history item being clicked on the left
		for (int i = 0; i < historyEntries.Count - 1; i++) {
			var historyEntry = historyEntries[i];
			if (e.X >= tx && e.X < (tx + historyEntry.TextWidth)) {
				if (this.Session is CodeSnippetSelectionSession session) {
					// The loop stops only once the clicked entry is the last one, so every deeper
					// folder is popped first.
					while (historyEntries[historyEntries.Count - 1] != historyEntry)
						session.PopDirectory();
				}
				return;
			}

			// This steps past the entry and the separator gap after it, the same order and spacing
			// OnRender uses.
			tx += (historyEntry.TextWidth + this.LogicalDirectoryMembershipSeparatorPadding);
		}
	}

	/// <summary>Renders the control.</summary>
	/// <param name="e">The event data.</param>
	protected override void OnRender(PaintEventArgs e) {
		// Draw the background
		SolidColorBackgroundFill.Draw(e.Graphics, this.ClientRectangle, this.BackColor);

		// Draw the border
		SimpleBorder.Draw(e.Graphics, this.ClientRectangle, SimpleBorderStyle.Solid, this.ColorScheme.GetKnownColor(KnownColor.Highlight));

		using StringFormat sf = QuaneniaSoftware.UI.WinForms.Drawing.DrawingHelper.GetStringFormat(
			StringAlignment.Near, 
			StringAlignment.Center, 
			StringTrimming.None, 
			false, 
			false);
		using StringFormat separatorFormat = DrawingHelper.GetStringFormat(
			StringAlignment.Center, 
			StringAlignment.Center, 
			StringTrimming.None, 
			false, 
			false);
		using Font font = DpiHelper.AutoScaleFont(SystemInformation.MenuFont, this.DpiScaleFactor);

		// Draw the label
		string label = this.Session.Label;
		if (label != null) {
			using Font boldFont = new(font, FontStyle.Bold);
			DrawingHelper.DrawString(
				e.Graphics, 
				label, 
				boldFont, 
				this.ColorScheme.GetKnownColor(KnownColor.ControlText), 
				new Rectangle(this.ClientRectangle.Left + 1 + (1 * this.LogicalBorderThickness), this.ClientRectangle.Top, this.ClientRectangle.Width, this.ClientRectangle.Height),
				sf);
		}

		// Calculate the location to start the input text
		RectangleF originalClip = e.Graphics.ClipBounds;
		// The clip hides text shifted left of the input rectangle, so an overflowing path does not
		// paint over the label area.
		e.Graphics.SetClip(this.currentInputRectangle);
		int caretX = this.InputCaretX;
		int textX = caretX;

		// Draw the currently typed text and its history
		using (Font underlineFont = new(font, FontStyle.Underline)) {
			// Drawing runs right to left from the caret, subtracting each width before drawing, so
			// every entry ends where the next one begins.
			for (int index = this.historyEntries.Count - 1; index >= 0; index--) {
				textX -= this.historyEntries[index].TextWidth;
				// Only the last entry, the typed text, uses the plain font. Earlier entries are
				// underlined in HotTrack color to mark them as clickable.
				if (index >= this.historyEntries.Count - 1) {
					DrawingHelper.DrawString(
						e.Graphics, 
						this.historyEntries[index].Text, 
						font, 
						this.ColorScheme.GetKnownColor(KnownColor.ControlText), 
						new Rectangle(textX, currentInputRectangle.Top, currentInputRectangle.Right - textX, currentInputRectangle.Height), 
						sf);
				}
				else {
					DrawingHelper.DrawString(
						e.Graphics, 
						this.historyEntries[index].Text, 
						underlineFont, 
						this.ColorScheme.GetKnownColor(KnownColor.HotTrack), 
						new Rectangle(textX, currentInputRectangle.Top, currentInputRectangle.Right - textX, currentInputRectangle.Height), 
						sf);
				}

				// Draw the separator before the entry
				if (index > 0) {
					textX -= this.LogicalDirectoryMembershipSeparatorPadding;
					DrawingHelper.DrawString(
						e.Graphics, 
						"SEPARATOR", 
						font, 
						this.ColorScheme.GetKnownColor(KnownColor.ControlText), 
						new Rectangle(textX, currentInputRectangle.Top, this.LogicalDirectoryMembershipSeparatorPadding, currentInputRectangle.Height),
						separatorFormat);
				}
			}
		}

		// Draw the input caret
		if (this.isInputCaretVisible) {
			using Pen pen = new(this.ColorScheme.GetKnownColor(KnownColor.ControlText));
			e.Graphics.DrawLine(pen, caretX, this.currentInputRectangle.Top, caretX, this.currentInputRectangle.Bottom);
		}

		// Reset the clip
		e.Graphics.SetClip(originalClip);
	}

	/// <summary>Clears the measured text widths of all history entries.</summary>
	private void ResetHistoryEntryTextWidths() {
		foreach (IntelliPromptCodeSnippetSelector.HistoryEntry historyEntry in historyEntries)
			historyEntry.TextWidth = 0;
	}
	
	/// <summary>Gets the code snippet selection session.</summary>
	/// <value>The <see cref="ICodeSnippetSelectionSession"/> for the UI.</value>
	public ICodeSnippetSelectionSession Session { get; private set; }

	/// <summary>Calculates the current input text horizontal offset with current history.</summary>
	/// <returns>An <see cref="Int32"/> representing the offset.</returns>
	private int GetCurrentInputTextHorizontalOffsetWithHistory() {
		// Total path width: every entry's width, plus one separator padding for each entry except
		// the root. For example, widths 40, 30, 20 at padding 15 give 120.
		int result = 0;
		for (int i = historyEntries.Count - 1; i >= 0; i--) {
			result += historyEntries[i].TextWidth;
			if (i > 0)
				result += this.LogicalDirectoryMembershipSeparatorPadding;
		}
		return result;
	}
	
	/// <summary>Measures the text width of history entries that have not been measured yet.</summary>
	/// <param name="g">The device upon which to draw.</param>
	private void MeasureHistoryEntries(Graphics g) {
		Font font = null;
		try {
			using StringFormat sf = DrawingHelper.GetStringFormat(
				StringAlignment.Near,
				StringAlignment.Center,
				StringTrimming.None,
				false,
				false);
			foreach (IntelliPromptCodeSnippetSelector.HistoryEntry historyEntry in historyEntries) {
				// Entries that are already measured are skipped, so only new or reset entries cost
				// a measurement.
				if (historyEntry.TextWidth > 0)
					continue;
				// The scaled font is created only when some entry needs measuring, and the finally
				// block disposes it.
				if (font == null)
					font = DpiHelper.AutoScaleFont(SystemInformation.MenuFont, this.DpiScaleFactor);
				historyEntry.TextWidth = DrawingHelper.MeasureString(g, historyEntry.Text, font, sf).Width;
			}
		}
		finally {
			font?.Dispose();
		}
	}

	#region Private Event Handlers

	/// <summary>Handles the caret timer tick.</summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">An <see cref="EventArgs"/> that provides the event data.</param>
	private void OnTimerTick(object sender, EventArgs e) {
		this.isInputCaretVisible = !this.isInputCaretVisible;
		this.Invalidate();
	}

	#endregion
	
	/// <summary>
	/// Pops the current directory membership if possible.
	/// </summary>
	/// <returns>Whether the current directory membership was popped.</returns>
	internal bool PopDirectoryMembership() {
		// Make sure we aren't already at the root
		if (this.historyEntries.Count <= 1)
			return false;

		// Remove the last item
		this.historyEntries.RemoveAt(this.historyEntries.Count - 1);
		this.Invalidate(InvalidationLevels.All, InvalidationTypes.All);
		return true;
	}

	/// <summary>
	/// Overrides the text of the last history entry.
	/// </summary>
	/// <param name="text">The text to display.</param>
	internal void OverrideInputText(string text) {
		this.historyEntries[this.historyEntries.Count - 1].Text = text;
		// New text invalidates the cached width; 0 makes the next measure pass recompute it.
		this.historyEntries[this.historyEntries.Count - 1].TextWidth = 0;

		// Restarting the timer keeps the caret solidly visible while typing, instead of letting it
		// blink off mid-keystroke.
		if (this.caretTimer != null) {
			this.isInputCaretVisible = true;
			this.caretTimer.Stop();
			this.caretTimer.Start();
		}
		this.Invalidate(InvalidationLevels.All, InvalidationTypes.All);
	}
	
	/// <summary>Moves to the specified folder by adding a new entry in the history list.</summary>
	/// <param name="folder">The folder to add to the history list.</param>
	[SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "System.Windows.Controls.TextBlock.set_Text(System.String)")]
	internal void PushNewDirectoryMembership(ICodeSnippetFolder folder) {
		// Add new history entry
		historyEntries.Add(new IntelliPromptCodeSnippetSelector.HistoryEntry(folder));
		this.Invalidate(InvalidationLevels.All, InvalidationTypes.All);
	}

	/// <summary>
	/// Shows or hides the text caret.
	/// </summary>
	/// <param name="show">Whether or not to hide or show the text caret.</param>
	internal void ShowTextCaret(bool show) {
		// If trying to hide the caret
		if (!show) {
			// If already stopped; return
			if (this.caretTimer == null)
				return;

			// Turn off the timer
			this.caretTimer.Tick -= new EventHandler(this.OnTimerTick);

			// Kill it 'cause we're done
			this.caretTimer.Dispose();
			this.caretTimer = null;
		}

		// Trying to start/show the caret
		else {
			// If already actively running, just return.
			if (this.caretTimer != null)
				return;

			// Start the caret
			this.caretTimer = new Timer();
			// The caret toggles every 500 ms, giving a one-second blink cycle.
			this.caretTimer.Interval = 500;
			// ShowTextCaret(false) unhooks this handler before disposing the timer, so no tick
			// runs after the timer is gone.
			this.caretTimer.Tick += new EventHandler(this.OnTimerTick);
			this.caretTimer.Start();
			// A freshly shown caret starts visible rather than waiting for the first tick.
			this.isInputCaretVisible = true;
			this.Invalidate();
		}
	}

	#region HistoryEntry Class
	/// <summary>
	/// One segment of the path. TextWidth 0 means "not measured yet", so any change that affects
	/// layout resets it to 0 and the next measure pass fills it in.
	/// </summary>
	private class HistoryEntry {
		private ICodeSnippetFolder folder;
		private string text;
		private int textWidth;

		/// <summary>
		/// Instantiates a new <see cref="IntelliPromptCodeSnippetSelector.HistoryEntry"/>.
		/// </summary>
		/// <param name="folder">The folder associated with the history entry.</param>
		public HistoryEntry(ICodeSnippetFolder folder) {
			this.Folder = folder;
			this.Text = string.Empty;
		}

		/// <summary>
		/// Gets or sets the folder associated with the history entry.
		/// </summary>
		public ICodeSnippetFolder Folder {
			get {
				return folder;
			}
			set {
				folder = value;
			}
		}

		/// <summary>
		/// Gets or sets the text associated with the history entry.
		/// </summary>
		public string Text {
			get {
				return text;
			}
			set {
				text = value;
			}
		}

		/// <summary>
		/// Gets or sets the width of the text associated with the history entry.
		/// </summary>
		public int TextWidth {
			get {
				return textWidth;
			}
			set {
				textWidth = value;
			}
		}
	}
	#endregion
}
