using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.MarkupLabel;

/// <summary>
/// Displays simple markup and plain text within a label.
/// </summary>
[ToolboxBitmap(typeof(MarkupLabel))]
[DefaultProperty("Text")]
[DefaultEvent("LinkClick")]
[ToolboxItem(true)]
public class MarkupLabel : UIControl
{
  // Fields
  internal static readonly Color DefaultActiveLinkColor;
  /// <summary>
  /// Link colors used when LinkColor or ActiveLinkColor is left empty; anchors fall back to these
  /// when they have no owning label.
  /// </summary>
  internal static readonly Color DefaultLinkColor;
  private Color activeLinkColor;
  private HybridDictionary fontCache;
  private Size lastSize;
  private bool layoutRequired;
  private Color linkColor;
  private int maxWidth;
  private readonly MarkupLabelLayoutEngine layoutEngine;
  private MarkupLabelElement rootElement;
  private StringFormat stringFormat;
  private MarkupLabelDownloadImageEventHandler downloadImageEventHandler;
  private MarkupLabelLinkClickEventHandler linkClickEventHandler;

  // Events

  /// <summary>
  /// Occurs when an image needs to be downloaded for a <see cref="MarkupLabelImageElement"/>.
  /// </summary>
  [Category("Action")]
  [Description("Occurs when an image needs to be downloaded for a MarkupLabelImageElement.")]
  public event MarkupLabelDownloadImageEventHandler DownloadImage
  {
    // Lock-free subscribe: delegates are immutable, so a new combined delegate is built and
    // swapped in only if no other thread changed the field meanwhile; otherwise the loop retries
    // with the fresh value.
    add
    {
      MarkupLabelDownloadImageEventHandler handler;
      MarkupLabelDownloadImageEventHandler copy;
      do
      {
        handler = downloadImageEventHandler;
        copy = (MarkupLabelDownloadImageEventHandler)Delegate.Combine(handler, value);
      }
      while (Interlocked.CompareExchange(ref downloadImageEventHandler, copy, handler) != handler);
    }
    // Same compare-and-swap retry as add, so a concurrent add or remove is never lost.
    remove
    {
      MarkupLabelDownloadImageEventHandler handler;
      MarkupLabelDownloadImageEventHandler copy;
      do
      {
        handler = downloadImageEventHandler;
        copy = (MarkupLabelDownloadImageEventHandler)Delegate.Remove(handler, value);
      }
      while (Interlocked.CompareExchange(ref downloadImageEventHandler, copy, handler) != handler);
    }
  }

  /// <summary>
  /// Occurs after a <see cref="MarkupLabelAnchorElement"/> is clicked.
  /// </summary>
  [Category("Action")]
  [Description("Occurs after a MarkupLabelAnchorElement is clicked.")]
  public event MarkupLabelLinkClickEventHandler LinkClick
  {
    // Lock-free subscribe using the same compare-and-swap retry as DownloadImage.
    add
    {
      MarkupLabelLinkClickEventHandler handler;
      MarkupLabelLinkClickEventHandler copy;
      do
      {
        handler = linkClickEventHandler;
        copy = (MarkupLabelLinkClickEventHandler)Delegate.Combine(handler, value);
      }
      while (Interlocked.CompareExchange(ref linkClickEventHandler, copy, handler) != handler);
    }
    // Removal retries until the swap succeeds against an unchanged field.
    remove
    {
      MarkupLabelLinkClickEventHandler handler;
      MarkupLabelLinkClickEventHandler copy;
      do
      {
        handler = linkClickEventHandler;
        copy = (MarkupLabelLinkClickEventHandler)Delegate.Remove(handler, value);
      }
      while (Interlocked.CompareExchange(ref linkClickEventHandler, copy, handler) != handler);
    }
  }

  // Constructors
  /// <summary>
  /// Initializes a new instance of the <see cref="MarkupLabel"/> class.
  /// </summary>
  public MarkupLabel()
  {
    // Color.Empty means "not set"; the color getters then fall back to the defaults.
    activeLinkColor = Color.Empty;
    fontCache = new HybridDictionary();
    lastSize = Size.Empty;
    layoutEngine = new MarkupLabelLayoutEngine();
    linkColor = Color.Empty;
    // Starts true so the first arrange always runs the layout engine.
    layoutRequired = true;
    // int.MaxValue means no width limit when computing the preferred size.
    maxWidth = int.MaxValue;
  }

