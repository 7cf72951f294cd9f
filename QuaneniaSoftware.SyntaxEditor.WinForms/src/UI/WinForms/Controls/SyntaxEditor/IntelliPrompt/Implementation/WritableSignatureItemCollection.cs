using System.Collections.Generic;
using System.Collections;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation
{
	/// <summary>
	/// Represents a writable collection of <see cref="ISignatureItem"/> instances.
	/// </summary>
	internal class WritableSignatureItemCollection : QuaneniaSoftware.Text.Utility.SimpleObservableCollection<ISignatureItem>, ISignatureItemCollection
	{
		/// <summary>
		/// Explicit interface member forwarding to the base IsReadOnly so the collection satisfies
		/// ICollection.
		/// </summary>
		bool System.Collections.Generic.ICollection<ISignatureItem>.IsReadOnly
		{
			get { return IsReadOnly; }
		}
	}
}
