namespace QuaneniaSoftware.Internal {

	using System.Collections.Generic;

	using QuaneniaSoftware.UI.WinForms;
	using QuaneniaSoftware.UI.WinForms.Controls;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
	using QuaneniaSoftware.Text.Utility;

	/// <summary>
	/// Base class for classes that can render themselves on the <see cref="SyntaxEditor.Implementation.TextView"/>.
	/// </summary>
	internal abstract class DrawingArtifact : DisposableObject, IOrderable, IKeyedObject {

		// Private members
		private string? key;
		/// <summary>
		/// Null orderings are allowed and stored as given.
		/// </summary>
		private IEnumerable<Ordering>? orderings;

		/// <summary>
		/// Draws the artifact.
		/// </summary>
		/// <param name="drawContext">A <see cref="TextViewDrawContext"/> that will be used for drawing operations.</param>
		public abstract void Draw(TextViewDrawContext drawContext);

		/// <summary>
		/// Initializes a new instance of the <see cref="DrawingArtifact"/> class.
		/// </summary>
		/// <param name="key">The unique identifying key.</param>
		/// <param name="orderings">A collection of <see cref="Ordering"/> instances.</param>
		protected DrawingArtifact(string key, IEnumerable<Ordering> orderings) {
			// The key identifies the artifact, so a null key is rejected, while null orderings are
			// not.
			if (key == null) throw new System.ArgumentNullException(nameof(key));
			this.Key = key;
			this.Orderings = orderings;
		}

		/// <summary>
		/// Gets the unique key.
		/// </summary>
		/// <value>The unique key.</value>
		public string Key {
			// The constructor rejects null, so the key is never null after construction.
			get { return key!; }
			private set { key = value; }
		}

		/// <summary>
		/// Gets the collection of <see cref="Ordering"/> instances that determines the rendering order of the artifact.
		/// </summary>
		/// <value>The collection of <see cref="Ordering"/> instances that determines the rendering order of the artifact.</value>
		public IEnumerable<Ordering>? Orderings {
			get { return orderings; }
			private set { orderings = value; }
		}

		/// <summary>
		/// Gets the <see cref="IUIElement"/> which is used for hit testing and other operations
		/// directly related to the artifact.
		/// </summary>
		/// <value>The <see cref="IUIElement"/> which is used for hit testing and other operations
		/// directly related to the artifact.</value>
		public virtual IUIElement? VisualElement {
			// By default an artifact has no visual element and takes no part in hit testing.
			get { return null; }
		}
	} // DrawingArtifact

}
