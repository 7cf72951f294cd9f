using System;
using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

/// <summary>
/// Represents where a text view is scrolled to: a text position anchored at a vertical place in the view, with an offset,
/// and the horizontal scroll amount.
/// </summary>
public struct TextViewScrollState : IEquatable<TextViewScrollState> {
	/// <summary>
	/// Initializes a new instance of the <see cref="TextViewScrollState"/> structure.
	/// </summary>
	/// <param name="verticalAnchorTextPosition">The text position that the view is anchored at.</param>
	/// <param name="verticalAnchorPlacement">Where in the view the anchor's line is placed.</param>
	/// <param name="verticalAmountOffset">The vertical offset, in pixels, from that place.</param>
	/// <param name="horizontalAmount">The horizontal scroll amount in pixels.</param>
	public TextViewScrollState(TextPosition verticalAnchorTextPosition, TextViewVerticalAnchorPlacement verticalAnchorPlacement, int verticalAmountOffset, int horizontalAmount) {
		this.VerticalAnchorTextPosition = verticalAnchorTextPosition;
		this.VerticalAnchorPlacement = verticalAnchorPlacement;
		this.VerticalAmountOffset = verticalAmountOffset;
		this.HorizontalAmount = horizontalAmount;
		this.CanScrollPastDocumentEnd = false;
	}

	/// <summary>
	/// Gets or sets whether the view may scroll past the end of the document.
	/// </summary>
	/// <value><c>true</c> if the view may scroll past the end of the document; otherwise, <c>false</c>.</value>
	public bool CanScrollPastDocumentEnd { get; set; }

	/// <summary>
	/// Gets or sets the horizontal scroll amount in pixels.
	/// </summary>
	/// <value>The horizontal scroll amount.</value>
	public int HorizontalAmount { get; set; }

	/// <summary>
	/// Gets the vertical offset, in pixels, from the place of the anchor's line.
	/// </summary>
	/// <value>The vertical offset.</value>
	public int VerticalAmountOffset { get; set; }

	/// <summary>
	/// Gets where in the view the anchor's line is placed.
	/// </summary>
	/// <value>A <see cref="TextViewVerticalAnchorPlacement"/>.</value>
	public TextViewVerticalAnchorPlacement VerticalAnchorPlacement { get; set; }

	/// <summary>
	/// Gets the text position that the view is anchored at.
	/// </summary>
	/// <value>A <see cref="TextPosition"/>.</value>
	public TextPosition VerticalAnchorTextPosition { get; set; }

	/// <inheritdoc/>
	public bool Equals(TextViewScrollState other) => this.VerticalAnchorTextPosition == other.VerticalAnchorTextPosition && this.VerticalAnchorPlacement == other.VerticalAnchorPlacement
		&& this.VerticalAmountOffset == other.VerticalAmountOffset && this.HorizontalAmount == other.HorizontalAmount && this.CanScrollPastDocumentEnd == other.CanScrollPastDocumentEnd;

	/// <inheritdoc/>
	public override bool Equals(object obj) => obj is TextViewScrollState other && this.Equals(other);

	/// <inheritdoc/>
	public override int GetHashCode() => this.VerticalAnchorTextPosition.GetHashCode() ^ ((int)this.VerticalAnchorPlacement << 24) ^ (this.VerticalAmountOffset * 31) ^ (this.HorizontalAmount * 17);

	/// <summary>
	/// Returns whether two scroll states are equal.
	/// </summary>
	/// <param name="left">The first scroll state.</param>
	/// <param name="right">The second scroll state.</param>
	/// <returns><c>true</c> if the scroll states are equal; otherwise, <c>false</c>.</returns>
	public static bool operator ==(TextViewScrollState left, TextViewScrollState right) => left.Equals(right);

	/// <summary>
	/// Returns whether two scroll states differ.
	/// </summary>
	/// <param name="left">The first scroll state.</param>
	/// <param name="right">The second scroll state.</param>
	/// <returns><c>true</c> if the scroll states differ; otherwise, <c>false</c>.</returns>
	public static bool operator !=(TextViewScrollState left, TextViewScrollState right) => !left.Equals(right);
}
