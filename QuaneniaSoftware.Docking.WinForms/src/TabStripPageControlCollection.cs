namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// Represents the controls contained by a TabStripPage.
	/// </summary>
	internal class TabStripPageControlCollection : Control.ControlCollection {

		internal TabStripPageControlCollection(Control owner) 
			: base(owner) {
		}

		/// <summary>
		/// Adds a control to the collection.
		/// </summary>
		/// <param name="value">The <see cref="Control"/> to add.</param>
		/// <exception cref="System.ArgumentException"><paramref name="value"/> is a <see cref="TabStripPage"/>.</exception>
		public override void Add(Control value) {
			// Pages may only be direct children of a tab strip, so a page placed inside another
			// page is refused before the base collection sees it. Every other control type passes
			// straight through.
			if (value is TabStripPage)
				throw new ArgumentException("Setting a TabStripPage as the child of another TabStripPage is an invalid operation.");
			// Only reached for non-page controls; the base collection keeps its usual rules for
			// parenting, duplicates and null.
			base.Add(value);
		}
	}
}
