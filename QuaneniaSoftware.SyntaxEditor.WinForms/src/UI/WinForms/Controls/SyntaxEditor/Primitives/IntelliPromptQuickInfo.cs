using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.Products.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.UI.WinForms.Drawing;
using Padding = System.Windows.Forms.Padding;

#pragma warning disable 419

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives {

	/// <summary>Represents the graphical interface for a <see cref="IntelliPromptQuickInfo" /> session display.</summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Intelli")]
	[ToolboxItem(false)]
	public class IntelliPromptQuickInfo : DpiAwareControl {

		private IQuickInfoSession session = null;

		/// <summary>
		/// Initializes a new instance of the <see cref="IntelliPromptQuickInfo"/> class.
		/// </summary>
		/// <param name="session">The <see cref="IQuickInfoSession"/> to associate with the control.</param>
		/// <exception cref="ArgumentNullException">
		/// 	<para><paramref name="session"/> is <see langword="null"/>.</para>
		/// </exception>
		public IntelliPromptQuickInfo(IQuickInfoSession session)
			: base() {
				
			// Validate parameters
			if (session == null)
				throw new ArgumentNullException("session");
				
			// Initialize members
			Session = session;
			
			ForeColor = SystemColors.InfoText;
			BackColor = SystemColors.Info;
		}

		/// <summary>Gets the <see cref="IQuickInfoSession" /> associated with the control.</summary>
		/// <value>The <see cref="IQuickInfoSession" /> associated with the control.</value>
		public IQuickInfoSession Session {
			get { return this.session; }
			private set { this.session = value; }
		}

		/// <summary>
		/// Limits the width of a hosted MarkupLabel; does nothing when the control has no children.
		/// The value is taken in logical units, so padding is subtracted before scaling.
		/// </summary>
		internal void SetMaxWidthRecursive(int value) {
			if (Controls.Count <= 0)
				return;
			
			Padding padding = Padding;
			value -= padding.Left + padding.Right;

			// The result is clamped to at least 100 logical units, so a very small or negative
			// value still leaves room for text. For example, 80 minus padding 5+5 gives 70, which
			// is raised to 100 and then scaled.
			if (Controls[0] is MarkupLabel.MarkupLabel markupLabel)
				markupLabel.MaxWidth = this.ScaleLogicalValue(Math.Max(100, value));
		}

		/// <summary>
		/// Gets the default padding for the control.
		/// </summary>
		protected override Padding DefaultPadding {
			get { return new Padding(5, 1, 5, 1); }
		}

		/// <summary>
		/// Retrieves the display rectangle.
		/// </summary>
		/// <returns>The <see cref="Rectangle"/> that represents the display rectangle.</returns>
		public override Rectangle DisplayRectangle {
			get {
				Rectangle bounds = ClientRectangle;
				
				// Padding is held in logical units and scaled to the current DPI here, so the
				// inner area grows with the DPI.
				Padding padding = this.ScaleLogicalValue(Padding);
			
				// Each side reserves one extra pixel for the thin border painted in
				// OnPaintBackground. The width subtracts that pixel on both sides, so at 96 DPI a
				// 100-pixel control gives an inner width of 100-1-5-5-1=88.
				bounds.X += 1 + padding.Left;
				bounds.Width = Math.Max(0, bounds.Width - 1 - padding.Left - padding.Right - 1);
				bounds.Y += 1 + padding.Top;
				bounds.Height = Math.Max(0, bounds.Height - 1 - padding.Top - padding.Bottom - 1);
				return bounds;
			}
		}

		/// <summary>
		/// Called when the control's DPI scale changes.
		/// </summary>
		/// <param name="scaleFactor">The scale factor of the new DPI.</param>
		protected override void DpiScaleChanged(SizeF scaleFactor) {
			base.DpiScaleChanged(scaleFactor);
			
			// The child label is laid out again before the session repositions, so its new size is
			// known when the popup moves.
			if (Controls.Count > 0) {
				if (Controls[0] is MarkupLabel.MarkupLabel markupLabel)
					markupLabel.PerformLayout();
			}
			Session.Reposition();
		}
		
		/// <summary>Returns the preferred size of the control.</summary>
		/// <param name="proposedSize">A <see cref="T:System.Drawing.Size" /> which specifies the maximum allowable size.</param>
		/// <returns>The preferred <see cref="T:System.Drawing.Size" /> of the control.</returns>
		public override Size GetPreferredSize(Size proposedSize) {
			// Only the first child is measured. Without children, the base size is used, and the
			// border and padding are added in every case.
			var preferredSize = Controls.Count > 0 ? Controls[0] switch {
					MarkupLabel.MarkupLabel markupLabel => markupLabel.GetPreferredSize(),
					{ } control => control.PreferredSize,
				} 
				: base.GetPreferredSize(proposedSize);
			var padding = this.ScaleLogicalValue(Padding);

			// One pixel on each side matches the border reserved in DisplayRectangle; the two must
			// stay in step.
			preferredSize.Width += 1 + padding.Left + padding.Right + 1;
			preferredSize.Height += 1 + padding.Top + padding.Bottom + 1;
			
			return preferredSize;
		}
		
		/// <param name="e">
		///   <para>A <see cref="PaintEventArgs" /> that contains the event data.</para>
		/// </param>
		/// <summary>Paints the control's background.</summary>
		/// <remarks>This member overrides <see cref="Control.OnPaintBackground(PaintEventArgs)" />.</remarks>
		protected override void OnPaintBackground(PaintEventArgs e) {
			base.OnPaintBackground(e);
			
			// The border is drawn after the base fill, so the background does not paint over it.
			SimpleBorder.Draw(e.Graphics, ClientRectangle, SimpleBorderStyle.ThinSolid, SystemColors.ControlDark);
		}
		
		#region WndProc

		private const int WM_DPICHANGED_BEFOREPARENT = 0x02E2;

		/// <summary>
		/// This method is called by the .NET Framework and is not intended to be called directly by user code.
		/// </summary>
		/// <param name="m">The Windows <see cref="Message" /> to process.</param>
		protected override void WndProc(ref Message m) {
			// Under per-monitor scaling, this message is marked as handled and never reaches the
			// base handler, so the default handling for it is skipped. The DPI change is then
			// handled through DpiScaleChanged.
			if ((m.Msg == WM_DPICHANGED_BEFOREPARENT) &&
				(DpiHelper.IsPerMonitorScalingRequired)) {
				m.Result = IntPtr.Zero;
				return;
			}

			base.WndProc(ref m);
		}

		#endregion
	}
}
