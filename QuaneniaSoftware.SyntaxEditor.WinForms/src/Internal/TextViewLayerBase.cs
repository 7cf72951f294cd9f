/*
 * Base for the drawing layers of a text view. Each layer has a key and a set of orderings, both
 * set once in the constructor through private setters. Subclasses implement Draw, and only those
 * with their own UI element override VisualElement.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal {
  internal abstract class TextViewLayerBase : DA7, IOrderable, IKeyedObject {
    private string key;
    private System.Collections.Generic.IEnumerable<QuaneniaSoftware.Text.Utility.Ordering> orderings;

    protected TextViewLayerBase(string key, System.Collections.Generic.IEnumerable<QuaneniaSoftware.Text.Utility.Ordering> orderings) {
      RuntimeInitializer.Initialize();
      // The key is required; orderings may be null.
      if (key == null)
        throw new System.ArgumentNullException(EncodedStrings.Get(38794));
      this.Key = key;
      this.Orderings = orderings;
    }

    public string Key {
      get => this.key;
      private set => this.key = value;
    }

    public System.Collections.Generic.IEnumerable<QuaneniaSoftware.Text.Utility.Ordering> Orderings {
      get => this.orderings;
      private set => this.orderings = value;
    }

    /// <summary>
    /// Returns null by default, meaning the layer has no element of its own; OverlayPaneLayer
    /// overrides it.
    /// </summary>
    public virtual IUIElement VisualElement => null;

    public abstract void Draw(TextViewDrawContext context);
  }
}
