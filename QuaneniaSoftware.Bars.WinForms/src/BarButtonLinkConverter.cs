namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.ComponentModel.Design.Serialization;
	using System.Diagnostics;
	using System.Globalization;
	using System.Reflection;
	using System.Windows.Forms;
	
	/// <summary>
	/// Converts a <see cref="BarButtonLink"/> object from one data type to another.
	/// </summary>
	internal class BarButtonLinkConverter : TypeConverter {
		
		private static BarButtonLinkConverter instance;
		
		/// <summary>
		/// Returns a value indicating whether this converter can convert an object to the specified type using the specified context.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="destType">A <see cref="Type"/> that indicates the type from which you want to convert.</param>
		/// <returns>
		/// <c>true</c> if this converter can perform the conversion; otherwise <c>false</c>.
		/// </returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destType) {
			// Offering InstanceDescriptor lets the designer write the link as a constructor call.
			if (destType == typeof(InstanceDescriptor))
				return true;

			return base.CanConvertTo(context, destType);
		}
		
		/// <summary>
		/// Converts the specified value object to the specified type.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="culture">The <see cref="CultureInfo"/> to use.</param>
		/// <param name="value">The <see cref="Object"/> to convert.</param>
		/// <param name="destType">The <see cref="Type"/> to convert the value parameter to.</param>
		/// <returns>
		/// An <see cref="Object"/> that represents the converted value.
		/// </returns>
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destType) {
			try {
				if (destType == typeof(InstanceDescriptor)) {
					// A non-BarButtonLink value throws InvalidCastException here, which the catch
					// below shows and then rethrows.
					BarButtonLink castValue = (BarButtonLink)value;
					// A null value falls through to the base conversion.
					if (castValue != null)
						return new InstanceDescriptor(
							value.GetType().GetConstructor(new Type[] { typeof(BarButtonCommand) }),
							new object[] { castValue.Command },
							false
						);
				}
			}
			catch (Exception ex) {
				MessageBox.Show("BarButtonLinkConverter.ConvertTo: Exception occurred while converting: " + ex.Message + Environment.NewLine + ex.StackTrace + Environment.NewLine + "Type: ", "BarButtonLinkConverter");
				// Rethrowing with "throw ex" resets the stack trace; the trace shown in the
				// message box above is the only copy of the original.
				throw ex;
			}
			
			return base.ConvertTo(context, culture, value, destType);
		}
	}
}