  /// <summary>
  /// Gets the <see cref="HybridDictionary"/> for font caching.
  /// </summary>
  /// <value>The <see cref="HybridDictionary"/> for font caching.</value>
  internal HybridDictionary FontCache => fontCache;

  /// <summary>
  /// Combines family, size and style flags into one key for FontCache. Size is kept to two
  /// decimals, e.g. 8.25pt gives 825, which sits far below the flag bits 24 to 27, so styles do not
  /// collide with sizes. Different fonts can still share a key, because the family hash is XORed
  /// in.
  /// </summary>
  internal int GetFontHashCode(string fontFamilyName, float fontSize, bool bold, bool italic, bool underline, bool strikeThrough)
  {
    return fontFamilyName.GetHashCode() ^ (((int)(fontSize * 100f)) +
      (bold ? 1 << 25 : 0) +
      (italic ? 1 << 24 : 0) +
      (underline ? 1 << 26 : 0) +
      (strikeThrough ? 1 << 27 : 0));
  }

  /// <summary>
  /// Clears cached sizes from this element down, so measurements are taken again with the new font
  /// or scale.
  /// </summary>
  private void InvalidateSubTree(MarkupLabelUIElement element)
  {
    IEnumerator enumerator;
    element.CachedSize = Size.Empty;
    ILogicalTreeNode node = element;
    if (node.Children != null)
    {
      enumerator = node.Children.GetEnumerator();
      try
      {
        while (enumerator.MoveNext())
        {
          MarkupLabelUIElement current = (MarkupLabelUIElement)enumerator.Current;
          InvalidateSubTree(current);
        }
      }
      finally
      {
        if (enumerator is IDisposable disposable)
        {
          disposable.Dispose();
        }
      }
    }
  }

  private void InvalidateTree()
  {
    IEnumerator enumerator = ((ILogicalTreeNode)this).Children.GetEnumerator();
    try
    {
      while (enumerator.MoveNext())
      {
        MarkupLabelUIElement current = (MarkupLabelUIElement)enumerator.Current;
        InvalidateSubTree(current);
      }
    }
    finally
    {
      if (enumerator is IDisposable disposable)
      {
        disposable.Dispose();
      }
    }
  }

  /// <summary>
  /// Rebuilds the element tree from Text. The text is wrapped in a single root so mixed text and
  /// several top-level tags still form one valid XML document.
  /// </summary>
  private void LoadText()
  {
    XmlDocument document = new XmlDocument();
    try
    {
      // Keeps spaces between tags, such as "<b>a</b> <i>b</i>", which would otherwise be dropped
      // and run the words together.
      document.PreserveWhitespace = true;
      document.LoadXml("<root>" + base.Text + "</root>");
    }
    catch (System.Exception exception)
    {
      // Any parse failure, such as an unclosed tag or a bare ampersand, comes out as an
      // ApplicationException carrying the parser message.
      throw new ApplicationException("The specified text is not in valid markup format: " + exception.Message);
    }

    rootElement = new MarkupLabelBodyElement(this);
    // The wrapping root element matches no known tag, so its content goes straight under the body
    // element.
    GenerateMarkupLabelElements((XmlElement)document.ChildNodes[0], rootElement);
    ((ILogicalTreeNode)this).Children.Clear();
    rootElement.CreateUIElement(this);
  }

