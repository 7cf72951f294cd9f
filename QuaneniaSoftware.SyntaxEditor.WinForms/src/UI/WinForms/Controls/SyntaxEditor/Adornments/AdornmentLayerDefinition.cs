using System;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments {
    /// <summary>
    /// Represents an adornment layer definition used to register a new layer.
    /// </summary>
    public sealed class AdornmentLayerDefinition : QuaneniaSoftware.Text.Utility.IOrderable, QuaneniaSoftware.Text.Utility.IKeyedObject {
        /// <summary>
        /// Key and Orderings are set once in the constructor and have only private setters, so a
        /// definition never changes after it is built.
        /// </summary>
        private string key;
        private System.Collections.Generic.IEnumerable<QuaneniaSoftware.Text.Utility.Ordering> orderings;

        /// <summary>
        /// Initializes a new instance of the <see cref="AdornmentLayerDefinition"/> class.
        /// </summary>
        /// <param name="key">The layer key.</param>
        public AdornmentLayerDefinition(string key) : this(key, (System.Collections.Generic.IEnumerable<QuaneniaSoftware.Text.Utility.Ordering>)null) {}

        /// <summary>
        /// Initializes a new instance of the <see cref="AdornmentLayerDefinition"/> class.
        /// </summary>
        /// <param name="key">The layer key.</param>
        /// <param name="orderings">An array of <see cref="QuaneniaSoftware.Text.Utility.Ordering"/> instances specifying how the layer should be ordered relative to others.</param>
        public AdornmentLayerDefinition(string key, params QuaneniaSoftware.Text.Utility.Ordering[] orderings) : this(key, (System.Collections.Generic.IEnumerable<QuaneniaSoftware.Text.Utility.Ordering>)orderings) {}

        /// <summary>
        /// Initializes a new instance of the <see cref="AdornmentLayerDefinition"/> class.
        /// </summary>
        /// <param name="key">The layer key.</param>
        /// <param name="orderings">An enumerable collection of <see cref="QuaneniaSoftware.Text.Utility.Ordering"/> instances specifying how the layer should be ordered relative to others.</param>
        public AdornmentLayerDefinition(string key, System.Collections.Generic.IEnumerable<QuaneniaSoftware.Text.Utility.Ordering> orderings) {
            // An empty key is rejected as well as null, though both raise ArgumentNullException.
            if (string.IsNullOrEmpty(key)) throw new ArgumentNullException("key");

            this.Key = key;
            // Orderings may be null, which is the case when the key-only constructor is used;
            // readers of this property must allow for it.
            this.Orderings = orderings;
        }

        /// <summary>
		/// Gets the key associated with the object.
		/// </summary>
		/// <value>The key associated with the object.</value>
        public string Key { 
            get => key; 
            private set => key = value; 
        }

		/// <summary>
		/// Gets an enumeration of orderings that affect item order.
		/// </summary>
		/// <value>An enumeration of <see cref="Ordering"/> instances.</value>
        public System.Collections.Generic.IEnumerable<QuaneniaSoftware.Text.Utility.Ordering> Orderings {
            get => orderings; 
            private set => orderings = value; 
        }
   }
}
