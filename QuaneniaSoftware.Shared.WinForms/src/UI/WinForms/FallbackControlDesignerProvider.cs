using System;
using System.ComponentModel;
using System.Windows.Forms.Design;

namespace QuaneniaSoftware.UI.WinForms
{
	/// <summary>
	/// Gives a control whose designer assembly cannot be loaded the plain <see cref="ControlDesigner"/>, so that it
	/// can still be placed and moved on a design surface.
	/// </summary>
	public static class FallbackControlDesignerProvider
	{
		/// <summary>
		/// Registers the fallback designer for a control type.
		/// </summary>
		/// <param name="componentType">The control type.</param>
		public static void Register(Type componentType)
		{
			FallbackParentControlDesignerProvider.Register(componentType, typeof(ControlDesigner));
		}
	}

	/// <summary>
	/// Gives a control whose designer assembly cannot be loaded the plain <see cref="ParentControlDesigner"/>, so that
	/// it can still be placed on a design surface and hold other controls.
	/// </summary>
	public static class FallbackParentControlDesignerProvider
	{
		/// <summary>
		/// Registers the fallback designer for a control type.
		/// </summary>
		/// <param name="componentType">The control type.</param>
		public static void Register(Type componentType)
		{
			Register(componentType, typeof(ParentControlDesigner));
		}

		/// <summary>
		/// Registers a fallback designer for a control type.
		/// </summary>
		/// <param name="componentType">The control type.</param>
		/// <param name="designerType">The designer used when the control's own designer cannot be loaded.</param>
		internal static void Register(Type componentType, Type designerType)
		{
			TypeDescriptor.AddProvider(new FallbackDesignerTypeDescriptionProvider(TypeDescriptor.GetProvider(componentType), designerType), componentType);
		}

		/// <summary>
		/// Describes a type as its parent provider does, except for a designer that cannot be loaded.
		/// </summary>
		private class FallbackDesignerTypeDescriptionProvider : TypeDescriptionProvider
		{
			private readonly Type designerType;

			public FallbackDesignerTypeDescriptionProvider(TypeDescriptionProvider parent, Type designerType) : base(parent)
			{
				this.designerType = designerType;
			}

			public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
			{
				return new FallbackDesignerTypeDescriptor(base.GetTypeDescriptor(objectType, instance), this.designerType);
			}
		}

		/// <summary>
		/// Replaces a <see cref="DesignerAttribute"/> whose designer type cannot be loaded.
		/// </summary>
		private class FallbackDesignerTypeDescriptor : CustomTypeDescriptor
		{
			private readonly Type designerType;

			public FallbackDesignerTypeDescriptor(ICustomTypeDescriptor parent, Type designerType) : base(parent)
			{
				this.designerType = designerType;
			}

			public override AttributeCollection GetAttributes()
			{
				AttributeCollection attributes = base.GetAttributes();
				DesignerAttribute designer = (DesignerAttribute)attributes[typeof(DesignerAttribute)];
				if ((designer == null) || (Type.GetType(designer.DesignerTypeName, false) != null))
					return attributes;
				return AttributeCollection.FromExisting(attributes, new DesignerAttribute(this.designerType));
			}
		}
	}
}
