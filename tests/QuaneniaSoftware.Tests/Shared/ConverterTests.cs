/*
 * Checks the type converters of padding and of the background fills. The tests turn values to and
 * from strings, rebuild them through instance descriptors, and check the "(none)" text that
 * nullable and array converters show. Each test reads its converter from TypeDescriptor, either
 * for the type or for a single property.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Drawing;
using Xunit;
using Padding = QuaneniaSoftware.UI.WinForms.Drawing.Padding;

namespace QuaneniaSoftware.Tests.Shared
{

	public class ConverterTests
	{

		/// <summary>
		/// Converts the value to an InstanceDescriptor and invokes it to build a new instance. A
		/// result equal to the input shows that the constructor and arguments in the descriptor
		/// carry all of the value's state.
		/// </summary>
		private static T RoundTripThroughInstanceDescriptor<T>(T value)
		{
			var converter = TypeDescriptor.GetConverter(value);
			Assert.True(converter.CanConvertTo(typeof(InstanceDescriptor)));
			var descriptor = (InstanceDescriptor)converter.ConvertTo(value, typeof(InstanceDescriptor));
			return (T)descriptor.Invoke();
		}

		[Fact]
		public void PaddingRoundTripsThroughItsConverter()
		{
			var converter = TypeDescriptor.GetConverter(typeof(Padding));
			// A padding with one value on every side is written as that single number, so new
			// Padding(5) gives "5".
			Assert.Equal("5", converter.ConvertToString(new Padding(5)));
			Assert.Equal(new Padding(5), converter.ConvertFromString("5"));
			Assert.Equal("0", converter.ConvertToString(Padding.Empty));
			// Sides that differ are written as four numbers in Left, Top, Right, Bottom order.
			Assert.Equal("1, 2, 3, 4", converter.ConvertToString(new Padding(1, 2, 3, 4)));
			Assert.Equal(new Padding(1, 2, 3, 4), converter.ConvertFromString("1, 2, 3, 4"));

			Assert.Equal(new Padding(1, 2, 3, 4), RoundTripThroughInstanceDescriptor(new Padding(1, 2, 3, 4)));
			Assert.Equal(new Padding(7), RoundTripThroughInstanceDescriptor(new Padding(7)));
			// The properties come back in this order, with All first; ToNames keeps the order of
			// the collection.
			Assert.Equal(new[] { "All", "Left", "Top", "Right", "Bottom" }, ToNames(converter.GetProperties(new Padding(1))));
		}

		[Fact]
		public void FillsRoundTripThroughTheirConverters()
		{
			var gradient = new TwoColorLinearGradient(Color.Red, Color.Blue, 45, TwoColorLinearGradientStyle.Normal, BackgroundFillRotationType.Flip);
			Assert.Equal(gradient, RoundTripThroughInstanceDescriptor(gradient));
			// This overload also takes the two bump parameters, 0.25 and 0.75. Focus is checked on
			// its own, so a descriptor that dropped it would fail even if equality ignored it.
			var bump = new TwoColorLinearGradient(Color.Red, Color.Blue, 90, TwoColorLinearGradientStyle.SigmaBellBump, 0.25f, 0.75f, BackgroundFillRotationType.None);
			var bumpCopy = RoundTripThroughInstanceDescriptor(bump);
			Assert.Equal(0.25f, bumpCopy.Focus);
			Assert.Equal(bump, bumpCopy);

			var hatch = new HatchedBackgroundFill(Color.Black, Color.White);
			Assert.Equal(hatch, RoundTripThroughInstanceDescriptor(hatch));
			var stop = new LinearGradientColorPosition(Color.Gold, 0.5f);
			Assert.Equal(stop, RoundTripThroughInstanceDescriptor(stop));
		}

		[Fact]
		public void NullableConvertersShowAndReadNone()
		{
			var converter = TypeDescriptor.GetConverter(typeof(BackgroundFill));
			// A null value is shown as "(none)", and reading "(none)" back gives null rather than
			// an error.
			Assert.Equal("(none)", converter.ConvertToString(null));
			Assert.Null(converter.ConvertFromString("(none)"));
			// A fill that is not null is shown by the name of its type, not by its contents.
			Assert.Equal("SolidColorBackgroundFill", converter.ConvertToString(new SolidColorBackgroundFill(Color.Red)));

			var positions = new[] { new LinearGradientColorPosition(Color.Red, 0), new LinearGradientColorPosition(Color.Blue, 1) };
			// The converter is read from the Positions property rather than the array type, so the
			// test uses the converter that the property carries.
			var arrayConverter = TypeDescriptor.GetProperties(typeof(MultiColorLinearGradient))["Positions"].Converter;
			Assert.Equal("(none)", arrayConverter.ConvertToString(new LinearGradientColorPosition[0]));
			// A filled array is shown as "(...)" followed by its length in brackets; an empty
			// array is shown as "(none)", as null is.
			Assert.Equal("(...) [2]", arrayConverter.ConvertToString(positions));
		}

		private static string[] ToNames(PropertyDescriptorCollection properties)
		{
			var names = new string[properties.Count];
			for (int i = 0; i < names.Length; i++)
				names[i] = properties[i].Name;
			return names;
		}

	}

}
