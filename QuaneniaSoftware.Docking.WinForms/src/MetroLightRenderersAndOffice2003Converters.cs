using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
	/// <summary>
    /// Represents a dock renderer with a professional look.
    /// </summary>
    [System.Obsolete("The MetroLightDockRenderer has been replaced by MetroDockRenderer and will be removed in a future release.")]
    public class MetroLightDockRenderer : MetroDockRenderer {
		/// <summary>
		/// Nothing shown assigns this field, so it stays null unless set elsewhere in the assembly.
		/// </summary>
		internal static MetroLightDockRenderer cachedInstance;
		
		/// <summary>
		/// The cast to object forces a reference comparison, so any == overload on the type is
		/// bypassed.
		/// </summary>
		internal static System.Boolean IsCachedInstanceNull() {
			return (object)cachedInstance == null;
		}
		
		/// <summary>
		/// May return null; check IsCachedInstanceNull first.
		/// </summary>
		internal static MetroLightDockRenderer GetCachedInstance() {
			return cachedInstance;
		}
	}
}

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
	/// <summary>
	/// Represents a renderer for a tab strip.
	/// </summary>
	/// <remarks>
	/// All tab strip renderers render just the tab button and preview areas.  Each is responsible for calling the renderer on the scroll buttons area.
	/// </remarks>
	[System.Obsolete("The MetroLightDocumentWindowTabStripRenderer has been replaced by MetroDocumentWindowTabStripRenderer and will be removed in a future release.")]
	public class MetroLightDocumentWindowTabStripRenderer : MetroDocumentWindowTabStripRenderer {
		/// <summary>
		/// Internal so other code in the assembly can assign it; nothing shown sets it.
		/// </summary>
		internal static MetroLightDocumentWindowTabStripRenderer cachedInstance;

		/// <summary>
		/// Initializes a new instance of the <see cref="MetroLightDocumentWindowTabStripRenderer"/> class.
		/// </summary>
		/// <param name="colorScheme">The color scheme.</param>
		/// <exception cref="ArgumentNullException"><paramref name="colorScheme"/> is a null reference (Nothing in Visual Basic).</exception>
		public MetroLightDocumentWindowTabStripRenderer(IWindowsColorScheme colorScheme) : base(colorScheme) {
		}

		/// <summary>
		/// Compares by reference through the object cast.
		/// </summary>
		internal static System.Boolean IsCachedInstanceNull() {
			return (object)cachedInstance == null;
		}

		/// <summary>
		/// Returns null until the field has been assigned.
		/// </summary>
		internal static MetroLightDocumentWindowTabStripRenderer GetCachedInstance() {
			return cachedInstance;
		}
	}
}

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
	/// <summary>
	/// Represents a renderer for a tab strip.
	/// </summary>
	/// <remarks>
	/// Tab strip renderers only renders the tab buttons area.  Each is responsible for rendering the scroll buttons area.
	/// </remarks>
	[System.Obsolete("The MetroLightToolWindowTabStripRenderer has been replaced by MetroToolWindowTabStripRenderer and will be removed in a future release.")]
	public class MetroLightToolWindowTabStripRenderer : MetroToolWindowTabStripRenderer {
		/// <summary>
		/// Private and never assigned in the shown code, so it stays null and IsCachedInstanceNull
		/// returns true.
		/// </summary>
		private static MetroLightToolWindowTabStripRenderer cachedInstance;

		/// <summary>
		/// Initializes a new instance of the <see cref="MetroLightToolWindowTabStripRenderer"/> class.
		/// </summary>
		/// <param name="colorScheme">The color scheme.</param>
		/// <exception cref="ArgumentNullException"><paramref name="colorScheme"/> is a null reference (Nothing in Visual Basic).</exception>
		public MetroLightToolWindowTabStripRenderer(IWindowsColorScheme colorScheme) : base(colorScheme) {
		}

		/// <summary>
		/// Compares by reference through the object cast.
		/// </summary>
		internal static System.Boolean IsCachedInstanceNull() {
			return (object)cachedInstance == null;
		}

		/// <summary>
		/// Returns null unless this class assigns the field.
		/// </summary>
		internal static MetroLightToolWindowTabStripRenderer GetCachedInstance() {
			return cachedInstance;
		}
	}
}

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
	/// <summary>
	/// Provides a <see cref="TypeConverter"/> for the <see cref="Office2003DockRenderer"/> class.
	/// </summary>
	internal class Office2003DockRendererConverter : TypeConverter {
		/// <summary>
		/// Private and never assigned here, so GetCachedInstance returns null.
		/// </summary>
		private static Office2003DockRendererConverter cachedInstance;

		/// <summary>
		/// Returns whether this converter can convert an object of the given type to the type of this converter, using the specified context.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="destType">A <see cref="Type"/> that represents the type you want to convert to.</param>
		/// <returns><c>true</c> if this converter can perform the conversion; otherwise, <c>false</c>.</returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destType) {
			// Supports conversion to a CodeDOM expression
			if (destType == typeof(InstanceDescriptor)) return true;
			// Defer to the base converter so its own conversions, such as to string, stay
			// available alongside InstanceDescriptor.
			return base.CanConvertTo(context, destType);
		}

		/// <summary>
		/// Converts the given object to another type.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="culture">The <see cref="CultureInfo"/> to use as the current culture.</param>
		/// <param name="value">The source object to convert.</param>
		/// <param name="destType">A <see cref="Type"/> that represents the type you want to convert to.</param>
		/// <returns>The converted object.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="value"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="destType"/> is <c>null</c>.</exception>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, Object value, Type destType) {
			// Converts back to a CodeDOM expression
			if (destType == typeof(InstanceDescriptor)) {
				// Any other value, including null, falls through to the base converter, which
				// handles its own destination types or throws when it cannot convert.
				if (value is Office2003DockRenderer) {
					Office2003DockRenderer instance = (Office2003DockRenderer)value;
					// value.GetType() rather than the converter's target type, so a derived
					// renderer is written back as a call to its own constructor; that type must
					// therefore declare a public constructor taking a single
					// WindowsColorSchemeType, or GetConstructor returns null and the descriptor
					// has no member to emit.
					return new InstanceDescriptor(value.GetType().GetConstructor(new Type[] { typeof(WindowsColorSchemeType) }), new object[] { instance.BaseColorSchemeType }, false);
				}
			}

			// Reached for every destination type other than InstanceDescriptor and for values that
			// are not Office2003DockRenderer.
			return base.ConvertTo(context, culture, value, destType);
		}

		/// <summary>
		/// Uses plain ==, which for this type is a reference check since TypeConverter defines no
		/// equality operator.
		/// </summary>
		internal static System.Boolean IsCachedInstanceNull() {
			return cachedInstance == null;
		}

		/// <summary>
		/// Returns null while the field is unassigned.
		/// </summary>
		internal static Office2003DockRendererConverter GetCachedInstance() {
			return cachedInstance;
		}
	}
}

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
	/// <summary>
	/// Provides a <see cref="TypeConverter"/> for the <see cref="Office2003DocumentWindowTabStripRenderer"/> class.
	/// </summary>
	internal class Office2003DocumentWindowTabStripRendererConverter : TypeConverter {
		/// <summary>
		/// Internal so other code in the assembly can assign it.
		/// </summary>
		internal static Office2003DocumentWindowTabStripRendererConverter cachedInstance;

		/// <summary>
		/// Returns whether this converter can convert an object of the given type to the type of this converter, using the specified context.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="destType">A <see cref="Type"/> that represents the type you want to convert to.</param>
		/// <returns><c>true</c> if this converter can perform the conversion; otherwise, <c>false</c>.</returns>
		public override System.Boolean CanConvertTo(ITypeDescriptorContext context, Type destType) {
			// Supports conversion to a CodeDOM expression
			if (destType == typeof(InstanceDescriptor))
				return true;

			// Defer to the base converter for every other destination type.
			return base.CanConvertTo(context, destType);
		}

		/// <summary>
		/// Converts the given object to another type.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="culture">The <see cref="CultureInfo"/> to use as the current culture.</param>
		/// <param name="value">The source object to convert.</param>
		/// <param name="destType">A <see cref="Type"/> that represents the type you want to convert to.</param>
		/// <returns>The converted object.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="value"/> is null.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="destType"/> is null.</exception>
		public override Object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, Object value, Type destType) {
			// Converts back to a CodeDOM expression
			if (destType == typeof(InstanceDescriptor))
				if (value is Office2003DocumentWindowTabStripRenderer) {
					// Only BaseColorSchemeType is read; it becomes the sole constructor argument.
					Office2003DocumentWindowTabStripRenderer instance = (Office2003DocumentWindowTabStripRenderer)value;
					// The constructor is looked up on the runtime type of value, so any subclass
					// must also expose a public constructor taking one WindowsColorSchemeType for
					// the designer to write it out; only BaseColorSchemeType is carried over, so
					// other changes to the instance are not serialized.
					return new InstanceDescriptor(value.GetType().GetConstructor(new Type[] { typeof(WindowsColorSchemeType) }), new object[] { instance.BaseColorSchemeType }, false);
				}

			// Reached for non-InstanceDescriptor destinations and for values of other types or
			// null.
			return base.ConvertTo(context, culture, value, destType);
		}

		/// <summary>
		/// Reference check; TypeConverter defines no == overload.
		/// </summary>
		internal static System.Boolean IsCachedInstanceNull() {
			return cachedInstance == null;
		}

		/// <summary>
		/// Returns null until the field is assigned.
		/// </summary>
		internal static Office2003DocumentWindowTabStripRendererConverter GetCachedInstance() {
			return cachedInstance;
		}
	}
}

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
	/// <summary>
	/// Provides a <see cref="TypeConverter"/> for the <see cref="Office2003ToolWindowTabStripRenderer"/> class.
	/// </summary>
	internal class Office2003ToolWindowTabStripRendererConverter : TypeConverter {
		/// <summary>
		/// Internal so other code in the assembly can assign it.
		/// </summary>
		internal static Office2003ToolWindowTabStripRendererConverter cachedInstance;

		/// <summary>
		/// Returns whether this converter can convert an object of the given type to the type of this converter, using the specified context.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="destType">A <see cref="Type"/> that represents the type you want to convert to.</param>
		/// <returns><c>true</c> if this converter can perform the conversion; otherwise, <c>false</c>.</returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destType) {
			// Supports conversion to a CodeDOM expression
			if (destType == typeof(InstanceDescriptor))
				return true;

			// Defer to the base converter for every other destination type.
			return base.CanConvertTo(context, destType);
		}

		/// <summary>
		/// Converts the given object to another type.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="culture">The <see cref="CultureInfo"/> to use as the current culture.</param>
		/// <param name="value">The source object to convert.</param>
		/// <param name="destType">A <see cref="Type"/> that represents the type you want to convert to.</param>
		/// <returns>The converted object.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="value"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="destType"/> is <c>null</c>.</exception>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, Object value, Type destType) {
			// Converts back to a CodeDOM expression
			if (destType == typeof(InstanceDescriptor))
				if (value is Office2003ToolWindowTabStripRenderer) {
					// Only BaseColorSchemeType is read; it becomes the sole constructor argument.
					Office2003ToolWindowTabStripRenderer instance = (Office2003ToolWindowTabStripRenderer)value;
					// The final false marks the descriptor as incomplete, so the designer still
					// serializes remaining properties after the constructor call; the constructor
					// only restores the base color scheme.
					return new InstanceDescriptor(value.GetType().GetConstructor(new Type[] { typeof(WindowsColorSchemeType) }), new object[] { instance.BaseColorSchemeType }, false);
				}

			// Reached for non-InstanceDescriptor destinations and for values of other types or
			// null.
			return base.ConvertTo(context, culture, value, destType);
		}

		/// <summary>
		/// Reference check; TypeConverter defines no == overload.
		/// </summary>
		internal static System.Boolean IsCachedInstanceNull() {
			return cachedInstance == null;
		}

		/// <summary>
		/// Returns null until the field is assigned.
		/// </summary>
		internal static Office2003ToolWindowTabStripRendererConverter GetCachedInstance() {
			return cachedInstance;
		}
	}
}
