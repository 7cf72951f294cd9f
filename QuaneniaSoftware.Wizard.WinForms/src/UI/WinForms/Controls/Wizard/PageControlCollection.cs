namespace QuaneniaSoftware.UI.WinForms.Controls.Wizard {
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// Represents the controls contained by a WizardPage.
	/// </summary>
	internal class PageControlCollection : Control.ControlCollection {

		internal PageControlCollection(WizardPage owner) 
			: base(owner) {
		}

		/// <summary>
		/// Adds a control to the collection.
		/// </summary>
		/// <param name="value">The <see cref="Control"/> to add.</param>
		/// <exception cref="System.ArgumentException"><paramref name="value"/> is a <see cref="WizardPage"/>.</exception>
		public override void Add(Control value) {
			// Pages may only be children of a wizard's page panel, so a page placed inside another
			// page is refused before the base collection sees it.
			if (value is WizardPage)
				throw new ArgumentException("Setting a WizardPage as the child of another WizardPage is an invalid operation.");
			base.Add(value);
		}
	}
}
