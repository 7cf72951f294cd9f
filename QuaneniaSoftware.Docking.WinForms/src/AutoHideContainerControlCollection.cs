using System.ComponentModel;
using System.Windows.Forms;


namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {

	/// <summary>Represents a collection of controls used by the <see cref="AutoHideContainer"/> class.</summary>
	internal class AutoHideContainerControlCollection : Control.ControlCollection {
		private AutoHideContainer autoHideContainer;

		/// <summary>Initializes a new instance of the <see cref="AutoHideContainerControlCollection"/> class.</summary>
		/// <param name="autoHideContainer">The AutoHideContainer that owns this collection.</param>
		internal AutoHideContainerControlCollection(AutoHideContainer autoHideContainer) : base(autoHideContainer) {
			this.autoHideContainer = autoHideContainer;
		}

		/// <summary>Adds the specified control to the control collection.</summary>
		/// <param name="value">The Control to add to the control collection.</param>
		internal void AddInternal(Control value) {
			base.Add(value);
		}

		/// <summary>Removes the specified control from the control collection.</summary>
		/// <param name="value">The Control to remove from the control collection.</param>
		internal void RemoveInternal(Control value) {
			base.Remove(value);
		}

		#region ControlCollection Overrides

		/// <summary>Adds the specified control to the control collection.</summary>
		/// <param name="value">The Control to add to the control collection.</param>
		public override void Add(Control value) {
			// Everything added through the public collection goes to AddToolWindow, which gets its
			// own tab group; non-tool windows are rejected.
			if (value is ToolWindow) this.autoHideContainer.AddToolWindow((ToolWindow)value, null);
			else throw new System.ArgumentException("Only ToolWindows can be added into the AutoHideContainer container.");
		}

		/// <summary>Removes the specified control from the control collection.</summary>
		/// <param name="value">The Control to remove from the control collection.</param>
		public override void Remove(Control value) {
			// Public removal runs the full detach logic; AddInternal and RemoveInternal exist so
			// the container can change the base collection without coming back here.
			if (value is ToolWindow) this.autoHideContainer.RemoveToolWindow((ToolWindow)value);
			else throw new System.ArgumentException("Only ToolWindows can be added into the AutoHideContainer container.");
		}

		#endregion

		#region Properties

		/// <summary>Gets the <see cref="AutoHideContainer"/> that owns this collection.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public AutoHideContainer AutoHideContainer { get { return autoHideContainer; } }

		#endregion

	}
}
