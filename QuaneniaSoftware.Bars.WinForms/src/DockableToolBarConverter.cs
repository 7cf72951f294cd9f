/*
 * Lets designer code serialization recreate a DockableToolBar by supporting conversion to
 * InstanceDescriptor. The descriptor calls the value's runtime type's one-string constructor with
 * the toolbar's Key.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	internal class DockableToolBarConverter : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
		{
			if (destType == typeof(InstanceDescriptor))
			{
				return true;
			}
			return base.CanConvertTo(context, destType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
		{
			if (destType == typeof(InstanceDescriptor) && value is DockableToolBar dockableToolBar)
			{
				Type type = value.GetType();
				// The false flag marks the descriptor incomplete, so the serializer still writes
				// the remaining property settings.
				return new InstanceDescriptor(type.GetConstructor(new Type[]
				{
					typeof(string)
				}), new object[]
				{
					dockableToolBar.Key
				}, false);
			}
			return base.ConvertTo(context, culture, value, destType);
		}
	}
}
