using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {
  /// <summary>
  /// Represents a set of bounds rectangles, like a bounds for a one or more runs of text on a line including the largest bounds, including text properties.
  /// </summary>
  public struct TextBounds {

    /// <summary>
    /// Represents an empty <see cref="TextBounds"/>.
    /// </summary>
    private static TextBounds empty = new TextBounds(0, 0, -1, 0, false);

    /// <summary>
    /// A y of int.MaxValue marks the vertical position as unknown (see IsYValid), so Bottom and Top
    /// are meaningless in that state.
    /// </summary>
    private int height, width, x, y;
    private bool isRightToLeft;

    /// <summary>
    /// Initializes a new instance of the <see cref="TextBounds"/> structure.
    /// </summary>
    /// <param name="bounds">The source <see cref="Rectangle"/>.</param>
    /// <param name="isRightToLeft">A value indicating whether the text is right-to-left.</param>
    public TextBounds(Rectangle bounds, bool isRightToLeft) {
      // Copies the rectangle's values, so later changes to the source rectangle have no effect on
      // this instance.
      x = bounds.X;
      y = bounds.Y;
      width = bounds.Width;
      height = bounds.Height;
      this.isRightToLeft = isRightToLeft;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TextBounds"/> structure.
    /// </summary>
    /// <param name="x">The X screen coordinate.</param>
    /// <param name="y">The Y screen coordinate.</param>
    /// <param name="width">The width in pixels.</param>
    /// <param name="height">The height in pixels.</param>
    /// <param name="isRightToLeft">A value indicating whether the text is right-to-left.</param>
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "x")]
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "y")]
    public TextBounds(int x, int y, int width, int height, bool isRightToLeft) {
      this.x = x;
      this.y = y;
      this.width = width;
      this.height = height;
      this.isRightToLeft = isRightToLeft;
    }

    /// <summary>
    /// Gets the bottom-most Y screen coordinate.
    /// </summary>
    public int Bottom {
      get {
        // Plain int addition with no overflow check. For example, y=10 and height=16 give a Bottom
        // of 26.
        return y + height;
      }
    }

    /// <summary>
    /// Gets an empty <see cref="TextBounds"/>.
    /// </summary>
    public static TextBounds Empty {
      get {
        return empty;
      }
    }

    /// <summary>
    /// Determines whether the specified <see cref="Object"/>, is equal to this instance.
    /// </summary>
    /// <param name="obj">The <see cref="Object"/> to compare with this instance.</param>
    /// <returns>
    /// <see langword="true"/> if the specified <see cref="Object"/> is equal to this instance; otherwise, <see langword="false"/>.
    /// </returns>
    public override bool Equals(object obj) {
      // Two bounds with identical rectangles but different text direction are not equal.
      if (obj is TextBounds other) {
        return (this.x == other.x) &&
               (this.y == other.y) &&
               (this.width == other.width) &&
               (this.height == other.height) &&
               (this.isRightToLeft == other.isRightToLeft);
      }

      return false;
    }

    /// <summary>
    /// Returns a hash code for this instance.
    /// </summary>
    /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
    public override int GetHashCode() {
      // Direction is left out of the hash. Equal instances still hash alike, but left-to-right and
      // right-to-left copies of the same rectangle collide.
      return (x.GetHashCode() ^ y.GetHashCode() ^ width.GetHashCode() ^ height.GetHashCode());
    }

    /// <summary>
    /// Gets the height in pixels of the bounds.
    /// </summary>
    public int Height {
      get {
        return height;
      }
    }

    /// <summary>
    /// Gets a value indicating whether this <see cref="TextBounds"/> is empty.
    /// </summary>
    /// <value>
    /// <see langword="true"/> if this is empty; otherwise <see langword="false"/>.
    /// </value>
    public bool IsEmpty {
      get {
        // Only a negative width counts as empty, so a width of 0 is not empty.
        return (width < 0f);
      }
    }

    /// <summary>
    /// Gets a value indicating whether the text is left-to-right.
    /// </summary>
    /// <value>
    /// <see langword="true"/> if the text is left-to-right; otherwise, <see langword="false"/>.
    /// </value>
    public bool IsLeftToRight {
      get {
        return !isRightToLeft;
      }
    }

    /// <summary>
    /// Gets a value indicating whether the text is right-to-left.
    /// </summary>
    /// <value>
    /// <see langword="true"/> if the text is right-to-left; otherwise, <see langword="false"/>.
    /// </value>
    public bool IsRightToLeft {
      get {
        return isRightToLeft;
      }
    }

    /// <summary>
    /// Gets a value indicating whether the Y coordinates are valid.
    /// </summary>
    /// <value>
    /// <see langword="true"/> if Y coordinates are valid; otherwise, <see langword="false"/>.
    /// </value>
    public bool IsYValid {
      get {
        return (y != int.MaxValue);
      }
      // Setting true resets y to 0 rather than to any earlier coordinate. Setting false discards
      // the current y.
      internal set {
        if (value)
          y = 0;
        else
          y = int.MaxValue;
      }
    }

    /// <summary>
    /// Gets the left-most X screen coordinate.
    /// </summary>
    public int Left {
      get {
        return x;
      }
    }

    /// <summary>
    /// Gets a <see cref="Rectangle"/> that represents the current bounds.
    /// </summary>
    public Rectangle Rect {
      get {
        // Empty bounds map to Rectangle.Empty instead of a rectangle with a negative width.
        if (IsEmpty)
          return Rectangle.Empty;

        return new Rectangle(x, y, width, height);
      }
    }

    /// <summary>
    /// Gets the right-most X screen coordinate.
    /// </summary>
    public int Right {
      get {
        // For example, x=100 and width=40 give a Right of 140. This is the same for either text
        // direction.
        return (x + width);
      }
    }

    /// <summary>
    /// Gets the top-most Y screen coordinate.
    /// </summary>
    public int Top {
      get {
        return y;
      }
    }

    /// <summary>
    /// Returns a <see cref="String"/> that represents this instance.
    /// </summary>
    /// <returns>A <see cref="String"/> that represents this instance.</returns>
    public override string ToString() {
      // Delegates to Rect, so empty bounds print as Rectangle.Empty and direction is not shown.
      return Rect.ToString();
    }

    /// <summary>
    /// Gets the width in pixels of the bounds.
    /// </summary>
    public int Width {
      get {
        return width;
      }
    }

    /// <summary>
    /// Gets the X screen coordinate.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "X")]
    public int X {
      get {
        return x;
      }
    }

    /// <summary>
    /// Gets the y screen coordinate.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Y")]
    public int Y {
      get {
        return y;
      }
    }

    /// <summary>
    /// Determines whether two <see cref="TextBounds"/> instances are equal.
    /// </summary>
    /// <param name="left">The <see cref="TextBounds"/> that is located on the left.</param>
    /// <param name="right">The <see cref="TextBounds"/> that is located on the right.</param>
    /// <returns>
    /// A value indicating whether <paramref name="left"/> and <paramref name="right"/> are equal.
    /// </returns>
    public static bool operator ==(TextBounds left, TextBounds right) {
      // Delegates to Equals, so direction is included in the comparison and boxing occurs on each
      // call.
      return left.Equals(right);
    }

    /// <summary>
    /// Determines whether two <see cref="TextBounds"/> instances are not equal.
    /// </summary>
    /// <param name="left">The <see cref="TextBounds"/> that is located on the left.</param>
    /// <param name="right">The <see cref="TextBounds"/> that is located on the right.</param>
    /// <returns>
    /// A value indicating whether <paramref name="left"/> and <paramref name="right"/> are not equal.
    /// </returns>
    public static bool operator !=(TextBounds left, TextBounds right) {
      return !(left == right);
    }
  }
}
