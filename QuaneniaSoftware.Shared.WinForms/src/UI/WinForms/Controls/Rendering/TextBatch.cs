using System.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Rendering;

/// <summary>
/// Represents a Win32 GDI text output batch.
/// </summary>
internal class TextBatch : DisposableObject {

	#region Constructors...

	/// <summary>
	/// Initializes a new instance of the <see cref="TextBatch"/> class.
	/// </summary>
	/// <param name="ownerCanvasControl">The parent <see cref="CanvasControl"/>.</param>
	public TextBatch(CanvasControl ownerCanvasControl) {
		// With no control or no Graphics, both properties stay null and callers must check before
		// drawing.
		if (ownerCanvasControl != null) {
			var graphics = ownerCanvasControl.CreateGraphics();
			if (graphics != null) {
				// The renderer is built on this Graphics, so it is disposed first below, before
				// the Graphics it uses.
				Renderer = new NativeRenderer(graphics, ownerCanvasControl.IsForPrinter);
				Graphics = graphics;
			}
		}
	}

	#endregion

	#region Dispose

	protected override void Dispose(bool disposing) {
		if (disposing) {
			var renderer = Renderer;
			if (renderer != null) {
				renderer.Dispose();
				// Clearing the properties makes a repeated Dispose a no-op and lets callers see
				// the batch is closed.
				Renderer = null;
			}

			var graphics = Graphics;
			if (graphics != null) {
				graphics.Dispose();
				Graphics = null;
			}
		}
	}

	#endregion

	#region Properties...

	/// <summary>
	/// Gets the <see cref="Graphics"/> object to use.
	/// </summary>
	/// <value>A <see cref="Graphics"/> object.</value>
	public Graphics Graphics { get; private set; }

	/// <summary>
	/// Gets the <see cref="NativeRenderer"/> to use.
	/// </summary>
	/// <value>A <see cref="NativeRenderer"/>.</value>
	public NativeRenderer Renderer { get; private set; }

	#endregion
}
