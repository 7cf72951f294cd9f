using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace QuaneniaSoftware.UI.WinForms;

/// <summary>
/// Provides a fallback designer for controls whose own designer, named in their <see cref="DesignerAttribute"/>, is not installed:
/// such a control is designed with the standard parent control designer instead.
/// </summary>
public class FallbackParentControlDesignerProvider : TypeDescriptionProvider
{
	private const string ParentControlDesignerTypeName = "System.Windows.Forms.Design.ParentControlDesigner, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a";

	private static readonly HashSet<Type> registeredTypes = new HashSet<Type>();

	private FallbackParentControlDesignerProvider(TypeDescriptionProvider parent) : base(parent)
	{
	}

	/// <summary>
	/// Registers the provider for a control type; a type is registered once.
	/// </summary>
	/// <param name="type">The control type.</param>
	public static void Register(Type type)
	{
		if (type == null)
			throw new ArgumentNullException(nameof(type));

		lock (registeredTypes)
		{
			if (registeredTypes.Add(type))
				TypeDescriptor.AddProvider(new FallbackParentControlDesignerProvider(TypeDescriptor.GetProvider(type)), type);
		}
	}

	/// <summary><inheritdoc /></summary>
	public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object? instance)
	{
		return new FallbackTypeDescriptor(base.GetTypeDescriptor(objectType, instance));
	}

	/// <summary>
	/// A type descriptor that replaces a designer attribute naming a type that cannot be loaded.
	/// </summary>
	private sealed class FallbackTypeDescriptor : CustomTypeDescriptor
	{
		internal FallbackTypeDescriptor(ICustomTypeDescriptor parent) : base(parent)
		{
		}

		/// <summary><inheritdoc /></summary>
		public override AttributeCollection GetAttributes()
		{
			AttributeCollection attributes = base.GetAttributes();
			var result = new List<Attribute>(attributes.Count);
			bool replaced = false;
			foreach (Attribute attribute in attributes)
			{
				if ((attribute is DesignerAttribute designer) && (designer.DesignerBaseTypeName.StartsWith(typeof(IDesigner).FullName!, StringComparison.Ordinal))
					&& (Type.GetType(designer.DesignerTypeName, false) == null))
				{
					result.Add(new DesignerAttribute(ParentControlDesignerTypeName, typeof(IDesigner)));
					replaced = true;
				}
				else
					result.Add(attribute);
			}
			return replaced ? new AttributeCollection(result.ToArray()) : attributes;
		}
	}
}
