using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation {

	/// <summary>
	/// Represents a quick info session: a tip below a range of text that shows its content until a key is pressed, the
	/// text changes or the editor is clicked.
	/// </summary>
	public class QuickInfoSession : IntelliPromptSessionBase, IQuickInfoSession {

		private TextSnapshotRange snapshotRange = TextSnapshotRange.Deleted;

		/// <summary>
		/// Gets or sets whether the session closes when the mouse leaves its text.
		/// </summary>
		internal bool CanTrackMouse { get; set; }

		/// <summary>
		/// Gets or sets the content shown in the tip: a control, or text.
		/// </summary>
		public object Content { get; set; }

		/// <summary>
		/// Gets or sets the context from which the provider made the content; equal contexts show the same tip.
		/// </summary>
		public object Context { get; set; }

		/// <summary>
		/// Gets the type of the session.
		/// </summary>
		public override IIntelliPromptSessionType SessionType => IntelliPromptSessionTypes.QuickInfo;

		/// <inheritdoc/>
		protected override Control CreatePopupContent() {
			var content = this.Content as Control ?? new PlainTextContentProvider(this.Content?.ToString() ?? string.Empty).GetContent() as Control;
			var quickInfo = new IntelliPromptQuickInfo(this);
			content.Dock = DockStyle.Fill;
			quickInfo.Controls.Add(content);
			return quickInfo;
		}

		/// <inheritdoc/>
		protected override Rectangle GetPlacementBounds() {
			if (this.snapshotRange.IsDeleted)
				return base.GetPlacementBounds();
			return GetTextRangeBounds(this.View, this.snapshotRange.TranslateTo(this.View.CurrentSnapshot, TextRangeTrackingModes.Default).TextRange);
		}

		/// <inheritdoc/>
		protected internal override void OnDocumentTextChanged(EditorSnapshotChangedEventArgs e) {
			this.Close(true);
		}

		/// <inheritdoc/>
		protected internal override void OnViewKeyDown(KeyEventArgs e) {
			// Modifier keys alone leave the tip open.
			switch (e.KeyCode) {
				case Keys.ShiftKey:
				case Keys.ControlKey:
				case Keys.Menu:
					return;
			}
			this.Close(true);
		}

		/// <summary>
		/// Opens the session in the specified view, with the tip below the range of text.
		/// </summary>
		/// <param name="view">The view in which the session opens.</param>
		/// <param name="textRange">The range of text the tip is about.</param>
		public void Open(IEditorView view, TextRange textRange) {
			if (view == null)
				throw new System.ArgumentNullException(nameof(view));

			this.snapshotRange = new TextSnapshotRange(view.CurrentSnapshot, textRange);
			this.OpenCore(view, PlacementMode.Bottom, view.VisualElement, Rectangle.Empty);
		}

		/// <summary>
		/// Opens the session in the specified view, with the tip placed at bounds in the coordinates of an element.
		/// </summary>
		/// <param name="view">The view in which the session opens.</param>
		/// <param name="placementMode">Where the tip is placed relative to <paramref name="placementBounds"/>.</param>
		/// <param name="placementTarget">The element whose coordinates <paramref name="placementBounds"/> are in.</param>
		/// <param name="placementBounds">The bounds the tip belongs to.</param>
		public void Open(IEditorView view, PlacementMode placementMode, IUIElement placementTarget, Rectangle placementBounds) {
			this.OpenCore(view, placementMode, placementTarget, placementBounds);
		}

	}

}
