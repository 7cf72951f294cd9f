/*
 * Draws a TextView through the canvas control base, creating a TextViewDrawContext for each draw
 * context, and PrintTo renders into a given Graphics.
 */
using System;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

namespace QuaneniaSoftware.Internal;

internal class TextViewCanvasControl : CanvasControl
{
	
	/// <summary>
	/// The base call runs before the null check, so a null view passes false and then throws.
	/// </summary>
	public TextViewCanvasControl(TextView view)
		: base(view is IPrinterView)
	{
		if (view == null)
			throw new ArgumentNullException("view");
		this.view = view;
	}

	internal void PrintTo(Graphics g, Rectangle bounds)
	{
		RenderToPrinter(g, bounds);
	}

	protected override CanvasDrawContext CreateDrawContext(ICanvas canvas, Graphics g, Rectangle bounds)
		=> new TextViewDrawContext(view, canvas, g, bounds);

	public override void DpiScaleChanged(SizeF dpiScale)
	{
		base.DpiScaleChanged(dpiScale);
		view?.Qbm().Eaw();
	}
	private TextView view;
}
