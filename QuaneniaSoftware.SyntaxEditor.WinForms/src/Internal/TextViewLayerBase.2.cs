/*
 * Base for text view layers. Each layer has a required key and optional orderings, both set at
 * construction and exposed through IKeyedObject and IOrderable. Subclasses must implement Draw and
 * can override VisualElement, which is null by default, to expose an element they host.
 */
namespace QuaneniaSoftware.Internal
{
    internal abstract class TextViewLayerBase : zrg, global::QuaneniaSoftware.Text.Utility.IOrderable, global::QuaneniaSoftware.Text.Utility.IKeyedObject
    {
        private string key;
        private global::System.Collections.Generic.IEnumerable<global::QuaneniaSoftware.Text.Utility.Ordering> orderings;
        public abstract void Draw(global::QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.TextViewDrawContext context);
        /// <summary>
        /// A null key throws, but orderings are not checked and may be null.
        /// </summary>
        protected TextViewLayerBase(string key, global::System.Collections.Generic.IEnumerable<global::QuaneniaSoftware.Text.Utility.Ordering> orderings)
        {
            Ipu.OMe2Pq();
            if (key == null)
            {
                throw new global::System.ArgumentNullException(EncodedStrings.Get(36882));
            }
            Key = key;
            Orderings = orderings;
        }
        public string Key
        {
            get
            {
                return key;
            }
            private set
            {
                key = value;
            }
        }
        public global::System.Collections.Generic.IEnumerable<global::QuaneniaSoftware.Text.Utility.Ordering> Orderings
        {
            get
            {
                return orderings;
            }
            private set
            {
                orderings = value;
            }
        }
        /// <summary>
        /// Null means the layer only paints through Draw; OverlayPaneLayer overrides this to return
        /// its host.
        /// </summary>
        public virtual global::QuaneniaSoftware.UI.WinForms.Controls.IUIElement VisualElement
        {
            get
            {
                return null;
            }
        }
    }
}
