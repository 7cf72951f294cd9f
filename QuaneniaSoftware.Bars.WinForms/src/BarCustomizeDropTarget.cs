using System;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Bars;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	/// <summary>
	/// Where a customize drag would drop: a bar control, a command link on it, which side of the
	/// link, and whether it is the dragged link itself.
	/// </summary>
	public class BarCustomizeDropTarget {
		private				IBarControl						barControl;
		private				bool							before;
		private				BarCommandLink					commandLink;
		private				bool							overSourceCommandLink;
		/// <summary>
		/// Initializes a new instance of the <see cref="BarCustomizeDropTarget"/> class.
		/// </summary>
		/// <param name="barControl">The control being dropped on.</param>
		/// <param name="commandLink">The command link being dropped on.</param>
		/// <param name="before">true if the drop is before the command link; otherwise, false if the drop is after the command link.</param>
		/// <param name="overSourceCommandLink">if set to <c>true</c> [over source command link].</param>
		public BarCustomizeDropTarget(IBarControl barControl, BarCommandLink commandLink, bool before, bool overSourceCommandLink) {
			this.barControl								=				barControl;
			this.commandLink							=				commandLink;
			this.before									=				before;
			this.overSourceCommandLink					=	overSourceCommandLink;
		}

		/// <summary>
		/// Gets the <see cref="IBarControl"/> that is being dropped on.
		/// </summary>
		public IBarControl BarControl {
			get{ return this.barControl; }
		}

		/// <summary>
		/// Gets whether the drop is before the command link.
		/// </summary>
		public bool Before {
			get{ return this.before; }
		}

		/// <summary>
		/// Gets the command link at the drop target.
		/// </summary>
		public BarCommandLink CommandLink {
			get{ return this.commandLink; }
		}

		/// <summary>
		/// Determines whether the specified <see cref="T:System.Object"/> is equal to the value of the current instance.
		/// </summary>
		/// <param name="obj">An <see cref="T:System.Object"/> to compare with the current instance.</param>
		/// <returns><c>true</c> if the specified <see cref="T:System.Object"/> is equal to the current instance; otherwise, <c>false</c>.</returns>
		public override bool Equals(object obj) {
			if (obj is BarCustomizeDropTarget) {
				BarCustomizeDropTarget dropTarget = (BarCustomizeDropTarget)obj;
				// Control and link are compared by reference, never by their own Equals, so two
				// targets match only on the very same objects and flags.
				return (((object)this.barControl == (object)dropTarget.barControl) && 
					((object)this.commandLink == (object)dropTarget.commandLink) && 
					(this.before == dropTarget.before) && 
					(this.overSourceCommandLink == dropTarget.overSourceCommandLink));
			}
			else
				return false;
		}

		/// <summary>
		/// Returns a hash code for the current instance. 
		/// </summary>
		/// <returns>A hash code for the current instance.</returns>
		public override int GetHashCode() {
			// Hash code is per instance, so two targets that are Equal may hash differently; they
			// do not work as matching keys in hashed collections.
			return base.GetHashCode();
		}

		/// <summary>
		/// Gets whether the drop is over the source command link.
		/// </summary>
		public bool OverSourceCommandLink {
			get{ return this.overSourceCommandLink; }
		}
	}
}
