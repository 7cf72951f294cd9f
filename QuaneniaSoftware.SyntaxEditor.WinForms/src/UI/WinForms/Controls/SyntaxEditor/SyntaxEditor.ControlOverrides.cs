using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {
  public partial class SyntaxEditor : UIControl, INotifyPropertyChanged, IWeakEventListener {

    /// <summary>Gets the renderer in effect, falling back to the registered renderer when none is set on the control.</summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public ISyntaxEditorRenderer RendererResolved {
      get {
        // A renderer set on the control always wins; the shared manager renderer is only consulted
        // when none is set.
        if (this.renderer != null) return this.renderer;

        // The lock guards the one-time manager update flagged by isRendererHooked so concurrent first reads do
        // not each run it.
        lock (this) {
          if (!this.isRendererHooked) {
            this.HookRenderer(true);
          }

          return (ISyntaxEditorRenderer)UIRendererManager.GetRendererData(typeof(ISyntaxEditorRenderer)).Renderer;
        }
      }
    }

    [DefaultValue((string)null)]
    [Category("Appearance")]
    [Description("The control-specific ISyntaxEditorRenderer used to render the control.")]
    public ISyntaxEditorRenderer Renderer {
      get => this.renderer;
      set {
        if (this.renderer != value) {
          // The old renderer is unhooked before being replaced so it no longer invalidates this
          // control.
          if (this.renderer != null) this.renderer.PropertyChanged -= new EventHandler(OnRendererPropertyChanged);
          this.renderer = value;
          if (this.renderer != null) {
            // The manager update runs before hooking the new renderer's PropertyChanged, so no
            // change notification fires during that setup.
            this.HookRenderer(false);
            this.renderer.PropertyChanged += new EventHandler(OnRendererPropertyChanged);
          }

          this.EnsureChildrenRendererSet();
          base.Invalidate(InvalidationLevels.All, InvalidationTypes.All);
          // The change notification is raised only after state update and invalidation, so
          // handlers see the new renderer already in effect.
          this.RendererPropertyChanged?.Invoke(this, EventArgs.Empty);
        }
      }
    }

    /// <summary>Updates the control in response to a DPI scale change.</summary>
    /// <param name="scaleFactor">The factor to modify the scale by</param>
    public override void DpiScaleChanged(SizeF scaleFactor) {
      // The raster scale is shared through a static provider, so the latest control to change DPI
      // sets it for every image consumer.
      CommonImageSourceProvider.RasterScaleFactor = scaleFactor;
      base.DpiScaleChanged(scaleFactor);
    }

    /// <summary>Gets or sets the font used on the control.</summary>
    [Browsable(true)]
    [EditorBrowsable(EditorBrowsableState.Always)]
    public override Font Font { get => base.Font; set => base.Font = value; }

    /// <summary>Resets the font to its default value.</summary>
    public override void ResetFont() {
      var defaultFont = this.CreateDefaultFont();
      // A null default font leaves the current font unchanged instead of assigning null.
      if (defaultFont != null) this.Font = defaultFont;
    }

    /// <summary>Determines whether the value of <see cref="Font" /> should be serialized.</summary>
    /// <returns>True if the property should be serialized; otherwise false.</returns>
    public bool ShouldSerializeFont() {
      // The default font is built only for comparison and is disposed afterwards.
      using (var defaultFont = this.CreateDefaultFont())
        return (!this.Font.Equals(defaultFont));
    }

    /// <summary>Gets or sets the foreground color of the control.</summary>
    public override Color ForeColor {
      get => this.foreColor;
      set {
        if (this.foreColor != value) {
          this.foreColor = value;
          this.InvalidateViews(EditorViewChangeKind.RenderData);
        }
      }
    }

    /// <summary>Returns whether the specified character is an input character that the control recognizes.</summary>
    /// <param name="charCode">The character to test.</param>
    /// <returns>True if the character should be sent directly to the control and not preprocessed; otherwise, false.</returns>
    protected override bool IsInputChar(char charCode) => true;

    /// <summary>Returns whether the specified key is an input key that the control recognizes.</summary>
    /// <param name="keyData">The key to test.</param>
    /// <returns>True if the key should be sent directly to the control and not preprocessed; otherwise, false.</returns>
    protected override bool IsInputKey(Keys keyData) {
      var keyCode = keyData & Keys.KeyCode;
      switch (keyCode) {
        case Keys.PageUp:
        case Keys.PageDown:
        case Keys.End:
        case Keys.Home:
        case Keys.Left:
        case Keys.Up:
        case Keys.Right:
        case Keys.Down:
          return true;
        case Keys.Escape:
          // Escape is taken as input only while a non-empty selection exists, so an empty
          // selection lets Escape reach the form, for example to close a dialog.
          if (this.ActiveView != null)
            return !this.ActiveView.Selection.IsZeroLength;
          return false;
        case Keys.Enter:
          // Enter reaches the editor only in multi-line mode; in single-line mode it stays
          // available to a form's accept button.
          return this.IsMultiLine;
        case Keys.Tab:
          return this.AcceptsTab;
      }

      return base.IsInputKey(keyData);
    }

    /// <summary>Measures the size necessary to render the control.</summary>
    /// <param name="g">The active <see cref="Graphics" /> instance.</param>
    /// <param name="availableSize">The available size as allocated by the parent.</param>
    /// <returns>The required <see cref="Size" /> for the control.</returns>
    protected override Size MeasureOverride(Graphics g, Size availableSize) {
      var result = base.MeasureOverride(g, availableSize);

      // The view layout is refreshed on each measure pass, but the measured size from the base
      // class is returned unchanged.
      this.InvalidateDesiredHeight();

      return result;
    }

    /// <summary>Raises the FontChanged event.</summary>
    /// <param name="e">An EventArgs that contains the event data.</param>
    protected override void OnFontChanged(EventArgs e) {
      base.OnFontChanged(e);
      this.InvalidateViews(EditorViewChangeKind.RenderData);
    }

    /// <summary>Raises the GotFocus event.</summary>
    /// <param name="e">An EventArgs that contains the event data.</param>
    protected override void OnGotFocus(EventArgs e) {
      base.OnGotFocus(e);
      if (this.ActiveView is EditorView editorView) {
        editorView.HandleFocusGot();
      }
    }

    /// <summary>Processes a command key.</summary>
    /// <param name="msg">A <see cref="Message" />, passed by reference, that represents the window message to process.</param>
    /// <param name="keyData">One of the <see cref="Keys" /> values that represents the key to process.</param>
    /// <returns>True if the key was processed by the control; otherwise false.</returns>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
      // The base class gets the key first; the completion filter gestures are only tried when it
      // was not handled.
      var result = base.ProcessCmdKey(ref msg, keyData);

      // Alt-key gestures of completion filters are routed to the view
      if (!result && (keyData & Keys.Alt) == Keys.Alt) {
        var completionSession = this.intelliPromptManager?.Sessions[IntelliPromptSessionTypes.Completion] as ICompletionSession;
        if (completionSession?.Filters?.Count > 0) {
          if (this.ActiveView is EditorView view) {
            foreach (var filter in completionSession.Filters) {
              var completionFilter = filter as CompletionFilter;
              if (completionFilter?.KeyGesture?.Matches(keyData) == true) {
                result = true;
                var keyEventArgs = new KeyEventArgs(keyData);
                // A matched gesture is replayed as both key down and key up so the view and the
                // sessions see a complete keystroke, and only the first matching filter runs.
                this.OnKeyDown(keyEventArgs);
                this.OnKeyUp(keyEventArgs);
                break;
              }
            }
          }
        }
      }

      return result;
    }

    /// <summary>Raises the <see cref="Control.KeyDown" /> event.</summary>
    /// <param name="e">A <see cref="KeyEventArgs" /> that contains the event data.</param>
    protected override void OnKeyDown(KeyEventArgs e) {
      if (this.ActiveView is EditorView editorView)
        editorView.OnViewKeyDownInternal(e);
      base.OnKeyDown(e);
      if (!e.Handled) {
        // Character keys are skipped here because OnKeyPress handles them; handling them in both
        // places would insert twice.
        // A key that a key binding handled types nothing: its key press (such as the '+' of Ctrl+Shift+NumPad+, which
        // Mono sends) is suppressed.
        if (!NativeMethods.IsTextInputKey(e))
          e.SuppressKeyPress = this.ProcessKeyInput(this.ActiveView, e.KeyData, '\0');
      }
    }

    /// <summary>Raises the <see cref="Control.KeyPress" /> event.</summary>
    /// <param name="e">A <see cref="KeyPressEventArgs" /> that contains the event data.</param>
    protected override void OnKeyPress(KeyPressEventArgs e) {
      base.OnKeyPress(e);
      if (e.Handled)
        return;

      // Control characters never reach the editor from key press; their keys are handled from
      // OnKeyDown instead.
      if (char.IsControl(e.KeyChar) || e.KeyChar == '\0')
        return;

      switch (e.KeyChar) {
        case '\b':
        case '\t':
        case '\n':
          return;
        case ' ':
          // Ctrl+Space is left to other handlers
          if ((ModifierKeys & Keys.Control) == Keys.Control)
            return;
          e.Handled = this.ProcessKeyInput(this.ActiveView, Keys.None, e.KeyChar);
          return;
        default:
          e.Handled = this.ProcessKeyInput(this.ActiveView, Keys.None, e.KeyChar);
          return;
      }
    }

    /// <summary>Raises the <see cref="Control.KeyUp" /> event.</summary>
    /// <param name="e">A <see cref="KeyEventArgs" /> that contains the event data.</param>
    protected override void OnKeyUp(KeyEventArgs e) {
      if (this.ActiveView is EditorView editorView)
        editorView.OnViewKeyUpInternal(e);
      base.OnKeyUp(e);
    }

    /// <summary>Raises the LostFocus event.</summary>
    /// <param name="e">An EventArgs that contains the event data.</param>
    protected override void OnLostFocus(EventArgs e) {
      base.OnLostFocus(e);
      if (this.ActiveView is EditorView view) {
        view.HandleFocusLost();
      }
    }

    /// <summary>
    /// Prints the control.
    /// </summary>
    /// <param name="e">A <see cref="PaintEventArgs" /> that contains the event data.</param>
    protected override void OnPrint(PaintEventArgs e) {
      this.OnPaint(e);
    }

    /// <summary>Raises the <see cref="Control.Resize" /> event.</summary>
    /// <param name="e">A <see cref="EventArgs" /> that contains the event data.</param>
    protected override void OnResize(EventArgs e) {
      // When the layout update reports true the base Resize is skipped, so Resize handlers do not
      // run for that change.
      if (this.InvalidateDesiredHeight()) return;
      base.OnResize(e);
    }

    /// <summary>Raises the <see cref="Control.TextChanged" /> event.</summary>
    /// <param name="e">A <see cref="EventArgs" /> that contains the event data.</param>
    protected override void OnTextChanged(EventArgs e) {
      base.OnTextChanged(e);
      // The flag skips syncing while the control's own text is being set from the document, which
      // would otherwise loop back into the document.
      if (this.settingTextWithoutChangeEvent) return;

      var document = this.Document;
      if (document == null) return;

      var text = base.Text;
      // Pushing the text only on a real difference avoids resetting the document and selection
      // when they already match.
      if (document.CurrentSnapshot.Text != text) {
        var view = this.ActiveView;

        // The batch groups the document replacement and caret restore into one selection change.
        // Example: with the selection ending at offset 12 before SetText, the caret is put back at
        // offset 12.
        using (var batch = view.Selection.CreateBatch(EditorViewSelectionBatchOptions.None)) {
          var selectionOffset = view.Selection.EndOffset;
          document.SetText(text);
          view.Selection.StartOffset = selectionOffset;
        }
      }
    }

    /// <summary>Raises the <see cref="Control.VisibleChanged" /> event.</summary>
    /// <param name="e">A <see cref="EventArgs" /> that contains the event data.</param>
    protected override void OnVisibleChanged(EventArgs e) {
      base.OnVisibleChanged(e);
      // Shown and Hidden fire only when the stored state really changes, so repeated
      // VisibleChanged calls with the same visibility raise nothing.
      if (this.GetIsShown() != base.Visible) {
        this.SetIsShown(base.Visible);
        if (this.GetIsShown()) RaiseShown(this, e);
        else RaiseHidden(this, e);
      }
    }

    /// <summary>Shows the print dialog.</summary>
    /// <returns><see langword="true" /> if the dialog is not cancelled; otherwise <see langword="false" />.</returns>
    public bool ShowPrintDialog() {
      var printSettings = this.PrintSettings;
      if (printSettings == null) return false;

      var printDocument = printSettings.CreatePrintDocument(this);
      if (printDocument == null) return false;

      using (var printDialog = new PrintDialog()) {
        // Selection printing is offered only when text is selected.
        printDialog.AllowSelection = !this.ActiveView.Selection.IsZeroLength;
        printDialog.Document = printDocument;
        printDialog.UseEXDialog = true;

        var result = printDialog.ShowDialog();

        // Any result other than Cancel prints the document.
        if (result == DialogResult.Cancel)
          return false;

        printDocument.Print();
        return true;
      }
    }

    /// <summary>Shows the print preview dialog.</summary>
    /// <returns><see langword="true" /> if the dialog was shown; otherwise, <see langword="false" />.</returns>
    public bool ShowPrintPreviewDialog() {
      var printSettings = this.PrintSettings;
      if (printSettings == null) return false;

      var printDocument = printSettings.CreatePrintDocument(this);
      if (printDocument == null) return false;

      using (var dialog = new PrintPreviewDialog()) {
        dialog.Document = printDocument;
        dialog.ShowDialog();
        return true;
      }
    }

    /// <summary>Processes Windows messages.</summary>
    /// <param name="m">The Windows Message to process.</param>
    protected override void WndProc(ref Message m) {
      var msg = m.Msg;
      // Messages above WM_GESTURE are tested first so the common low-numbered messages skip the
      // gesture and DPI checks; every branch that does not return falls through to the base
      // handler.
      if (msg > 0x0119) {
        if (msg == 0x011A/*WM_GESTURENOTIFY*/) {
          // Returning 1 is only set when gesture configuration succeeds; otherwise the
          // notification goes to the base handler for default processing.
          if (NativeMethods.EnableAllGestures(m.HWnd)) {
            m.Result = new IntPtr(1);
            return;
          }
        }
        else if (msg == 0x02E2/*WM_DPICHANGED_BEFOREPARENT*/) {
          // WM_DPICHANGED_BEFOREPARENT is consumed here with a zero result and never reaches the
          // base handler, so DPI changes are left to the DpiScaleChanged override.
          m.Result = IntPtr.Zero;
          return;
        }
      }
      else if (msg == 0x010F/*WM_IME_COMPOSITION*/) {
        // The composition window is repositioned on every composition message, and the message
        // still continues to the base handler.
        if (this.ActiveView is EditorView imeView)
          imeView.GetImeHandler().UpdateCompositionWindow();
      }
      else if (msg == 0x0119/*WM_GESTURE*/ && this.LayoutManager != null) {
        if (NativeMethods.TryGetGestureInfo(m.LParam, out var gestureInfo)) {
          EditorView gestureView = null;
          var location = this.PointToClient(new Point(gestureInfo.X, gestureInfo.Y));
          // The target view is chosen once, at the gesture's begin message, and remembered, so
          // later points of the same gesture go to that view even if they move outside its bounds.
          if (gestureInfo.IsBegin) {
            // Find the view under the gesture start point
            foreach (var view in this.LayoutManager.Views) {
              if (view.Bounds.Contains(location)) {
                gestureView = view;
                break;
              }
            }
            // This stores null when the start point is over no view, so the rest of that gesture
            // falls through to the base handler.
            this.SetGestureView(gestureView);
          }
          else
            gestureView = this.GetGestureView();

          if (gestureView != null) {
            gestureView.GetGestureHandler().ProcessGesture(location, gestureInfo);
            m.Result = IntPtr.Zero;
            // The gesture info handle is closed only when a view consumed the message; unconsumed
            // gestures keep the handle for the base handler.
            NativeMethods.CloseGestureInfoHandle(m.LParam);
            // Clearing the remembered view at the end message keeps a finished gesture from
            // routing into the next one.
            if (gestureInfo.IsEnd)
              this.SetGestureView(null);
            return;
          }
        }
      }

      base.WndProc(ref m);
    }

    /// <summary>Restarts the deferred update timer.</summary>
    /// <param name="state">The callback state.</param>
    private void OnDeferredUpdateRequested(object state) {
      this.CancelDeferredUpdate();
      // Each request restarts the one-second wait, so a burst of requests leads to one update a
      // second after the last.
      this.UserInterfaceUpdateTimer.Start(1000);
    }

    /// <summary>Refreshes the renderer state and invalidates the control.</summary>
    /// <param name="state">The callback state.</param>
    private void OnRendererInvalidated(object state) {
      this.EnsureChildrenRendererSet();
      base.Invalidate(InvalidationLevels.All, InvalidationTypes.All);
    }
  }
}
