namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using System.Globalization;
	using System.Reflection;
	using System.Windows.Forms;

/// <summary>Provides a type converter to convert <see cref="BarExpanderButtonLink"/> objects to and from various other representations.</summary>
internal class BarExpanderButtonLinkConverter : TypeConverter
{

	/// <summary>Returns whether this converter can convert the object to the specified type, using the specified context.</summary>
	/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
	/// <param name="destType">A <see cref="Type"/> that represents the type you want to convert to.</param>
	/// <returns><see langword="true"/> if this converter can perform the conversion; otherwise, <see langword="false"/>.</returns>
	public override bool CanConvertTo(ITypeDescriptorContext context, Type destType) 
	{
		// Check types
		if (destType == typeof(InstanceDescriptor))
			return true;

		// Call base
		return base.CanConvertTo (context, destType);
	}

	
	/// <summary>Converts the given value object to the specified type, using the specified context and culture information.</summary>
	/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
	/// <param name="culture">A <see cref="CultureInfo"/>. If <see langword="null"/> is passed, the current culture is assumed.</param>
	/// <param name="value">The <see cref="Object"/> to convert.</param>
	/// <param name="destType">The <see cref="Type"/> to convert the value parameter to.</param>
	/// <returns>An <see cref="Object"/> that represents the converted value.</returns>
	public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType) 
	{
		// Check values
		try 
		{
			// InstanceDescriptor
			if (destType == typeof(InstanceDescriptor)) 
			{
				// Produces a constructor call taking the command, so designer code recreates the
				// link from its command alone.
				BarExpanderButtonLink link = (BarExpanderButtonLink)value;
				if (link != null)
				{
					// The constructor is looked up on the runtime type, so a derived link needs a
					// constructor taking a BarExpanderButtonCommand or this returns a descriptor
					// with a null constructor.
					return new InstanceDescriptor(value.GetType().GetConstructor(new Type[] { typeof(BarExpanderButtonCommand) }), new object[] { link.Command }, false);	
				}
			}
		}
		catch (Exception ex) 
		{
			// Shows the error to the designer user, then rethrows so serialization still fails.
			MessageBox.Show("An exception occurred while serializing the BarExpanderButtonLink.  Please report this bug:" + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace + Environment.NewLine, "Serializer Exception");
			// Rethrowing the caught variable resets the stack trace; the text shown above keeps
			// the original trace.
			throw ex;
		}

		// Call base
		return base.ConvertTo (context, culture, value, destType);
	}
	}
}
