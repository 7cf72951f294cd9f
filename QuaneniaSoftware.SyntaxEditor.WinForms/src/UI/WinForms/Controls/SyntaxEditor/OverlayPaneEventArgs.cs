using System;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>Provides event data for events that pertain to an overlay pane.</summary>
	public class OverlayPaneEventArgs : TextViewEventArgs {

        private IOverlayPane pane;

        /// <summary>
        /// Initializes a new instance of the <see cref="OverlayPaneEventArgs"/> class.
        /// </summary>
        /// <param name="view">The <see cref="IEditorView"/> the event pertains to.</param>
        /// <param name="pane">The overlay pane the event pertains to.</param>
        /// <exception cref="ArgumentNullException"><paramref name="pane"/> is <see langword="null"/>.</exception>
		public OverlayPaneEventArgs(IEditorView view, IOverlayPane pane) : base(view) {
			// Rejecting null here means Pane is never null on a constructed instance, so handlers
			// can use it without a check.
			if (pane == null) throw new ArgumentNullException("pane");
			this.Pane = pane;
		}

        /// <summary>
        /// Gets the overlay pane the event pertains to.
        /// </summary>
        public IOverlayPane Pane {
            get { return this.pane; }
            // The setter is private, so the pane is fixed for the life of the event data and only
            // the constructor assigns it.
            private set { this.pane = value; }
        }
    }
}
