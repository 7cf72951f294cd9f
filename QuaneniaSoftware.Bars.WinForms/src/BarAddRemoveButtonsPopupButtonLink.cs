namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
	using System;
	using System.ComponentModel.Design;
	using System.Windows.Forms;
		
	/// <summary>
	/// This class is used internally and is not part of the Bars Suite API.  It is documented for completeness.  Using it from user code is not fully tested or supported.
	/// </summary>
	[Serializable]
	internal class BarAddRemoveButtonsPopupButtonLink : BarPopupButtonLink {
	
		/// <summary>Initializes a new instance of the <see cref="BarAddRemoveButtonsPopupButtonLink"/> class.</summary>
		/// <param name="command">The <see cref="BarPopupButtonCommand"/> this command link is for.</param>
		public BarAddRemoveButtonsPopupButtonLink(BarPopupButtonCommand command) : base(command) {}
		
		/// <summary>Initializes a new instance of the <see cref="BarAddRemoveButtonsPopupButtonLink"/> class.</summary>
		public BarAddRemoveButtonsPopupButtonLink(string category, string name, string text, int imageIndex, bool enabled, bool beginAGroup) : base(category, name, text, imageIndex, enabled, beginAGroup) { }

	}

}
