/*
 * Hosts a TextView on a canvas: draws get a TextViewDrawContext for the view, RenderPage goes
 * through the base printer path, and DPI changes reach the view after the base handles them.
 */
namespace QuaneniaSoftware.Internal;

using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using System;
using System.Drawing;

internal class TextViewCanvasControl : CanvasControl
{
	private TextView view;

	/// <summary>
	/// The base call runs first, so a null view passes false there before the check below throws.
	/// </summary>
	public TextViewCanvasControl(TextView textView)
		: base(textView is IPrinterView)
	{
		if (textView == null)
		{
			throw new ArgumentNullException("control");
		}
		view = textView;
	}

	internal void RenderPage(Graphics graphics, Rectangle bounds)
	{
		RenderToPrinter(graphics, bounds);
	}

	protected override CanvasDrawContext CreateDrawContext(ICanvas canvas, Graphics graphics, Rectangle bounds)
	{
		return new TextViewDrawContext(view, canvas, graphics, bounds);
	}

	public override void DpiScaleChanged(SizeF scale)
	{
		base.DpiScaleChanged(scale);

		TextView textView;
		if ((textView = view) == null) return;

		textView.pOe().ckc();
	}
}
