namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {

	/// <summary>
	/// Provides modifiable information about a next window navigation change event.
	/// </summary>
	public class NextWindowNavigationEventArgs : TabbedMdiWindowEventArgs {

		/// <summary>
		/// Null is the default for both lines; handlers set them to supply description text for the
		/// selected window.
		/// </summary>
		private string descriptionLine1Text = null;
		private string descriptionLine2Text = null;
		/// <summary>
		/// EllipsisCharacter is the default trimming, so text too long for the line ends in an
		/// ellipsis unless a handler picks another mode.
		/// </summary>
		private System.Drawing.StringTrimming descriptionLine1StringTrimming = System.Drawing.StringTrimming.EllipsisCharacter;
		private System.Drawing.StringTrimming descriptionLine2StringTrimming = System.Drawing.StringTrimming.EllipsisCharacter;

		/// <summary>
		/// Initializes a new instance of the <see cref="NextWindowNavigationEventArgs"/> class.
		/// </summary>
		/// <param name="tabbedMdiWindow">The selected <see cref="TabbedMdiWindow"/>.</param>
		public NextWindowNavigationEventArgs(TabbedMdiWindow tabbedMdiWindow) : base(tabbedMdiWindow) {
		}

		/// <summary>
		/// Gets or sets the description line 1 text.
		/// </summary>
		/// <value>The description line 1 text.</value>
		public string DescriptionLine1Text {
			get { return this.descriptionLine1Text; }
			// No validation: null, empty or any length of text is stored as given, and trimming
			// governs how overlong text is cut.
			set { this.descriptionLine1Text = value; }
		}

		/// <summary>
		/// Gets or sets the string trimming method to use when the line 1 text is too long to display.
		/// </summary>
		/// <value>A <see cref="System.Drawing.StringTrimming"/> value.</value>
		public System.Drawing.StringTrimming DescriptionLine1StringTrimming {
			get { return this.descriptionLine1StringTrimming; }
			set { this.descriptionLine1StringTrimming = value; }
		}

		/// <summary>
		/// Gets or sets the description line 2 text.
		/// </summary>
		/// <value>The description line 2 text.</value>
		public string DescriptionLine2Text {
			get { return this.descriptionLine2Text; }
			// Same as line 1: stored as given with no check, trimmed by
			// DescriptionLine2StringTrimming when too long.
			set { this.descriptionLine2Text = value; }
		}

		/// <summary>
		/// Gets or sets the string trimming method to use when the line 2 text is too long to display.
		/// </summary>
		/// <value>A <see cref="System.Drawing.StringTrimming"/> value.</value>
		public System.Drawing.StringTrimming DescriptionLine2StringTrimming {
			get { return this.descriptionLine2StringTrimming; }
			set { this.descriptionLine2StringTrimming = value; }
		}

	}
}
