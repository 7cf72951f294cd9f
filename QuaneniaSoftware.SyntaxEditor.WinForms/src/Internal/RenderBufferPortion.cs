using System;
using System.Collections.Generic;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal {

	/// <summary>Provides basic functionality for a render buffer portion.</summary>
	internal abstract class RenderBufferPortion : RenderBufferPortionBase, IOrderable, IKeyedObject {
		private string _key;
		private IEnumerable<Ordering> _orderings;

		/// <summary>
		/// Initializes a new instance of the <see cref="RenderBufferPortion"/> class.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="orderings">The orderings.</param>
		protected RenderBufferPortion(string key, IEnumerable<Ordering> orderings) {
			// Only the key is validated; orderings may be null and are stored as given.
			if (key == null)
				throw new ArgumentNullException(EncodedStrings.Get(36882));

			this.Key = key;
			// Key and orderings are fixed at construction because both setters are private.
			this.Orderings = orderings;
		}

		/// <summary>
		/// Draws the object.
		/// </summary>
		/// <param name="drawContext">The draw context to use.</param>
		public abstract void Draw(TextViewDrawContext drawContext);

		/// <summary>
		/// Gets the key.
		/// </summary>
		/// <value>The key.</value>
		public string Key {
			get {
				return _key;
			}
			private set {
				_key = value;
			}
		}

		/// <summary>
		/// Gets the orderings that define the rendering order for this layer.
		/// </summary>
		/// <value>The rendering orderings defined by this object.</value>
		public IEnumerable<Ordering> Orderings {
			get {
				return _orderings;
			}
			private set {
				_orderings = value;
			}
		}

		/// <summary>
		/// Gets the underlying visual element, if any.
		/// </summary>
		/// <value>An <see cref="IUIElement"/> instance; or <see langword="null"/> if there is no underlying visual element.</value>
		public virtual IUIElement VisualElement {
			// Portions that only paint return null; hosting portions override this to expose their
			// container element.
			get {
				return null;
			}
		}
	}
}
