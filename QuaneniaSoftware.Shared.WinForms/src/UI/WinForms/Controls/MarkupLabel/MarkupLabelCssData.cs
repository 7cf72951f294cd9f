using QuaneniaSoftware.UI.WinForms.Drawing;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Text;

namespace QuaneniaSoftware.UI.WinForms.Controls.MarkupLabel;

/// <summary>
/// Represents the default formatting from CSS applied to an element.
/// </summary>
public class MarkupLabelCssData
{
	#region Private Members

	private Color backgroundColor = Color.Empty;
	private Color color = Color.Empty;
	private string? fontFamily;
	private float fontSize;
	private MarkupLabelFontStyle fontStyle;
	private MarkupLabelFontWeight fontWeight;
	private MarkupLabelTextDecoration textDecoration;

	#endregion

	/// <summary>
	/// Initializes a new instance of the <see cref="MarkupLabelCssData"/> class.
	/// </summary>
	public MarkupLabelCssData()
	{
	}

	/// <summary>
	/// Gets or sets the background color.
	/// </summary>
	/// <value>The background color.</value>
	public Color BackgroundColor
	{
		get => backgroundColor;
		set => backgroundColor = value;
	}

	/// <summary>
	/// Gets or sets the color.
	/// </summary>
	/// <value>The color.</value>
	public Color Color
	{
		get => color;
		set => color = value;
	}

	/// <summary>
	/// Gets or sets the name of the font family.
	/// </summary>
	/// <value>The name of the font family.</value>
	public string? FontFamily
	{
		get => fontFamily;
		set => fontFamily = value;
	}

	/// <summary>
	/// Gets or sets the size of the font in points.
	/// </summary>
	/// <value>The size of the font in points.</value>
	public float FontSize
	{
		get => fontSize;
		set => fontSize = value;
	}

	/// <summary>
	/// Gets or sets the style of the font.
	/// </summary>
	/// <value>The style of the font.</value>
	public MarkupLabelFontStyle FontStyle
	{
		get => fontStyle;
		set => fontStyle = value;
	}

	/// <summary>
	/// Gets or sets the weight of the font.
	/// </summary>
	/// <value>The weight of the font.</value>
	public MarkupLabelFontWeight FontWeight
	{
		get => fontWeight;
		set => fontWeight = value;
	}

	/// <summary>
	/// Gets or sets the text decoration.
	/// </summary>
	/// <value>The text decoration.</value>
	public MarkupLabelTextDecoration TextDecoration
	{
		get => textDecoration;
		set => textDecoration = value;
	}

	/// <summary>Returns a <see cref="System.String"/> that represents this instance.</summary>
	/// <returns>A <see cref="System.String"/> that represents this instance.</returns>
	public override string ToString()
	{
		StringBuilder cssText = new();

		// Color.Empty, a null or empty family and a size of 0 mean "unset", so they are left out
		// of the text.
		if (color != Color.Empty)
			cssText.Append(string.Format("color: {0};", UIColor.FromColor(color).ToWebColor()));
		if (backgroundColor != Color.Empty)
			cssText.Append(string.Format("background-color: {0};", UIColor.FromColor(backgroundColor).ToWebColor()));

		if (fontFamily != null && fontFamily != string.Empty)
			cssText.Append(string.Format("font-family: '{0}';", fontFamily));
		if (fontSize != 0)
			cssText.Append(string.Format("font-size: {0}pt;", fontSize));

		// Normal style and weight are always written out. Any other value without a case here
		// writes nothing.
		if ((fontStyle != MarkupLabelFontStyle.Normal))
		{
			switch (fontStyle)
			{
				case MarkupLabelFontStyle.Italic:
					cssText.Append("font-style: italic;");
					break;
			}
		}
		else
			cssText.Append("font-style: normal;");

		if (fontWeight != MarkupLabelFontWeight.Normal)
		{
			switch (fontWeight)
			{
				case MarkupLabelFontWeight.Bold:
					cssText.Append("font-weight: bold;");
					break;
			}
		}
		else
			cssText.Append("font-weight: normal;");

		switch (textDecoration)
		{
			case MarkupLabelTextDecoration.None:
				cssText.Append("text-decoration: none;");
				break;
			case MarkupLabelTextDecoration.Underline:
				cssText.Append("text-decoration: underline;");
				break;
			case MarkupLabelTextDecoration.LineThrough:
				cssText.Append("text-decoration: line-through;");
				break;
		}

		return cssText.ToString().Trim();
	}

