using System;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	/// <summary>
	/// Represents a NativeWindow for an MdiClient control.
	/// </summary>
	internal class MdiClientNativeWindow : NativeWindow
	{
		private MdiClient mdiClient;
		private void MdiClient_HandleCreated(object sender, EventArgs e)
		{
			// Assign the new handle
			this.AssignHandle(this.mdiClient.Handle);
		}

		private void MdiClient_HandleDestroyed(object sender, EventArgs e)
		{
			// Release from the old handle
			this.ReleaseHandle();
		}

		/// <summary>
		/// Gets or sets the MdiClient associated with this window.
		/// </summary>
		/// <value>The MdiClient associated with this window.</value>
		internal MdiClient MdiClient
		{
			get
			{
				return this.mdiClient;
			}
			set
			{
				if (this.mdiClient != value)
				{
					if (this.mdiClient != null)
					{
						//Remove reference to old MDI client before disposing it.
						//If not, dotnet will attempt to release after the handle
						//has already been destroyed.

						this.ReleaseHandle();

						this.mdiClient.HandleCreated -= new EventHandler(this.MdiClient_HandleCreated);
						this.mdiClient.HandleDestroyed -= new EventHandler(this.MdiClient_HandleDestroyed);
					}

					// Setting null releases the handle and leaves the window attached to nothing.
					this.mdiClient = value;
					if (this.mdiClient != null) 
					{
						// Assign to the control's handle
						this.AssignHandle(this.mdiClient.Handle);

						// Hook-up the events
						this.mdiClient.HandleCreated += this.MdiClient_HandleCreated;
						// These handlers reattach the window when the client recreates its handle
						// and detach it when the handle is destroyed, so the hook survives handle
						// recreation.
						this.mdiClient.HandleDestroyed += this.MdiClient_HandleDestroyed;
					}
				}
			}
		}

		/// <summary>
		/// Invokes the default window procedure associated with this window.
		/// </summary>
		/// <param name="m">The Windows <see cref="Message"/> to process.</param>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		protected override void WndProc(ref Message m)
		{
			// All other messages go to the base procedure unchanged.
			if (m.Msg == Win32.NativeMethods.WM_MDISETMENU)
			{
				// Ignore the MDI set menu message
				return;
			}

			// Call the base
			base.WndProc(ref m);
		}
	}
}
