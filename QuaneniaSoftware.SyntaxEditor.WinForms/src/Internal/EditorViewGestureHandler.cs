using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Scrolls an editor view as a touch pan gesture moves over it.
	/// </summary>
	internal class EditorViewGestureHandler
	{
		private readonly EditorView view;
		private Point lastLocation;

		/// <summary>
		/// Initializes a new instance of the <see cref="EditorViewGestureHandler"/> class.
		/// </summary>
		/// <param name="view">The view that the gestures move.</param>
		public EditorViewGestureHandler(EditorView view)
		{
			this.view = view;
		}

		/// <summary>
		/// Processes a point of a gesture: a pan scrolls the view by the distance the gesture moved since its last point.
		/// </summary>
		/// <param name="location">The point, in the editor's client coordinates.</param>
		/// <param name="gestureInfo">The gesture.</param>
		public void ProcessGesture(Point location, NativeMethods.GestureInfo gestureInfo)
		{
			if (gestureInfo.IsPan && !gestureInfo.IsBegin)
				view.Scroller.ScrollByPixels(lastLocation.X - location.X, lastLocation.Y - location.Y);
			lastLocation = location;
		}
	}
}
