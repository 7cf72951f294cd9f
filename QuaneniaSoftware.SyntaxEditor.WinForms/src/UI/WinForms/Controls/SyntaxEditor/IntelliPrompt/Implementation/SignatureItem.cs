namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation
{
	/// <summary>
	/// Represents a simple, default implementation of an <see cref="ISignatureItem"/> object.
	/// </summary>
	public class SignatureItem : ISignatureItem
	{
		/// <summary>
		/// Both fields may be null; neither the constructors nor the setters check values.
		/// </summary>
		private IContentProvider contentProvider;
		private object tag;

		/// <summary>
		/// Initializes a new instance of the <see cref="SignatureItem"/> class.
		/// </summary>
		/// <param name="contentProvider">The <see cref="IContentProvider"/> that generates item content.</param>
		public SignatureItem(IContentProvider contentProvider) : this(contentProvider, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SignatureItem"/> class.
		/// </summary>
		/// <param name="contentProvider">The <see cref="IContentProvider"/> that generates item content.</param>
		/// <param name="tag">An object to associate with this item.</param>
		public SignatureItem(IContentProvider contentProvider, object tag)
		{
			// The one-argument constructor delegates here with a null tag.
			this.ContentProvider = contentProvider;
			this.Tag = tag;
		}

		/// <summary>
		/// Gets or sets the <see cref="IContentProvider"/> that generates item content.
		/// </summary>
		/// <value>
		/// The <see cref="IContentProvider"/> that generates item content.
		/// </value>
		public IContentProvider ContentProvider
		{
			get { return contentProvider; }
			// No change notification is raised, so consumers reading ContentProvider see the new
			// value only on their next read.
			set
			{
				contentProvider = value;
			}
		}

		/// <summary>
		/// Gets or sets an object to associate with this item.
		/// </summary>
		/// <value>
		/// An object to associate with this item.
		/// </value>
		public object Tag
		{
			get { return tag; }
			set
			{
				tag = value;
			}
		}
	}
}
