namespace QuaneniaSoftware.UI.WinForms.Controls;

using System;
using System.ComponentModel;

/// <summary>
/// Represents an attribute used to specify an image index.
/// </summary>
[AttributeUsage(AttributeTargets.Property, Inherited = true)]
[EditorBrowsable(EditorBrowsableState.Never)]
[Browsable(false)]
public class ImageIndexAttribute : Attribute
{
	/// <summary>
	/// Null when the parameterless constructor is used.
	/// </summary>
	private object context;

	/// <summary>
	/// Initializes a new instance of the <see cref="ImageIndexAttribute"/> class.
	/// </summary>
	public ImageIndexAttribute() : this(null)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="ImageIndexAttribute"/> class using the specified context.
	/// </summary>
	/// <param name="context">
	/// The context to use as the default value.
	/// </param>
	public ImageIndexAttribute(
		object context)
	{
		this.context = context;
	}

	/// <summary>
	/// Gets or sets the attribute context.
	/// </summary>
	/// <value>
	/// The attribute context.
	/// </value>
	public object Context
	{
		// The public setter allows the named-argument form [ImageIndex(Context = ...)], limited to
		// attribute-argument types.
		set => context = value;
		get => context;
	}
}
