using System;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {
	/// <summary>Provides event data for the PasteDragDrop event.</summary>
	public class PasteDragDropEventArgs : EventArgs {

		private PasteDragDropAction action;
        private IDataStore dataStore;
        private System.Windows.Forms.DragEventArgs dragEventArgs;
        private string text;

		/// <summary>Initializes a new instance of the <see cref="PasteDragDropEventArgs"/> class.</summary>
		/// <param name="action">The <see cref="PasteDragDropAction"/> value.</param>
		/// <param name="dataStore">The <see cref="DataStore"/> value.</param>
		/// <param name="text">The <see cref="Text"/> value.</param>
		public PasteDragDropEventArgs(PasteDragDropAction action, IDataStore dataStore, string text) {
			// This overload does not check dataStore or text, and leaves DragEventArgs null;
			// handlers can treat a null DragEventArgs as meaning the action was not a drag/drop.
			this.Action = action;
			this.DataStore = dataStore;
			this.Text = text;
		}

        /// <summary>Initializes a new instance of the <see cref="PasteDragDropEventArgs"/> class.</summary>
        /// <param name="action">The <see cref="PasteDragDropAction"/> value.</param>
        /// <param name="dragEventArgs">The <see cref="DragEventArgs"/> value.</param>
        /// <param name="text">The <see cref="Text"/> value.</param>
        /// <exception cref="ArgumentNullException"><paramref name="dragEventArgs"/> is <see langword="null"/>.</exception>
        public PasteDragDropEventArgs(PasteDragDropAction action, System.Windows.Forms.DragEventArgs dragEventArgs, string text) {
            // The null check must come before dragEventArgs.Data is read to build the data store.
            if (dragEventArgs == null) throw new ArgumentNullException("dragEventArgs");
			this.Action = action;
            this.DragEventArgs = dragEventArgs;
            // The drag data is wrapped so handlers read both paste and drag/drop sources through
            // the same IDataStore property.
            this.DataStore = new DataObjectDataStore(dragEventArgs.Data);
            this.Text = text;
        }

		/// <summary>Gets the <see cref="PasteDragDropAction"/>.</summary>
		public PasteDragDropAction Action {
			get { return this.action; }
			private set { this.action = value; }
		}

        /// <summary>Gets the <see cref="IDataStore"/> instance.</summary>
        public IDataStore DataStore {
            get { return this.dataStore; }
            private set { this.dataStore = value; }
        }

        /// <summary>Gets the <see cref="DragEventArgs"/> instance when the action is the result of a drag/drop operation.</summary>
        public System.Windows.Forms.DragEventArgs DragEventArgs {
            get { return this.dragEventArgs; }
            private set { this.dragEventArgs = value; }
        }

        /// <summary>Gets or sets the modified text value.</summary>
        public string Text {
            get { return this.text; }
            set { this.text = value; }
        }
    }
}
