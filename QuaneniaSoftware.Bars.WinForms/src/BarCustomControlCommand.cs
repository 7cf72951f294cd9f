using System;
using System.ComponentModel;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	/// <summary>
	/// Represents a <see cref="BarCommand"/>, single instance of which can be hosted on a <see cref="BarToolBar"/>, that is 
	/// displayed with a custom control.
	/// </summary>
	public abstract class BarCustomControlCommand : BarCommand
	{
		// Internal Fields
		private string strControlValue = String.Empty;
		private bool blnTextVisibleOnToolBars = false;
		private Int32 intWidth = 100;

		// Events
		/// <summary>
		/// Occurs when the <see cref="ControlValue"/> property is changed.
		/// </summary>
		[Description("Occurs when the ControlValue property is changed."), Category("Action")]
		public event EventHandler ControlValueChanged;

		/// <summary>
		/// Initializes a new instance of the <see cref="BarCustomControlCommand"/> class.
		/// </summary>
		/// <param name="category">The command category.</param>
		/// <param name="name">The command name.</param>
		/// <param name="text">The command text.</param>
		/// <param name="imageIndex">The index of the command image.</param>
		public BarCustomControlCommand(string category, string name, string text, Int32 imageIndex) : base(category, name, text, imageIndex)
		{
			// These resets go through the property setters, so the constructor raises
			// ControlValueChanged only if the value differs, and requests a layout pass only when
			// the flag or width changes.
			this.ResetControlValue();
			this.ResetTextVisibleOnToolBars();
			this.ResetWidth();
		}

		/// <summary>
		/// When overridden in a derived class, copies certain values from this command
		/// to the target type while cloning the command.
		/// </summary>
		/// <param name="targetType">The target type.</param>
		/// <returns>
		/// An instance of <paramref name="targetType"/> that has been populated with values from this command.
		/// </returns>
		protected internal override BarCommand CloneToType(Type targetType)
		{
			// The fields are copied directly rather than through the properties, so cloning raises
			// no change event and requests no layout.
			BarCustomControlCommand target = (BarCustomControlCommand)base.CloneToType(targetType);
			target.intWidth		= this.intWidth;
			target.strControlValue = this.strControlValue;
			target.blnTextVisibleOnToolBars = this.blnTextVisibleOnToolBars;
			return target;
		}

		/// <summary>
		/// Gets or sets the string value of the custom control.
		/// </summary>
		[Description("The string value of the custom control."), Localizable(true), Category("Data")]
		public virtual string ControlValue
		{
			get
			{
				return this.strControlValue;
			}
			set
			{
				// Assigning the same string again raises no ControlValueChanged event.
				if (this.strControlValue != value)
				{
					this.strControlValue = value;
	
					// Trigger ControlValueChanged event
					if (this.ControlValueChanged != null)
						this.ControlValueChanged(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="ControlValue"/> property to its default value.
		/// </summary>
		public virtual void ResetControlValue()
		{
			this.ControlValue = String.Empty;
		}

		/// <summary>
		/// Returns a value indicating whether the <see cref="ControlValue"/> property should be serialized.
		/// </summary>
		/// <returns>
		/// <b>True</b> if the property should be serialized; otherwise <b>false</b>.
		/// </returns>
		public virtual Boolean ShouldSerializeControlValue()
		{
			// A null value compares unequal to String.Empty, so this returns true for null.
			return (this.ControlValue != String.Empty);
		}

		/// <summary>
		/// Reads the attributes from XML.
		/// </summary>
		/// <param name="serializer">The serializer.</param>
		protected internal override void ReadAttributesFromXml(BarLayoutXmlSerializer serializer)
		{
			base.ReadAttributesFromXml(serializer);
			// The current field values act as defaults, so an attribute absent from the XML leaves
			// the value unchanged.
			this.ControlValue = serializer.ReadStringAttribute(BarLayoutXmlSerializer.MainSchemaPrefix, BarLayoutXmlSerializer.Tag_ControlValue, this.strControlValue);
			this.TextVisibleOnToolBars = serializer.ReadBooleanAttribute(BarLayoutXmlSerializer.MainSchemaPrefix, BarLayoutXmlSerializer.Tag_TextVisibleOnToolBars, this.blnTextVisibleOnToolBars);
			this.Width = serializer.ReadIntegerAttribute(BarLayoutXmlSerializer.MainSchemaPrefix, BarLayoutXmlSerializer.Tag_Width, this.intWidth);
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="BarCommand"/> supports the vertical display
		/// of command links.
		/// </summary>
		/// <value>
		/// Always <b>false</b> for this class.
		/// </value>
		protected internal override sealed bool SupportsVerticalDisplay
		{
			get
			{
				// Always return false because we can't display the custom control vertically
				return false;
			}
		}

		/// <summary>
		/// Gets or sets whether to display the text when the command's links are on toolbars.
		/// </summary>
		/// <value>
		/// <b>True</b> to display the text; otherwise <b>false</b>.  The default is <b>false</b>.
		/// </value>
		[Description("Whether to display the text when the command's links are on toolbars."), Category("Appearance")]
		internal Boolean TextVisibleOnToolBars
		{
			get
			{
				return this.blnTextVisibleOnToolBars;
			}
			set
			{
				if (this.blnTextVisibleOnToolBars != value)
				{
					this.blnTextVisibleOnToolBars = value;
					// A layout pass is requested because showing the text changes the size of
					// toolbar links.
					this.OnProcessingRequested(new BarProcessEventArgs(BarProcessFlag.Layout, this));
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="TextVisibleOnToolBars"/> property to its default value.
		/// </summary>
		public virtual void ResetTextVisibleOnToolBars()
		{
			this.TextVisibleOnToolBars = false;
		}

		/// <summary>
		/// Returns a value indicating whether the <see cref="TextVisibleOnToolBars"/> property should be serialized.
		/// </summary>
		/// <returns>
		/// <b>True</b> if the property should be serialized; otherwise <b>false</b>.
		/// </returns>
		public virtual Boolean ShouldSerializeTextVisibleOnToolBars()
		{
			// True only for the non-default value, so the default false is never written.
			return this.TextVisibleOnToolBars;
		}

		/// <summary>
		/// Gets or sets the width of the control.
		/// </summary>
		[Description("The width of the control."), Category("Appearance")]
		public Int32 Width
		{
			get
			{
				return this.intWidth;
			}
			set
			{
				if (this.intWidth != value)
				{
					// There is no range check, so zero or negative widths are stored as given and
					// passed to layout.
					this.intWidth = value;
					this.OnProcessingRequested(new BarProcessEventArgs(BarProcessFlag.Layout, this));
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="Width"/> property to its default value.
		/// </summary>
		public virtual void ResetWidth()
		{
			// This literal must match the field initializer and the ShouldSerializeWidth test;
			// changing one without the others makes the default save or reset wrongly.
			this.Width = 100;
		}

		/// <summary>
		/// Returns a value indicating whether the <see cref="Width"/> property should be serialized.
		/// </summary>
		/// <returns>
		/// <b>True</b> if the property should be serialized; otherwise <b>false</b>.
		/// </returns>
		public virtual Boolean ShouldSerializeWidth()
		{
			return (this.Width != 100);
		}
		
		/// <summary>
		/// Writes the attributes to XML.
		/// </summary>
		/// <param name="serializer">The serializer.</param>
		protected internal override void WriteAttributesToXml(BarLayoutXmlSerializer serializer)
		{
			base.WriteAttributesToXml(serializer);

			// Each attribute is written only when it differs from its default, and the reader
			// falls back to the current value when one is missing, so the reset defaults must stay
			// stable.
			if (this.ShouldSerializeControlValue())
				serializer.Writer.WriteAttributeString(BarLayoutXmlSerializer.Tag_ControlValue, this.strControlValue);

			if (this.ShouldSerializeTextVisibleOnToolBars())
				serializer.Writer.WriteAttributeString(BarLayoutXmlSerializer.Tag_TextVisibleOnToolBars, this.blnTextVisibleOnToolBars.ToString());

			if (this.ShouldSerializeWidth())
				serializer.Writer.WriteAttributeString(BarLayoutXmlSerializer.Tag_Width, this.intWidth.ToString());
		}
	}
}
