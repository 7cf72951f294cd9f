using System.Collections.Generic;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal
{
  /// <summary>
  /// Represents the base class for syntax editor layers.
  /// </summary>
  internal abstract class LayerBase : ILayer, IOrderable, IKeyedObject
  {
    /// <summary>
    /// Both fields are set only by the constructor and cannot be changed afterwards.
    /// </summary>
    private string key;
    private IEnumerable<Ordering> orderings;

    /// <summary>
    /// Initializes a new instance of the LayerBase class.
    /// </summary>
    /// <param name="key">A unique <see cref="string"/> which identifies the object.</param>
    /// <param name="orderings">The orderings that define when this object should be ordered relative to others.</param>
    protected LayerBase(string key, IEnumerable<Ordering> orderings)
    {
      // A key is required, but orderings may be null and are stored as given.
      if (key == null)
        throw new System.ArgumentNullException("key");

      Key = key;
      Orderings = orderings;
    }

    /// <summary>
    /// Gets the unique key which identifies the object.
    /// </summary>
    public string Key
    {
      get { return key; }
      private set { key = value; }
    }

    /// <summary>
    /// Gets the orderings that define when this object should be ordered relative to others.
    /// </summary>
    public IEnumerable<Ordering> Orderings
    {
      get { return orderings; }
      private set { orderings = value; }
    }

    /// <summary>
    /// Gets the visual element of the layer, if any.
    /// </summary>
    public virtual IUIElement VisualElement
    {
      // The base layer has no visual element, and subclasses that have one override this.
      get { return null; }
    }

    /// <summary>
    /// Performs the actual drawing.
    /// </summary>
    /// <param name="drawContext">The <see cref="TextViewDrawContext"/> to use to draw.</param>
    public abstract void Draw(TextViewDrawContext drawContext);
  }
}
