#define CODE_ANALYSIS

using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation
{
	/// <summary>
	/// A layer adornment manager for the current line highlighting.
	/// </summary>
	internal partial class CurrentLineHighlightManager : AdornmentManagerBase<IEditorView>
	{
		private IAdornment currentLineHighlight;

		/// <summary>
		/// Initializes a new instance of the <see cref="CurrentLineHighlightManager"/> class.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> to manage.</param>
		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation.CurrentLineHighlightManager")]
		public static void New(IEditorView view)
		{
			new CurrentLineHighlightManager(view);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CurrentLineHighlightManager"/> class, whose adornment draws the current
		/// line's highlight while highlighting is enabled and the view is active.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> to manage.</param>
		public CurrentLineHighlightManager(IEditorView view) : base(view, AdornmentLayerDefinitions.CurrentLine, false)
		{
			view.SyntaxEditor.ActiveViewChanged += new EventHandler<EditorViewChangedEventArgs>(View_ActiveViewChanged);
			view.TextAreaLayout += new EventHandler<TextViewTextAreaLayoutEventArgs>(View_TextAreaLayout);
			currentLineHighlight = this.AdornmentLayer.AddAdornment(AdornmentChangeReason.Other, new DrawAdornmentCallback(ShowCurrentLine_Render), Rectangle.Empty, this, null);
			UpdateIsAdornmentActive();
		}

		/// <summary>
		/// Called when the <see cref="IIsClosable.Close"/> method is called.
		/// </summary>
		protected override void OnClosed()
		{
			var view = this.View;
			// Both handlers are detached so the closed manager is no longer reached from the
			// editor or the view.
			view.SyntaxEditor.ActiveViewChanged -= new EventHandler<EditorViewChangedEventArgs>(View_ActiveViewChanged);
			view.TextAreaLayout -= new EventHandler<TextViewTextAreaLayoutEventArgs>(View_TextAreaLayout);
			if (currentLineHighlight != null)
				this.AdornmentLayer.RemoveAdornment(AdornmentChangeReason.ManagerClosed, currentLineHighlight);
			currentLineHighlight = null;
			base.OnClosed();
		}

		/// <summary>
		/// Called when the <see cref="AdornmentManagerBase{T}.IsActive"/> property changes.
		/// </summary>
		protected override void OnIsActiveChanged()
		{
			View.InvalidateRender();
		}

		/// <summary>
		/// Handles the show current line adornment render event.
		/// </summary>
		/// <param name="context">An <see cref="TextViewDrawContext"/> that describes the current draw operation.</param>
		/// <param name="adornment">The <see cref="IAdornment"/> relevant to the event.</param>
		private void ShowCurrentLine_Render(TextViewDrawContext context, IAdornment adornment)
		{
			var view = this.View;
			if (this.IsActive)
			{
				// The highlight follows the selection end, which is where the caret sits.
				ITextViewLine viewLine = view.GetViewLine(view.Selection.EndPosition);
				if (viewLine.Visibility != TextViewLineVisibility.Hidden)
				{
					Rectangle textAreaBounds = context.TextAreaBounds;
					Rectangle textBounds = viewLine.TextBounds;
					// Spans the full text area width, not just the text, so the highlight reaches
					// across the viewport.
					Rectangle rectangle = RectangleHelper.Adjust(new Rectangle(textAreaBounds.X, textAreaBounds.Y + textBounds.Y, textAreaBounds.Width, textBounds.Height));

					// Fill and border are each optional; with neither set nothing is drawn even
					// while active.
					Brush brush = context.CurrentLineBackground;
					if (brush != null)
						context.FillRectangle(rectangle, brush);

					Pen pen = context.CurrentLineBorderPen;
					if (pen != null)
						context.DrawRectangle(rectangle, pen);
				}
			}
		}

		/// <summary>
		/// Handles the <see cref="IEditorViewCollection.ActiveViewChanged"/> event.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">An <see cref="EditorViewChangedEventArgs"/> that describes the event.</param>
		private void View_ActiveViewChanged(object sender, EditorViewChangedEventArgs e)
		{
			UpdateIsAdornmentActive();
		}

		/// <summary>
		/// Handles the <see cref="IEditorView.TextAreaLayout"/> event.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">An <see cref="TextViewTextAreaLayoutEventArgs"/> that describes the event.</param>
		private void View_TextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e)
		{
			UpdateIsAdornmentActive();
		}

		/// <summary>
		/// Updates the <see cref="AdornmentManagerBase{T}.IsActive"/> property.
		/// </summary>
		private void UpdateIsAdornmentActive()
		{
			var view = this.View;
			// Only the active view of the editor shows the highlight, so split views highlight a
			// single line.
			this.IsActive =
				view.SyntaxEditor.IsCurrentLineHighlightingEnabled &&
				view.IsActive;
		}

	}
}
