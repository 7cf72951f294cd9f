/*
 * Lets the Windows Forms designer persist a BarCommand as a call to its constructor taking
 * category, name, text and image index. CanConvertTo and ConvertTo both accept InstanceDescriptor
 * and leave other target types to the base converter.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	/// <summary>
	/// Represents a <see cref="TypeConverter"/> that supports the <see cref="BarCommand"/> class.
	/// </summary>
	internal class BarCommandConverter : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
		{
			if (destType == typeof(InstanceDescriptor))
				return true;
			return base.CanConvertTo(context, destType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
		{
			try
			{
				if (destType == typeof(InstanceDescriptor))
				{
					// The constructor is looked up on the runtime type, so a subclass needs its
					// own public constructor with these four parameter types. Passing false marks
					// the descriptor incomplete, so the designer also writes the remaining
					// properties.
					BarCommand barCommand = (BarCommand)value;
					// A null value gets no descriptor and falls through to the base conversion
					// below.
					if (barCommand != null)
						return new InstanceDescriptor(
							value.GetType().GetConstructor(new Type[] { typeof(string), typeof(string), typeof(string), typeof(Int32) }),
							new object[] { barCommand.Category, barCommand.Name, barCommand.Text, barCommand.ImageIndex }, false);
				}
			}
			catch (Exception ex)
			{
				// The error is shown with its stack trace, then rethrown so the caller still sees
				// it.
				MessageBox.Show(
					"BarCommandConverter failed:" + ex.Message + Environment.NewLine + ex.StackTrace + Environment.NewLine + "Please submit this error to Quanenia Software support.",
					"BarCommandConverter Error");
				throw ex;
			}
			return base.ConvertTo(context, culture, value, destType);
		}
	}
}
