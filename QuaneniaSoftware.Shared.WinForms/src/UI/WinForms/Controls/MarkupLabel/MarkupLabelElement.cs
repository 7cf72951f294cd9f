using System;
using System.Collections;
using System.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.MarkupLabel;

/// <summary>
/// Represents the base class for an element of the markup of a <see cref="MarkupLabel"/>, such as a tag or a run of text.
/// </summary>
/// <remarks>
/// Style values that an element does not set (<see cref="MarkupLabelCssData"/> colors left empty, a <c>null</c> family, a
/// zero size and the <c>Inherit</c> members) are taken from the parent element; the body element ends the chain with
/// the label's own font and colors.
/// </remarks>
public abstract class MarkupLabelElement : ILogicalTreeNode
{
	/// <summary>The child elements.</summary>
	private readonly ArrayList children = new ArrayList();

	/// <summary>The class name given in the markup.</summary>
	private string? className;

	/// <summary>The style data, from the default data and the style attribute.</summary>
	private MarkupLabelCssData? cssData;

	/// <summary>The parent element.</summary>
	private ILogicalTreeNode? parent;

	/// <summary>The style attribute given in the markup.</summary>
	private string? style;

	/// <summary>Initializes a new instance of the <see cref="MarkupLabelElement"/> class.</summary>
	protected MarkupLabelElement()
	{
	}

	/// <summary>Initializes a new instance of the <see cref="MarkupLabelElement"/> class with a parent.</summary>
	/// <param name="parent">The parent element, or <c>null</c>.</param>
	protected MarkupLabelElement(ILogicalTreeNode? parent)
	{
		this.parent = parent;
	}

	/// <summary>Gets the child elements.</summary>
	public IList Children => children;

	/// <summary>Gets or sets the class name given in the markup.</summary>
	public string? ClassName
	{
		get => className;
		set => className = value;
	}

	/// <summary>Gets the style data of the element: its default data overridden by its style attribute.</summary>
	public MarkupLabelCssData CssData => cssData ??= MarkupLabelCssData.Parse(GetDefaultCssData(), style);

	/// <summary>Gets the DPI scale factor, which is the label's.</summary>
	protected virtual SizeF DpiScaleFactor => (parent as MarkupLabelElement)?.DpiScaleFactor ?? new SizeF(1f, 1f);

	/// <summary>Gets the label that the element belongs to.</summary>
	public virtual MarkupLabel MarkupLabel => (parent as MarkupLabelElement)?.MarkupLabel!;

	/// <summary>Gets or sets the style attribute given in the markup, such as <c>color: red; font-size: 12pt</c>.</summary>
	public string? Style
	{
		get => style;
		set
		{
			style = value;
			cssData = null;
		}
	}

	/// <summary>Creates the UI elements that display the element and adds them to a parent UI element.</summary>
	/// <param name="parentUIElement">The UI element that receives the new UI elements.</param>
	protected internal virtual void CreateUIElement(IUIElement parentUIElement)
	{
		foreach (MarkupLabelElement child in children)
			child.CreateUIElement(parentUIElement);
	}

	/// <summary>Returns the background color of the element.</summary>
	/// <param name="drawState">The draw state of the UI element that draws.</param>
	/// <returns>The color, or <see cref="Color.Empty"/> for no background.</returns>
	public virtual Color GetBackColor(UIElementDrawState drawState)
	{
		var color = CssData.BackgroundColor;
		if (!color.IsEmpty)
			return color;
		return (parent as MarkupLabelElement)?.GetBackColor(drawState) ?? Color.Empty;
	}

	/// <summary>Returns the style data that the element has before its style attribute is applied.</summary>
	/// <returns>A new <see cref="MarkupLabelCssData"/>.</returns>
	public virtual MarkupLabelCssData GetDefaultCssData() => new MarkupLabelCssData();

	/// <summary>Returns the font of the element, from its own style values and those it inherits.</summary>
	/// <returns>The font; the label owns it.</returns>
	public Font GetFont()
	{
		string? fontFamily = null;
		float fontSize = 0;
		var fontWeight = MarkupLabelFontWeight.Inherit;
		var fontStyle = MarkupLabelFontStyle.Inherit;
		var textDecoration = MarkupLabelTextDecoration.Inherit;

		// The nearest element that sets a value wins.
		for (var element = this; element != null; element = element.parent as MarkupLabelElement)
		{
			var data = element.CssData;
			if (string.IsNullOrEmpty(fontFamily))
				fontFamily = data.FontFamily;
			if (fontSize == 0)
				fontSize = data.FontSize;
			if (fontWeight == MarkupLabelFontWeight.Inherit)
				fontWeight = data.FontWeight;
			if (fontStyle == MarkupLabelFontStyle.Inherit)
				fontStyle = data.FontStyle;
			if (textDecoration == MarkupLabelTextDecoration.Inherit)
				textDecoration = data.TextDecoration;
		}

		if (string.IsNullOrEmpty(fontFamily))
			fontFamily = null;
		return GetFont(fontFamily!, fontSize, fontWeight, fontStyle, textDecoration, UIElementDrawState.Normal);
	}

	/// <summary>Returns a font for resolved style values. The default asks the parent element; the body element creates it.</summary>
	/// <param name="fontFamily">The family, or <c>null</c> for the label's.</param>
	/// <param name="fontSize">The size in points, or <c>0</c> for the label's.</param>
	/// <param name="fontWeight">The weight.</param>
	/// <param name="fontStyle">The style.</param>
	/// <param name="textDecoration">The decoration.</param>
	/// <param name="drawState">The draw state.</param>
	/// <returns>The font; the label owns it.</returns>
	public virtual Font GetFont(string fontFamily, float fontSize, MarkupLabelFontWeight fontWeight, MarkupLabelFontStyle fontStyle, MarkupLabelTextDecoration textDecoration, UIElementDrawState drawState)
		=> ((MarkupLabelElement)parent!).GetFont(fontFamily, fontSize, fontWeight, fontStyle, textDecoration, drawState);

	/// <summary>Returns the text color of the element.</summary>
	/// <param name="drawState">The draw state of the UI element that draws.</param>
	/// <returns>The color.</returns>
	public virtual Color GetForeColor(UIElementDrawState drawState)
	{
		var color = CssData.Color;
		if (!color.IsEmpty)
			return color;
		return (parent as MarkupLabelElement)?.GetForeColor(drawState) ?? SystemColors.ControlText;
	}

	/// <summary>Returns the tag name and style of the element.</summary>
	/// <returns>A string such as <c>MarkupLabelBoldElement</c>.</returns>
	public override string ToString() => GetType().Name;

	#region ILogicalTreeNode

	/// <summary>Gets or sets the parent element.</summary>
	ILogicalTreeNode ILogicalTreeNode.Parent
	{
		get => parent!;
		set => parent = value;
	}

	object ILogicalTreeNode.FindAncestor(Type ancestorType)
	{
		for (ILogicalTreeNode? node = this; node != null; node = node.Parent)
		{
			if (ancestorType.IsInstanceOfType(node))
				return node;
		}
		return null!;
	}

	bool ILogicalTreeNode.IsDescendantOf(ILogicalTreeNode node)
	{
		for (var current = parent; current != null; current = current.Parent)
		{
			if (current == node)
				return true;
		}
		return false;
	}

	#endregion
}