  /// <summary>
  /// Maps one XML element to a label element and recurses into its children. Tag names are matched
  /// case-insensitively.
  /// </summary>
  private void GenerateMarkupLabelElements(XmlElement xmlElement, MarkupLabelElement parentElement)
  {
    MarkupLabelElement target;
    switch (xmlElement.Name.ToLower())
    {
      case "a":
        target = new MarkupLabelAnchorElement();
        break;

      case "b":
        target = new MarkupLabelBoldElement();
        break;

      case "strong":
        target = new MarkupLabelStrongElement();
        break;

      case "i":
        target = new MarkupLabelItalicElement();
        break;

      case "em":
        target = new MarkupLabelEmphasisElement();
        break;

      case "u":
        target = new MarkupLabelUnderlineElement();
        break;

      case "span":
        target = new MarkupLabelSpanElement();
        break;

      case "img":
        target = new MarkupLabelImageElement();
        break;

      case "br":
        target = new MarkupLabelLineBreakElement();
        break;

      // Unknown tags add no element of their own; their content is attached to the parent, so the
      // text still shows without styling.
      default:
        target = parentElement;
        break;
    }

    // Attributes are read only for a new element, so attributes on unknown tags are ignored.
    if (target != parentElement)
    {
      #region Common properties
      if (xmlElement.Attributes["class"] != null)
      {
        target.ClassName = xmlElement.Attributes["class"].InnerText;
      }

      if (xmlElement.Attributes["style"] != null)
      {
        target.Style = xmlElement.Attributes["style"].InnerText;
      }
      #endregion

      #region IMarkupLabelImageElement
      if (target is MarkupLabelImageElement imageElement)
      {
        if (xmlElement.Attributes["src"] != null)
        {
          imageElement.Src = xmlElement.Attributes["src"].InnerText;
        }

        if (xmlElement.Attributes["align"] != null)
        {
          imageElement.Align = xmlElement.Attributes["align"].InnerText;
        }
      }
      #endregion

      #region MarkupLabelAnchorElement
      if (target is MarkupLabelAnchorElement anchorElement)
      {
        if (xmlElement.Attributes["href"] != null)
        {
          anchorElement.HRef = xmlElement.Attributes["href"].InnerText;
        }
      }
      #endregion

      // Child and parent links are both set here, keeping the tree consistent in both directions.
      parentElement.Children.Add(target);
      ((ILogicalTreeNode)target).Parent = parentElement;
    }

    IEnumerator childNodeEnumerator = xmlElement.ChildNodes.GetEnumerator();
    try
    {
      while (childNodeEnumerator.MoveNext())
      {
        XmlNode childNode = (XmlNode)childNodeEnumerator.Current;
        ProcessLogicalNode(childNode, target);
      }
    }
    finally
    {
      if (childNodeEnumerator is IDisposable disposable)
      {
        disposable.Dispose();
      }
    }
  }

  /// <summary>
  /// Only elements and text-like nodes are kept; comments, CDATA and processing instructions are
  /// dropped.
  /// </summary>
  private void ProcessLogicalNode(XmlNode logicalNode, MarkupLabelElement parentElement)
  {
    switch (logicalNode.NodeType)
    {
      case XmlNodeType.Element:
        this.GenerateMarkupLabelElements((XmlElement)logicalNode, parentElement);
        return;

      case XmlNodeType.Text:
      case XmlNodeType.Whitespace:
      case XmlNodeType.SignificantWhitespace:
      {
        MarkupLabelTextElement element = new MarkupLabelTextElement
        {
          Text = logicalNode.InnerText
        };
        parentElement.Children.Add(element);
        ((ILogicalTreeNode)element).Parent = parentElement;
        return;
      }
    }
  }

  internal void RaiseDownloadImageEvent(MarkupLabelDownloadImageEventArgs e)
  {
    OnDownloadImage(e);
  }

  internal void RaiseLinkClickEvent(MarkupLabelLinkClickEventArgs e)
  {
    this.OnLinkClick(e);
  }

  /// <summary>
  /// Created once and reused. NoClip lets glyphs draw past the measured box instead of being cut
  /// off.
  /// </summary>
  internal StringFormat StringFormat
  {
    get
    {
      if (stringFormat == null)
      {
        stringFormat = DrawingHelper.GetStringFormat(StringAlignment.Near, StringAlignment.Near, StringTrimming.None, false, false);
        stringFormat.FormatFlags |= StringFormatFlags.NoClip;
      }
      return stringFormat;
    }
  }

  /// <summary>
  /// Gets or sets the color used when displaying an active link.
  /// </summary>
  /// <value>The color used when displaying an active link.</value>
  [Category("Appearance")]
  [Description("The color used when displaying an active link.")]
  public Color ActiveLinkColor
  {
    get
    {
      if (!activeLinkColor.IsEmpty)
      {
        return activeLinkColor;
      }
      return DefaultActiveLinkColor;
    }
    set => activeLinkColor = value;
  }

