using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using QuaneniaSoftware.UI.WinForms.Input;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation {

	/// <summary>
	/// Represents a parameter info session: a tip below the call being typed that shows one of its signatures; Up and Down
	/// step through the signatures, and the tip closes with Escape or when the caret leaves the call.
	/// </summary>
	public class ParameterInfoSession : IntelliPromptSessionBase, IParameterInfoSession {

		private readonly WritableSignatureItemCollection items = new WritableSignatureItemCollection();
		private ISignatureItem selection;
		private TextSnapshotRange snapshotRange = TextSnapshotRange.Deleted;
		private IntelliPromptParameterInfo parameterInfo;

		/// <summary>
		/// Initializes a new instance of the <see cref="ParameterInfoSession"/> class.
		/// </summary>
		public ParameterInfoSession() {
			this.SelectNextCommand = new DelegateCommand<object>(parameter => this.SelectBy(1));
			this.SelectPreviousCommand = new DelegateCommand<object>(parameter => this.SelectBy(-1));
		}

		/// <summary>
		/// Gets the one-based index of the selected signature, as shown in the tip.
		/// </summary>
		public int DisplaySelectedIndex => this.items.IndexOf(this.selection) + 1;

		/// <summary>
		/// Gets the signatures.
		/// </summary>
		public ISignatureItemCollection Items => this.items;

		/// <summary>
		/// Gets the command that selects the next signature.
		/// </summary>
		public ICommand SelectNextCommand { get; }

		/// <summary>
		/// Gets the command that selects the previous signature.
		/// </summary>
		public ICommand SelectPreviousCommand { get; }

		/// <summary>
		/// Gets or sets the selected signature, or <c>null</c>.
		/// </summary>
		public ISignatureItem Selection {
			get => this.selection;
			set {
				if (this.selection == value)
					return;
				this.selection = value;
				this.UpdateContent();
			}
		}

		/// <summary>
		/// Gets the type of the session.
		/// </summary>
		public override IIntelliPromptSessionType SessionType => IntelliPromptSessionTypes.ParameterInfo;

		/// <inheritdoc/>
		protected override Control CreatePopupContent() {
			this.parameterInfo = new IntelliPromptParameterInfo(this);
			this.UpdateContent();
			return this.parameterInfo;
		}

		/// <inheritdoc/>
		protected override Rectangle GetPlacementBounds() {
			if (this.snapshotRange.IsDeleted)
				return base.GetPlacementBounds();
			return GetTextRangeBounds(this.View, this.snapshotRange.TranslateTo(this.View.CurrentSnapshot, TextRangeTrackingModes.Default).TextRange);
		}

		/// <inheritdoc/>
		protected internal override void OnDocumentTextChanged(EditorSnapshotChangedEventArgs e) {
			this.UpdateForCaret();
		}

		/// <inheritdoc/>
		protected internal override void OnViewKeyDown(KeyEventArgs e) {
			switch (e.KeyData) {
				case Keys.Up:
				case Keys.Down:
					// The arrows step through the signatures only when there are several; otherwise they move the caret.
					if (this.items.Count > 1) {
						this.SelectBy(e.KeyData == Keys.Down ? 1 : -1);
						e.Handled = true;
					}
					break;
				default:
					base.OnViewKeyDown(e);
					break;
			}
		}

		/// <inheritdoc/>
		protected internal override void OnViewSelectionChanged(EditorViewSelectionEventArgs e) {
			this.UpdateForCaret();
		}

		/// <summary>
		/// Opens the session in the specified view, with the tip below the range of the call.
		/// </summary>
		/// <param name="view">The view in which the session opens.</param>
		/// <param name="textRange">The range of the call; the session closes when the caret moves before its start.</param>
		public void Open(IEditorView view, TextRange textRange) {
			if (view == null)
				throw new System.ArgumentNullException(nameof(view));

			if ((this.selection == null) && (this.items.Count > 0))
				this.selection = this.items[0];
			this.snapshotRange = new TextSnapshotRange(view.CurrentSnapshot, textRange);
			this.OpenCore(view, PlacementMode.Bottom, view.VisualElement, Rectangle.Empty);
		}

		/// <summary>
		/// Selects the signature a number of places away, wrapping around at either end.
		/// </summary>
		private void SelectBy(int delta) {
			if (this.items.Count == 0)
				return;
			var index = this.items.IndexOf(this.selection);
			this.Selection = this.items[((index + delta) % this.items.Count + this.items.Count) % this.items.Count];
		}

		/// <summary>
		/// Shows the content of the selected signature in the tip.
		/// </summary>
		private void UpdateContent() {
			if (this.parameterInfo == null)
				return;

			this.parameterInfo.Controls.Clear();
			if (this.selection?.ContentProvider?.GetContent() is Control content) {
				content.Dock = DockStyle.Fill;
				this.parameterInfo.Controls.Add(content);
			}
			this.Popup?.AutoFit();
			this.parameterInfo.Invalidate();
		}

		/// <summary>
		/// Closes the session when the caret has moved before the start of the call.
		/// </summary>
		private void UpdateForCaret() {
			var view = this.View;
			if ((view == null) || this.snapshotRange.IsDeleted)
				return;
			var range = this.snapshotRange.TranslateTo(view.CurrentSnapshot, TextRangeTrackingModes.Default);
			if (range.IsDeleted || (view.Selection.EndOffset < range.StartOffset))
				this.Close(true);
		}

	}

}