	/// <summary>
	/// Parses CSS formatting for an element.
	/// </summary>
	/// <param name="cssData">A <see cref="MarkupLabelCssData"/> to use as the base for parsing and that will be used and returned.</param>
	/// <param name="css">The CSS formatting.</param>
	/// <returns>A <see cref="MarkupLabelCssData"/> containing the CSS formatting.</returns>
	[SuppressMessage("QuaneniaSoftware.CodeRush.Refactoring", "DoNotHardcodeStringLiterals:Do not hard-code string literals", Justification = "Required for parsing.")]
	[SuppressMessage("QuaneniaSoftware.CodeRush.Helpers", "UseStringResources:Use string resources", Justification = "Required for parsing.")]
	public static MarkupLabelCssData Parse(MarkupLabelCssData cssData, string? css)
	{
		// Fills in the passed instance and returns that same object, so properties not named in
		// the text keep their base values. A null string returns the base unchanged.
		if (css != null)
		{
			var items = css.Split(';');
			for (int itemIndex = 0; itemIndex < items.Length; itemIndex++)
			{
				var item = items[itemIndex];
				if (item.Trim().Length > 0)
				{
					// Only "name: value" pairs with exactly one colon are read. A value that holds
					// a colon of its own is skipped.
					var nameValue = item.Trim().Split(':');
					if (nameValue.Length == 2)
					{
						// The value is lower-cased before use, so a font family name is stored in
						// lower case. The property name is only trimmed, so it must match in lower
						// case.
						string value = nameValue[1].Trim().ToLower();
						if (value.Length == 0)
							continue;
						switch (nameValue[0].Trim())
						{
							case "color":
								try
								{
									cssData.Color = UIColor.FromWebColor(value).ToColor();
								}
								catch
								{
								}
								break;
							case "background-color":
								try
								{
									cssData.BackgroundColor = UIColor.FromWebColor(value).ToColor();
								}
								catch
								{
								}
								break;
							case "font-size":
								try
								{
									// If the second-to-last character is not a digit, a two-letter
									// unit is cut off and the number is taken as points whatever
									// the unit: "12pt" and "12px" both give 12, "9.5em" gives 9.5,
									// and "12" gives 12.
									if ((value.Length > 2) && !char.IsNumber(value[value.Length - 2]))
										cssData.FontSize = Convert.ToSingle(value.Substring(0, value.Length - 2), CultureInfo.InvariantCulture);
									else
										cssData.FontSize = Convert.ToSingle(value, CultureInfo.InvariantCulture);
								}
								catch
								{
								}
								break;
							case "font-family":
								// Only single quotes are stripped. An empty name such as '' leaves
								// the family unchanged.
								if (value.StartsWith("'", StringComparison.Ordinal) && value.EndsWith("'", StringComparison.Ordinal))
									value = value.Substring(1, value.Length - 2);
								if (value.Length > 0)
									cssData.FontFamily = value;
								break;
							case "font-weight":
								// 100 to 500 and "lighter" map to Normal, while 600 to 900, "bold"
								// and "bolder" map to Bold. Any other value leaves the weight as
								// it was.
								switch (value)
								{
									case "100":
									case "200":
									case "300":
									case "400":
									case "500":
									case "lighter":
									case "normal":
										cssData.FontWeight = MarkupLabelFontWeight.Normal;
										break;
									case "600":
									case "700":
									case "800":
									case "900":
									case "bold":
									case "bolder":
										cssData.FontWeight = MarkupLabelFontWeight.Bold;
										break;
								}
								break;
							case "font-style":
								switch (value)
								{
									case "italic":
									case "oblique":
										cssData.FontStyle = MarkupLabelFontStyle.Italic;
										break;
									case "normal":
										cssData.FontStyle = MarkupLabelFontStyle.Normal;
										break;
								}
								break;
							case "text-decoration":
								switch (value)
								{
									case "none":
										cssData.TextDecoration = MarkupLabelTextDecoration.None;
										break;
									case "underline":
										cssData.TextDecoration = MarkupLabelTextDecoration.Underline;
										break;
									case "line-through":
										cssData.TextDecoration = MarkupLabelTextDecoration.LineThrough;
										break;
								}
								break;
						}
					}
				}
			}
		}
		return cssData;
	}
}