  /// <summary>
  /// When implemented by a derived class, positions child elements and determines a size for a UIControl derived class.
  /// </summary>
  /// <param name="finalSize">The final area within the parent that this object should use to arrange itself and its children.</param>
  /// <returns>The actual size that is used after the element is arranged in layout.</returns>
  protected override Size ArrangeOverride(Size finalSize)
  {
    // Layout runs only after text, font, size or DPI changes; otherwise arranging reuses the
    // previous placement.
    if (layoutRequired)
    {
      layoutEngine.PerformLayout(base.ClientRectangle, ((ILogicalTreeNode)this).Children);
      layoutRequired = false;
    }
    return finalSize;
  }

  /// <summary>
  /// Gets or sets the background color for this markup label.
  /// </summary>
  /// <value>The background color. The default is the value of the <see cref="P:BackColor"></see> property of the parent control. If the parent's background color property is also not set, the default is <see cref="P:Empty"></see>.</value>
  [EditorBrowsable(EditorBrowsableState.Always)]
  [Browsable(true)]
  public override Color BackColor
  {
    get => base.BackColor;
    set => base.BackColor = value;
  }

  /// <summary>
  /// Gets or sets the background image displayed in the control.
  /// </summary>
  /// <value>An <see cref="T:Image"></see> that represents the image to display in the background of the control.</value>
  [Browsable(true)]
  [EditorBrowsable(EditorBrowsableState.Always)]
  public override Image BackgroundImage
  {
    get => base.BackgroundImage;
    set => base.BackgroundImage = value;
  }

  /// <summary>
  /// When overridden in a derived class, creates the children for the element and returns them.
  /// </summary>
  /// <returns>An IList that contains the children for the UIElement.</returns>
  protected override IList CreateChildren() => new UIElementCollection(this);

  /// <summary>
  /// Releases the unmanaged resources used by the Control and its child controls and optionally releases the managed resources.
  /// </summary>
  /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
  protected override void Dispose(bool disposing)
  {
    // Cached fonts and the string format are owned by this control, so they are released only when
    // disposing is true.
    base.Dispose(disposing);
    if (disposing)
    {
      if (fontCache != null)
      {
        IEnumerator enumerator = fontCache.Values.GetEnumerator();
        try
        {
          while (enumerator.MoveNext())
          {
            ((Font)enumerator.Current).Dispose();
          }
        }
        finally
        {
          if (enumerator is IDisposable disposable)
          {
            disposable.Dispose();
          }
        }
        // Set to null so a second Dispose skips the loop.
        fontCache.Clear();
        fontCache = null;
      }
      if (stringFormat != null)
      {
        stringFormat.Dispose();
        stringFormat = null;
      }
    }
  }

  /// <summary>
  /// Gets or sets the font for this markup label.
  /// </summary>
  /// <value>The font. The default is the value of the <see cref="P:Font"></see> property of the parent control. If the parent's font property is also not set, the default is <see cref="P:DefaultFont"></see>.</value>
  [Browsable(true)]
  [EditorBrowsable(EditorBrowsableState.Always)]
  public override Font Font
  {
    get => base.Font;
    set => base.Font = value;
  }

  /// <summary>
  /// Gets or sets the foreground color for this markup label.
  /// </summary>
  /// <value>The foreground color. The default is the value of the <see cref="P:ForeColor"></see> property of the parent control. If the parent's foreground color property is also not set, the default is <see cref="P:DefaultForeColor"></see>.</value>
  [Browsable(true)]
  [EditorBrowsable(EditorBrowsableState.Always)]
  public override Color ForeColor
  {
    get => base.ForeColor;
    set
    {
      base.ForeColor = value;
    }
  }

  /// <summary>
  /// Calculates the preferred size.
  /// </summary>
  /// <returns>The preferred size.</returns>
  public Size GetPreferredSize()
  {
    // Measures against MaxWidth with unlimited height, so text wraps at MaxWidth and the height
    // grows to fit.
    return layoutEngine.GetPreferredSize(new Rectangle(0, 0, maxWidth, int.MaxValue), ((ILogicalTreeNode)this).Children);
  }

