/*
 * Lets the designer's code serializer rebuild an Office2003BarRenderer by calling its constructor
 * that takes a WindowsColorSchemeType, passing the renderer's BaseColorSchemeType.
 */
using System;
using System.Reflection;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
	/// <summary>
	/// Converts an <see cref="Office2003BarRenderer"/> to an instance descriptor built from its base color scheme type.
	/// </summary>
	internal class Office2003BarRendererConverter : System.ComponentModel.TypeConverter {
		
		public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, Type destType) {
			if (destType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
				return true;

			return base.CanConvertTo(context, destType);
		}

		public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destType) {
			if (destType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor) && value is Office2003BarRenderer) {
				// The constructor is looked up on the value's runtime type, so a subclass is
				// recreated through its own constructor with that signature.
				ConstructorInfo constructorInfo = value.GetType().GetConstructor(new Type[] { typeof(QuaneniaSoftware.UI.WinForms.Drawing.WindowsColorSchemeType) });
				// Passing false marks the descriptor as incomplete, so the serializer still writes
				// the renderer's other properties after construction.
				return new System.ComponentModel.Design.Serialization.InstanceDescriptor(constructorInfo, new object[] { ((Office2003BarRenderer)value).BaseColorSchemeType }, false);
			}

			return base.ConvertTo(context, culture, value, destType);
		}
	}
}
