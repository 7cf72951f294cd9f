namespace QuaneniaSoftware.Internal {
	using System;
	using System.Collections.Generic;
	using QuaneniaSoftware.Text.Utility;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

	/// <summary>
	/// Represents an overlay pane.
	/// </summary>
	internal abstract class OverlayPaneBase : ITextViewPane, IOrderable, IKeyedObject {

		private string key;
		private IEnumerable<Ordering> orderings;

		/// <summary>
		/// Initializes a new instance of the <see cref="OverlayPaneBase"/> class.
		/// </summary>
		/// <param name="key">The key for the pane.</param>
		/// <param name="orderings">An <see cref="IEnumerable{Ordering}"/> that can be enumerated to get a list of the key orderings.</param>
		/// <exception cref="ArgumentNullException"><paramref name="key"/> is a null reference (<c>Nothing</c> in Visual Basic).</exception>
		protected OverlayPaneBase(string key, IEnumerable<Ordering> orderings) {
			// The assembly scope is initialized before the key check, so it runs even when the
			// constructor then throws.
			QuaneniaSoftware.DesignTime.AssemblyScope._Init();

			// Only the key is required; orderings may be null and is stored as given.
			if (key == null)
				throw new ArgumentNullException("key");

			// Both values are fixed here because their setters are private.
			this.Key = key;
			this.Orderings = orderings;
		}

		/// <summary>
		/// Renders the pane contents.
		/// </summary>
		/// <param name="context">A <see cref="TextViewDrawContext"/> for the draw operation.</param>
		public abstract void Draw(TextViewDrawContext context);

		/// <summary>
		/// Gets the key of the pane.
		/// </summary>
		public string Key {
			get { return key; }
			private set { key = value; }
		}

		/// <summary>
		/// Gets an <see cref="IEnumerable{Ordering}"/> that can be enumerated to get a list of the key orderings.
		/// </summary>
		/// <value>An enumerable list of <see cref="Ordering"/> objects.</value>
		public IEnumerable<Ordering> Orderings {
			get { return orderings; }
			private set { orderings = value; }
		}

		/// <summary>
		/// Gets a reference to the owning visual element, if any.
		/// </summary>
		public virtual QuaneniaSoftware.UI.WinForms.Controls.IUIElement VisualElement {
			// The base pane has no visual element; a pane that hosts controls overrides this.
			get { return null; }
		}
	}
}