  /// <summary>
  /// Gets or sets the color used when displaying a normal link.
  /// </summary>
  /// <value>The color used when displaying a normal link.</value>
  [Description("The color used when displaying a normal link.")]
  [Category("Appearance")]
  public Color LinkColor
  {
    get
    {
      if (!linkColor.IsEmpty)
      {
        return linkColor;
      }
      // In high contrast the system hot-track color replaces the default link color, but an
      // explicit LinkColor still wins.
      if (SystemInformation.HighContrast)
      {
        return SystemColors.HotTrack;
      }
      return DefaultLinkColor;
    }
    set => linkColor = value;
  }

  /// <summary>
  /// Gets or sets the maximum width.
  /// </summary>
  /// <value>The maximum width.</value>
  public int MaxWidth
  {
    get => maxWidth;
    set => maxWidth = value;
  }

  /// <summary>
  /// Raises the <see cref="DownloadImage"/> event.
  /// </summary>
  /// <param name="e">The event arguments.</param>
  protected virtual void OnDownloadImage(MarkupLabelDownloadImageEventArgs e)
  {
    MarkupLabelDownloadImageEventHandler handler = downloadImageEventHandler;
    if (handler == null)
    {
      return;
    }
    handler(this, e);
  }

  /// <summary>
  /// Raises the FontChanged event and refreshes the layout of the markup.
  /// </summary>
  /// <param name="e">The event arguments.</param>
  protected sealed override void OnFontChanged(EventArgs e)
  {
    // A new base font changes every measurement, so all cached sizes are cleared and layout is
    // forced.
    base.OnFontChanged(e);
    InvalidateTree();
    layoutRequired = true;
    base.Invalidate(InvalidationLevels.ElementAndChildren, InvalidationTypes.All);
  }

  /// <summary>
  /// Raises the <see cref="LinkClick"/> event.
  /// </summary>
  /// <param name="e">The event arguments.</param>
  protected virtual void OnLinkClick(MarkupLabelLinkClickEventArgs e)
  {
    MarkupLabelLinkClickEventHandler handler = linkClickEventHandler;
    if (handler == null)
    {
      return;
    }
    handler(this, e);
  }

  /// <summary>
  /// Raises the Resize event and flags the layout for update when the size has changed.
  /// </summary>
  /// <param name="e">The event arguments.</param>
  protected override void OnResize(EventArgs e)
  {
    // Layout is flagged only when the size actually changed, not on every resize notification.
    if (base.Size != lastSize)
    {
      layoutRequired = true;
      lastSize = base.Size;
    }
    base.OnResize(e);
  }

  /// <summary>
  /// Gets the root <see cref="MarkupLabelBodyElement"/> which contains the child <see cref="MarkupLabelElement"/> items.
  /// </summary>
  /// <value>The root MarkupLabelBodyElement.</value>
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
  [Browsable(true)]
  public MarkupLabelElement RootElement => rootElement;

  /// <summary>
  /// Handles changes that occur when the DPI scale changes.
  /// </summary>
  /// <param name="scaleFactor">The scale factor to use when scaling measurements.</param>
  public override void DpiScaleChanged(SizeF scaleFactor)
  {
    base.DpiScaleChanged(scaleFactor);
    // Cached sizes are cleared only on a real change of scale, which avoids a needless relayout.
    if (layoutEngine.DpiScaleFactor != scaleFactor)
    {
      layoutEngine.DpiScaleFactor = scaleFactor;
      InvalidateTree();
      layoutRequired = true;
    }
  }

  /// <summary>
  /// Gets or sets the markup text displayed within the label.
  /// </summary>
  /// <value>A <see cref="T:String"></see> containing the markup text displayed by the control.</value>
  [Browsable(true)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
  public override string Text
  {
    get => base.Text;
    set
    {
      // Setting the same text again does not reparse or relayout.
      if (base.Text == value)
      {
        return;
      }
      // Null skips parsing, so RootElement and the children from the last text stay as they were.
      if (value == null)
      {
        base.Text = value;
      }
      else
      {
        // NUL characters are removed because XML cannot hold them and parsing would fail.
        base.Text = value.Replace("\0", "");
        LoadText();
      }
      layoutRequired = true;
      base.Invalidate(InvalidationLevels.ElementAndChildren, InvalidationTypes.All);
    }
  }

  static MarkupLabel()
  {
    DefaultActiveLinkColor = Color.Red;
    DefaultLinkColor = Color.Blue;
  }
}
