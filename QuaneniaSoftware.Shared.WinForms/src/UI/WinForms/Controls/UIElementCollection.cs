using System;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace QuaneniaSoftware.UI.WinForms.Controls;

/// <summary>
/// Provides a type converter to convert <see cref="UIElementCollection"/> data values to and from a string representation.
/// </summary>
public class UIElementCollectionConverter : TypeConverter {
  /// <summary>
  /// Reporting string support lets the property grid show a count summary for the collection.
  /// </summary>
  public override bool CanConvertTo(ITypeDescriptorContext? context, Type? destType) {
    if (destType == typeof(string)) return true;
    return base.CanConvertTo(context, destType);
  }

  public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type? destType) {
    if ((destType == typeof(string)) && (value != null)) {
      // Any non-null value that is not a UIElementCollection throws here instead of falling back
      // to the base converter.
      var collection = (UIElementCollection)value;
      if (collection?.Count == 0)
        return string.Format("(0 {0})", collection.PluralElementName);

      else if (collection?.Count == 1)
        return string.Format("(1 {0})", collection.SingularElementName);

      // Two or more elements use the plural name with group separators, so 1234 shows as "(1,234
      // …)" under an en-US culture.
      return string.Format("({0:n0} {1})", collection!.Count, collection.PluralElementName);
    }

    return base.ConvertTo(context, culture, value, destType);
  }
}

/////////////////////////////////////////////////////////////////////////////////////////////////
// UIElementCollection
/////////////////////////////////////////////////////////////////////////////////////////////////

/// <summary>
/// Represents a collection of child elements of an <see cref="IUIElement"/>.
/// </summary>
[TypeConverter(typeof(UIElementCollectionConverter))]
public class UIElementCollection : LogicalTreeNodeCollection {
  /// <summary>
  /// Initializes a new instance of the <see cref="UIElementCollection"/> class.
  /// </summary>
  /// <param name="owner">The element that owns the collection.</param>
  public UIElementCollection(IUIElement owner) : base(owner) {
  }

  /// <summary>
  /// Called after an element was added; the owner is measured again.
  /// </summary>
  /// <param name="index">The index of the element.</param>
  /// <param name="value">The element.</param>
  protected override void OnObjectAdded(int index, ILogicalTreeNode value) {
    base.OnObjectAdded(index, value);
    (OwnerCore as IUIElement)?.InvalidateMeasure();
  }

  /// <summary>
  /// Called before an element is removed; the owner is measured again.
  /// </summary>
  /// <param name="index">The index of the element.</param>
  /// <param name="value">The element.</param>
  protected override void OnObjectRemoving(int index, ILogicalTreeNode value) {
    (OwnerCore as IUIElement)?.InvalidateMeasure();
    base.OnObjectRemoving(index, value);
  }
}

/////////////////////////////////////////////////////////////////////////////////////////////////
// UIElementComponent
/////////////////////////////////////////////////////////////////////////////////////////////////

/// <summary>
/// Represents the base class for components that act like a <see cref="UIElement"/>.
/// </summary>
public class UIElementComponent : UIElement, IComponent {
  /// <summary>
  /// The site is reachable only through IComponent, which designers use when hosting the element.
  /// </summary>
  private ISite? site;

  /// <summary>
  /// Gets or sets the site of the <see cref="IComponent"/>.
  /// </summary>
  ISite? IComponent.Site {
    get {
      return site;
    }

    set {
      site = value;
    }
  }
}
