namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// Represents the controls contained by a TabStrip: its pages.
	/// </summary>
	internal class TabStripControlCollection : Control.ControlCollection {

		private readonly TabStrip tabStrip;

		internal TabStripControlCollection(TabStrip owner) 
			: base(owner) {
			this.tabStrip = owner;
		}

		/// <summary>
		/// Adds a page to the collection and gives it a tab.
		/// </summary>
		/// <param name="value">The <see cref="TabStripPage"/> to add.</param>
		/// <exception cref="System.ArgumentException"><paramref name="value"/> is not a <see cref="TabStripPage"/>.</exception>
		public override void Add(Control value) {
			TabStripPage page = value as TabStripPage;
			if (page == null)
				throw new ArgumentException("Only a TabStripPage can be added to a TabStrip.");
			if (this.Contains(page))
				return;

			base.Add(page);
			this.tabStrip.Pages.AddInternal(page);
			this.tabStrip.AddPageTab(page);

			// The first page is selected; any later one stays hidden until it is selected.
			if (this.tabStrip.SelectedPage == null)
				this.tabStrip.SelectedPage = page;
			if (this.tabStrip.SelectedPage != page)
				page.Visible = false;
			this.tabStrip.Invalidate(InvalidationLevels.All, InvalidationTypes.All);
		}

		/// <summary>
		/// Removes a page and its tab from the collection.
		/// </summary>
		/// <param name="value">The <see cref="Control"/> to remove.</param>
		public override void Remove(Control value) {
			TabStripPage page = value as TabStripPage;
			if ((page == null) || !this.Contains(page)) {
				base.Remove(value);
				return;
			}

			// A removed selected page hands the selection to its neighbour, as hiding it does.
			bool wasSelected = (this.tabStrip.SelectedPage == page);
			if (wasSelected)
				page.Active = false;

			this.tabStrip.Pages.RemoveInternal(page);
			this.tabStrip.RemovePageTab(page);
			base.Remove(page);
			if (wasSelected)
				page.Active = true;
			this.tabStrip.Invalidate(InvalidationLevels.All, InvalidationTypes.All);
		}
	}
}
