using System;
using System.ComponentModel;
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using Padding = QuaneniaSoftware.UI.WinForms.Drawing.Padding;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Represents a view that lays out and draws the text of a snapshot in lines, such as an editor view or a printer view.
	/// </summary>
	public interface ITextView : INotifyPropertyChanged {

		/// <summary>
		/// Occurs when the view is closed.
		/// </summary>
		event EventHandler Closed;

		/// <summary>
		/// Occurs when the view's margins are destroyed.
		/// </summary>
		event EventHandler MarginsDestroyed;

		/// <summary>
		/// Occurs when the view asks for its scroll bars to be updated.
		/// </summary>
		event EventHandler ScrollBarUpdateRequested;

		/// <summary>
		/// Occurs after the text area is laid out.
		/// </summary>
		event EventHandler<TextViewTextAreaLayoutEventArgs> TextAreaLayout;

		/// <summary>
		/// Gets the view's <see cref="ICollapsedRegionManager"/>.
		/// </summary>
		/// <value>The <see cref="ICollapsedRegionManager"/>.</value>
		ICollapsedRegionManager CollapsedRegionManager { get; }

		/// <summary>
		/// Gets the snapshot that the view shows.
		/// </summary>
		/// <value>The current <see cref="ITextSnapshot"/>.</value>
		ITextSnapshot CurrentSnapshot { get; }

		/// <summary>
		/// Gets the default background color of the text area.
		/// </summary>
		/// <value>The default background color.</value>
		Color DefaultBackgroundColor { get; }

		/// <summary>
		/// Gets the width of a character in the default font.
		/// </summary>
		/// <value>The width of a character.</value>
		int DefaultCharacterWidth { get; }

		/// <summary>
		/// Gets the default font family name.
		/// </summary>
		/// <value>The default font family name.</value>
		string DefaultFontFamilyName { get; }

		/// <summary>
		/// Gets the default font size in points.
		/// </summary>
		/// <value>The default font size.</value>
		float DefaultFontSize { get; }

		/// <summary>
		/// Gets the default font style.
		/// </summary>
		/// <value>A <see cref="FontStyles"/>.</value>
		FontStyles DefaultFontStyle { get; }

		/// <summary>
		/// Gets the default font weight.
		/// </summary>
		/// <value>A <see cref="FontWeights"/>.</value>
		FontWeights DefaultFontWeight { get; }

		/// <summary>
		/// Gets the default foreground color of text.
		/// </summary>
		/// <value>The default foreground color.</value>
		Color DefaultForegroundColor { get; }

		/// <summary>
		/// Gets the height of a line in the default font.
		/// </summary>
		/// <value>The height of a line.</value>
		int DefaultLineHeight { get; }

		/// <summary>
		/// Gets the width of a space in the default font.
		/// </summary>
		/// <value>The width of a space.</value>
		int DefaultSpaceWidth { get; }

		/// <summary>
		/// Gets the <see cref="IHighlightingStyleRegistry"/> that styles the view's text.
		/// </summary>
		/// <value>The <see cref="IHighlightingStyleRegistry"/>.</value>
		IHighlightingStyleRegistry HighlightingStyleRegistry { get; }

		/// <summary>
		/// Gets whether the default background color is light.
		/// </summary>
		/// <value><c>true</c> if the default background color is light; otherwise, <c>false</c>.</value>
		bool IsDefaultBackgroundColorLight { get; }

		/// <summary>
		/// Gets whether whitespace is drawn visibly.
		/// </summary>
		/// <value><c>true</c> if whitespace is visible; otherwise, <c>false</c>.</value>
		bool IsWhitespaceVisible { get; }

		/// <summary>
		/// Gets the properties that extensions attach to the view.
		/// </summary>
		/// <value>A <see cref="PropertyDictionary"/>.</value>
		PropertyDictionary Properties { get; }

		/// <summary>
		/// Gets the view's scroll state.
		/// </summary>
		/// <value>A <see cref="TextViewScrollState"/>.</value>
		TextViewScrollState ScrollState { get; }

		/// <summary>
		/// Gets the <see cref="SyntaxEditor"/> that owns the view.
		/// </summary>
		/// <value>The <see cref="SyntaxEditor"/>.</value>
		SyntaxEditor SyntaxEditor { get; }

		/// <summary>
		/// Gets the padding around the text area.
		/// </summary>
		/// <value>The padding.</value>
		Padding TextAreaPadding { get; }

		/// <summary>
		/// Gets the size of the text area.
		/// </summary>
		/// <value>The size of the text area.</value>
		Size TextAreaSize { get; }

		/// <summary>
		/// Gets the bounds of the text area's viewport, in text area coordinates.
		/// </summary>
		/// <value>The viewport bounds.</value>
		Rectangle TextAreaViewportBounds { get; }

		/// <summary>
		/// Gets the unique identifier of the view.
		/// </summary>
		/// <value>The unique identifier.</value>
		Guid UniqueId { get; }

		/// <summary>
		/// Gets the view lines that are visible.
		/// </summary>
		/// <value>An <see cref="ITextViewLineCollection"/>.</value>
		ITextViewLineCollection VisibleViewLines { get; }

		/// <summary>
		/// Gets the element that shows the view.
		/// </summary>
		/// <value>An <see cref="IUIElement"/>.</value>
		IUIElement VisualElement { get; }

		/// <summary>
		/// Gets the zoom level in percent.
		/// </summary>
		/// <value>The zoom level.</value>
		int ZoomLevel { get; }

		/// <summary>
		/// Creates a tag aggregator for the tags of a type on the view's document.
		/// </summary>
		/// <typeparam name="T">The type of tag.</typeparam>
		/// <returns>An <see cref="ITagAggregator{T}"/>.</returns>
		ITagAggregator<T> CreateTagAggregator<T>() where T : ITag;

		/// <summary>
		/// Returns the adornment layer of a definition.
		/// </summary>
		/// <param name="layerDefinition">The <see cref="AdornmentLayerDefinition"/>.</param>
		/// <returns>The <see cref="IAdornmentLayer"/>.</returns>
		IAdornmentLayer GetAdornmentLayer(AdornmentLayerDefinition layerDefinition);

		/// <summary>
		/// Returns the view line that holds an offset.
		/// </summary>
		/// <param name="offset">The offset.</param>
		/// <returns>The <see cref="ITextViewLine"/>.</returns>
		ITextViewLine GetViewLine(int offset);

		/// <summary>
		/// Returns the view line that holds an offset, with an affinity for the line ending at the offset or the one starting at it.
		/// </summary>
		/// <param name="offset">The offset.</param>
		/// <param name="hasFarAffinity">Whether an offset between two lines belongs to the later one.</param>
		/// <returns>The <see cref="ITextViewLine"/>.</returns>
		ITextViewLine GetViewLine(int offset, bool hasFarAffinity);

		/// <summary>
		/// Returns the view line that holds a position.
		/// </summary>
		/// <param name="position">The <see cref="TextPosition"/>.</param>
		/// <returns>The <see cref="ITextViewLine"/>.</returns>
		ITextViewLine GetViewLine(TextPosition position);

		/// <summary>
		/// Returns the view line a number of lines above or below another.
		/// </summary>
		/// <param name="viewLine">The view line to start from.</param>
		/// <param name="lineDelta">The number of lines, negative for up.</param>
		/// <returns>The <see cref="ITextViewLine"/>.</returns>
		ITextViewLine GetViewLine(ITextViewLine viewLine, int lineDelta);

		/// <summary>
		/// Returns the view line a number of lines above or below another.
		/// </summary>
		/// <param name="viewLine">The view line to start from.</param>
		/// <param name="lineDelta">The number of lines, negative for up.</param>
		/// <param name="forceVirtualSpace">Whether lines past the end of the document are made.</param>
		/// <returns>The <see cref="ITextViewLine"/>.</returns>
		ITextViewLine GetViewLine(ITextViewLine viewLine, int lineDelta, bool forceVirtualSpace);

		/// <summary>
		/// Asks for the view to be drawn again.
		/// </summary>
		void InvalidateRender();

		/// <summary>
		/// Returns the position of an offset in the current snapshot.
		/// </summary>
		/// <param name="offset">The offset.</param>
		/// <returns>The <see cref="TextPosition"/>.</returns>
		TextPosition OffsetToPosition(int offset);

		/// <summary>
		/// Lays the view out now.
		/// </summary>
		void PerformLayout();

		/// <summary>
		/// Returns the offset of a position in the current snapshot.
		/// </summary>
		/// <param name="position">The <see cref="TextPosition"/>.</param>
		/// <returns>The offset.</returns>
		int PositionToOffset(TextPosition position);

		/// <summary>
		/// Turns bounds in text area coordinates into view coordinates.
		/// </summary>
		/// <param name="bounds">The bounds.</param>
		/// <returns>The bounds in view coordinates.</returns>
		Rectangle TransformFromTextArea(Rectangle bounds);

		/// <summary>
		/// Turns a location in text area coordinates into view coordinates.
		/// </summary>
		/// <param name="location">The location.</param>
		/// <returns>The location in view coordinates.</returns>
		Point TransformFromTextArea(Point location);

		/// <summary>
		/// Turns bounds in view coordinates into text area coordinates.
		/// </summary>
		/// <param name="bounds">The bounds.</param>
		/// <returns>The bounds in text area coordinates.</returns>
		Rectangle TransformToTextArea(Rectangle bounds);

		/// <summary>
		/// Turns a location in view coordinates into text area coordinates.
		/// </summary>
		/// <param name="location">The location.</param>
		/// <returns>The location in text area coordinates.</returns>
		Point TransformToTextArea(Point location);

	}

}
