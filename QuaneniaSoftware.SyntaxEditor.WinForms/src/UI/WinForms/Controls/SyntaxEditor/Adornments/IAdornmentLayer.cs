using System.Collections.Generic;
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments {

	/// <summary>
	/// Represents a layer of a text view that holds adornments, drawn in the order its <see cref="AdornmentLayerDefinition"/> gives.
	/// </summary>
	public interface IAdornmentLayer {

		/// <summary>
		/// Gets the adornments in the layer.
		/// </summary>
		/// <value>The adornments.</value>
		IEnumerable<IAdornment> Adornments { get; }

		/// <summary>
		/// Gets the definition of the layer.
		/// </summary>
		/// <value>The <see cref="AdornmentLayerDefinition"/>.</value>
		AdornmentLayerDefinition Definition { get; }

		/// <summary>
		/// Gets the view that owns the layer.
		/// </summary>
		/// <value>The <see cref="ITextView"/>.</value>
		ITextView View { get; }

		/// <summary>
		/// Adds an adornment that shows a visual element.
		/// </summary>
		/// <param name="reason">Why the adornment is added.</param>
		/// <param name="element">The visual element.</param>
		/// <param name="location">The location, relative to the unscrolled text area.</param>
		/// <param name="tag">The data to attach to the adornment.</param>
		/// <returns>The new <see cref="IAdornment"/>.</returns>
		IAdornment AddAdornment(AdornmentChangeReason reason, IUIElement element, Point location, object tag);

		/// <summary>
		/// Adds an adornment that shows a visual element and belongs to a view line.
		/// </summary>
		/// <param name="reason">Why the adornment is added.</param>
		/// <param name="element">The visual element.</param>
		/// <param name="location">The location, relative to the unscrolled text area.</param>
		/// <param name="tag">The data to attach to the adornment.</param>
		/// <param name="viewLine">The view line, or <c>null</c>.</param>
		/// <returns>The new <see cref="IAdornment"/>.</returns>
		IAdornment AddAdornment(AdornmentChangeReason reason, IUIElement element, Point location, object tag, ITextViewLine viewLine);

		/// <summary>
		/// Adds an adornment that a callback draws.
		/// </summary>
		/// <param name="reason">Why the adornment is added.</param>
		/// <param name="callback">The callback that draws the adornment.</param>
		/// <param name="bounds">The bounds, relative to the unscrolled text area.</param>
		/// <param name="tag">The data to attach to the adornment.</param>
		/// <param name="viewLine">The view line, or <c>null</c>.</param>
		/// <returns>The new <see cref="IAdornment"/>.</returns>
		IAdornment AddAdornment(AdornmentChangeReason reason, DrawAdornmentCallback callback, Rectangle bounds, object tag, ITextViewLine viewLine);

		/// <summary>
		/// Adds an adornment that a callback draws and that covers a range of text.
		/// </summary>
		/// <param name="reason">Why the adornment is added.</param>
		/// <param name="callback">The callback that draws the adornment.</param>
		/// <param name="bounds">The bounds, relative to the unscrolled text area.</param>
		/// <param name="tag">The data to attach to the adornment.</param>
		/// <param name="viewLine">The view line, or <c>null</c>.</param>
		/// <param name="snapshotRange">The range of text that the adornment covers.</param>
		/// <param name="trackingMode">How the range follows text changes.</param>
		/// <returns>The new <see cref="IAdornment"/>.</returns>
		IAdornment AddAdornment(AdornmentChangeReason reason, DrawAdornmentCallback callback, Rectangle bounds, object tag, ITextViewLine viewLine, TextSnapshotRange snapshotRange, TextRangeTrackingModes trackingMode);

		/// <summary>
		/// Adds an adornment that a callback draws and that covers a range of text, with a callback called when it is removed.
		/// </summary>
		/// <param name="reason">Why the adornment is added.</param>
		/// <param name="callback">The callback that draws the adornment.</param>
		/// <param name="bounds">The bounds, relative to the unscrolled text area.</param>
		/// <param name="tag">The data to attach to the adornment.</param>
		/// <param name="viewLine">The view line, or <c>null</c>.</param>
		/// <param name="snapshotRange">The range of text that the adornment covers.</param>
		/// <param name="trackingMode">How the range follows text changes.</param>
		/// <param name="removedCallback">The callback called when the adornment is removed, or <c>null</c>.</param>
		/// <returns>The new <see cref="IAdornment"/>.</returns>
		IAdornment AddAdornment(AdornmentChangeReason reason, DrawAdornmentCallback callback, Rectangle bounds, object tag, ITextViewLine viewLine, TextSnapshotRange snapshotRange, TextRangeTrackingModes trackingMode, System.Action<IAdornment> removedCallback);

		/// <summary>
		/// Returns the adornments whose data is an object.
		/// </summary>
		/// <param name="tag">The data.</param>
		/// <returns>The adornments.</returns>
		IAdornment[] FindAdornments(object tag);

		/// <summary>
		/// Returns the adornments that match a predicate.
		/// </summary>
		/// <param name="predicate">The predicate.</param>
		/// <returns>The adornments.</returns>
		IAdornment[] FindAdornments(System.Func<IAdornment, bool> predicate);

		/// <summary>
		/// Removes an adornment.
		/// </summary>
		/// <param name="reason">Why the adornment is removed.</param>
		/// <param name="adornment">The adornment.</param>
		void RemoveAdornment(AdornmentChangeReason reason, IAdornment adornment);

		/// <summary>
		/// Removes adornments.
		/// </summary>
		/// <param name="reason">Why the adornments are removed.</param>
		/// <param name="adornments">The adornments.</param>
		void RemoveAdornments(AdornmentChangeReason reason, IEnumerable<IAdornment> adornments);

		/// <summary>
		/// Removes every adornment of the layer.
		/// </summary>
		/// <param name="reason">Why the adornments are removed.</param>
		void RemoveAllAdornments(AdornmentChangeReason reason);

	}

}
