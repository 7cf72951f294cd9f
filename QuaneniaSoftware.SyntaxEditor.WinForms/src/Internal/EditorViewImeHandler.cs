using System;
using System.Drawing;
using System.Runtime.InteropServices;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Keeps the composition window of the input method editor at the caret of an editor view.
	/// </summary>
	internal class EditorViewImeHandler
	{
		private const int CFS_POINT = 0x0002;

		private readonly EditorView view;

		/// <summary>
		/// Initializes a new instance of the <see cref="EditorViewImeHandler"/> class.
		/// </summary>
		/// <param name="view">The view that takes the composed text.</param>
		public EditorViewImeHandler(EditorView view)
		{
			this.view = view;
		}

		[DllImport("imm32.dll")]
		private static extern IntPtr ImmGetContext(IntPtr hWnd);

		[DllImport("imm32.dll")]
		private static extern bool ImmReleaseContext(IntPtr hWnd, IntPtr hIMC);

		[DllImport("imm32.dll")]
		private static extern bool ImmSetCompositionWindow(IntPtr hIMC, ref CompositionForm compositionForm);

		/// <summary>
		/// Moves the composition window to the caret, in the editor's client coordinates.
		/// </summary>
		public void UpdateCompositionWindow()
		{
			var editor = view.SyntaxEditor;
			Rectangle caret = view.TransformFromTextArea(view.GetCharacterBounds(view.Selection.CaretPosition).Rect);
			IntPtr context = ImmGetContext(editor.Handle);
			if (context == IntPtr.Zero)
				return;
			var form = new CompositionForm { Style = CFS_POINT, X = view.Bounds.X + caret.X, Y = view.Bounds.Y + caret.Y };
			ImmSetCompositionWindow(context, ref form);
			ImmReleaseContext(editor.Handle, context);
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct CompositionForm
		{
			public int Style;
			public int X;
			public int Y;
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;
		}
	}
}
