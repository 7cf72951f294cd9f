/*
 * Lets design-time code serialization rebuild a renderer: the renderer is turned into an
 * InstanceDescriptor that calls its constructor taking a WindowsColorSchemeType, passing its
 * BaseColorSchemeType; all other conversions fall back to TypeConverter.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
	internal class OfficeClassicToolWindowTabStripRendererConverter : TypeConverter {

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destType) {
			if (destType == typeof(InstanceDescriptor)) return true;
			return base.CanConvertTo(context, destType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType) {
			if (destType == typeof(InstanceDescriptor) && value is OfficeClassicToolWindowTabStripRenderer) {
				OfficeClassicToolWindowTabStripRenderer renderer = (OfficeClassicToolWindowTabStripRenderer)value;
				// The runtime type is used, so a subclass such as
				// Office2003ToolWindowTabStripRenderer is rebuilt through its own constructor;
				// false marks the description as incomplete.
				return new InstanceDescriptor(value.GetType().GetConstructor(new Type[] { typeof(WindowsColorSchemeType) }), new object[] { renderer.BaseColorSchemeType }, false);
			}
			return base.ConvertTo(context, culture, value, destType);
		}
	}
}
