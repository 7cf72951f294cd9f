using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System;
using System.Collections.Generic;

namespace QuaneniaSoftware.Internal {

	/// <summary>
	/// Provides the base class for a layer that draws a single type of artifact over a view.
	/// </summary>
	internal abstract class RenderingLayer : ObjectBase, IOrderable, IKeyedObject {

		private string key;
		private IEnumerable<Ordering> orderings;

		/// <summary>
		/// Initializes a new instance of the <see cref="RenderingLayer"/> class.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="orderings">The <see cref="Ordering"/> instances, each storing information about a relative ordering to another object.</param>
		protected RenderingLayer(string key, IEnumerable<Ordering> orderings) {
			// The key is required because it identifies the layer; orderings are not checked and
			// may be null.
			if (key == null)
				throw new ArgumentNullException("key");

			// The setters are private, so key and orderings are fixed once the layer is
			// constructed.
			this.Key = key;
			this.Orderings = orderings;
		}

		/// <summary>
		/// Draws the rendering layer content.
		/// </summary>
		/// <param name="drawContext">A <see cref="TextViewDrawContext"/> that provides drawing context information.</param>
		public abstract void Draw(TextViewDrawContext drawContext);

		/// <summary>
		/// Gets the key that identifies the layer.
		/// </summary>
		/// <value>The key that identifies the layer.</value>
		public string Key {
			get { return this.key; }
			private set { this.key = value; }
		}

		/// <summary>
		/// Gets the orderings relative to other objects.
		/// </summary>
		/// <value>The <see cref="Ordering"/> instances.</value>
		public IEnumerable<Ordering> Orderings {
			get { return this.orderings; }
			private set { this.orderings = value; }
		}

		/// <summary>
		/// Gets the visual of the rendering layer to be displayed in the user interface.
		/// </summary>
		/// <value>The <see cref="IUIElement"/>, if any.</value>
		public virtual IUIElement VisualElement {
			// Layers that only paint return null; only layers hosting a UI element override this.
			get { return null; }
		}
	}
}
