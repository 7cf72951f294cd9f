namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using QuaneniaSoftware.UI.WinForms.Drawing;

	/// <summary>
	/// Represents a <see cref="TypeConverter"/> for the <see cref="Office2003VisualStudio2005Beta2DockRenderer"/> type.
	/// </summary>
	[Obsolete("The Visual Studio 2005 Beta 2 renders have been deprecated and will be removed in a future release.")]
	internal class Office2003VisualStudio2005Beta2DockRendererConverter : TypeConverter {

		/// <summary>
		/// Returns whether this converter can convert an object to the specified type, using the specified context.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context. You can use this object to get more information about the environment this type is being used in.</param>
		/// <param name="destType">A <see cref="Type"/> that represents the type to convert the value to.</param>
		/// <returns>true if this converter can perform the conversion; otherwise, false.</returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destType) {
			// Advertising InstanceDescriptor lets the designer write the renderer out as a
			// constructor call.
			if (destType == typeof(InstanceDescriptor))
				return true;
			else
				return base.CanConvertTo(context, destType);
		}

		/// <summary>
		/// Converts a given value object to a specified type, using the specified context and culture information.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context. You can use this object to get more information about the environment this type is being used in.</param>
		/// <param name="culture">A <see cref="System.Globalization.CultureInfo"/>. If a null reference (<b>Nothing</b> in Visual Basic) is passed, the current culture is assumed.</param>
		/// <param name="value">The value to convert.</param>
		/// <param name="destType">A <see cref="Type"/> that represents the type to convert the value to.</param>
		/// <returns>The converted value.</returns>
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destType) {
			// Other values or target types fall back to the base converter.
			if ((destType == typeof(InstanceDescriptor)) && (value is Office2003VisualStudio2005Beta2DockRenderer)) {
				Office2003VisualStudio2005Beta2DockRenderer realValue = (Office2003VisualStudio2005Beta2DockRenderer)value;
				// The descriptor calls a constructor taking a WindowsColorSchemeType, looked up on
				// the runtime type; the final false marks the descriptor as not complete.
				return new InstanceDescriptor(value.GetType().GetConstructor(new Type[] { typeof(WindowsColorSchemeType) }), new object[] { realValue.BaseColorSchemeType }, false);
			}
			else
				return base.ConvertTo(context, culture, value, destType);
		}
	}
}
