/*
 * Abstract base for the layers that paint a text view. Each layer carries a key and a set of
 * orderings and implements Draw against a TextViewDrawContext. VisualElement returns null unless a
 * subclass overrides it.
 */
using System;
using System.Collections.Generic;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal {
    internal abstract class TextViewDrawLayer : ueb, IOrderable, IKeyedObject {
        private string key;
        private IEnumerable<Ordering> orderings;

        /// <summary>
        /// A null key throws ArgumentNullException, reported under the name "key", while orderings
        /// is stored as given, null included. Both stay fixed after construction because their
        /// setters are private.
        /// </summary>
        protected TextViewDrawLayer(string foKey, IEnumerable<Ordering> orderings) {
            if (foKey == null) {
                throw new ArgumentNullException("key");
            }
            this.Key = foKey;
            this.Orderings = orderings;
        }

        public abstract void Draw(TextViewDrawContext foDrawContext);

        public string Key {
            get {
                return this.key;
            }
            private set {
                this.key = value;
            }
        }

        public IEnumerable<Ordering> Orderings {
            get {
                return this.orderings;
            }
            private set {
                this.orderings = value;
            }
        }

        public virtual IUIElement VisualElement {
            get {
                return null;
            }
        }
    }
}
