#define CODE_ANALYSIS
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Text;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

namespace QuaneniaSoftware.Internal {
  /// <summary>
  /// Resolves everything under one point in the constructor; only Offset and ViewLine are computed
  /// lazily, on first read, from Position and Snapshot.
  /// </summary>
  internal class HitTestResult : IHitTestResult {
    /// <summary>
    /// -1 doubles as "not computed yet" and "outside the buffer", so an offset that resolves to -1
    /// is recomputed on every read of Offset.
    /// </summary>
    private int offset = -1;
    private ITextViewLine viewLine;
    private TagSnapshotRange<IIntraTextSpacerTag> intraTextSpacerTag;
    private Point location;
    private TextPosition position;
    private ITextSnapshot snapshot;
    private SyntaxEditor syntaxEditor;
    private Point textAreaLocation;
    private HitTestResultType type;
    private IEditorView view;
    private IEditorViewMargin viewMargin;
    private IUIElement visualElement;

    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    public HitTestResult(SyntaxEditor syntaxEditor, Point location, bool isMouseCaptured) {
      if (syntaxEditor == null) throw new ArgumentNullException("syntaxEditor");
      SyntaxEditor = syntaxEditor;
      Location = location;
      // Other stays the type unless a later step classifies the point, and the scroll bar and
      // splitter search runs only while it is still Other.
      Type = HitTestResultType.Other;
      Position = TextPosition.Empty;

      Point textAreaPoint = Point.Empty;
      IEnumerable<EditorView> editorViews = syntaxEditor.LayoutManager?.Views;
      if (editorViews != null) {
        try {
          foreach (EditorView candidateView in editorViews) {
            // Views whose visual element is not under this editor are skipped, so the point is
            // never transformed against an unrelated tree.
            if (((ILogicalTreeNode)candidateView.VisualElement).IsDescendantOf((ILogicalTreeNode)syntaxEditor)) {
              // textAreaPoint keeps the value for the last view tested; after the loop it is only
              // meaningful when View was set.
              textAreaPoint = syntaxEditor.GetTransformationTo(candidateView.VisualElement).Transform(location);
              if (HitTest(candidateView.VisualElement, textAreaPoint)) {
                View = candidateView;
                break;
              }
            }
          }
        }
        catch (InvalidOperationException) {
        }
      }

      // While the mouse is captured only View is resolved; Snapshot, Position, margin and Type
      // stay at their defaults, so Type remains Other.
      if (isMouseCaptured)
        return;

      if (View != null) {
        Snapshot = View.CurrentSnapshot;
        // The first visible margin containing the point wins; margins are not exclusive of the
        // text area test below, which can overwrite VisualElement and Type.
        foreach (IEditorViewMargin margin in View.Margins) {
          if (margin.VisualElement == null) continue;
          if (margin.VisualElement.Visibility != Visibility.Visible) continue;

          Point pointInMargin = View.VisualElement.GetTransformationTo(margin.VisualElement).Transform(textAreaPoint);

          if (HitTest(margin.VisualElement, pointInMargin)) {
            Type = HitTestResultType.ViewMargin;
            ViewMargin = margin;
            VisualElement = margin.VisualElement;
            break;
          }
        }

        // Position and line tests below work in text area coordinates, not in the view's own
        // coordinates held by textAreaPoint.
        TextAreaLocation = ((ITextView)View).TransformToTextArea(textAreaPoint);

        Position = View.LocationToPosition(TextAreaLocation, LocationToPositionAlgorithm.Absolute);

        // Absolute only succeeds over an actual character; Block falls back to the nearest
        // position, so gotExactPosition separates the two cases for typing.
        bool gotExactPosition = true;
        if (Position.IsEmpty) {
          Position = View.LocationToPosition(TextAreaLocation, LocationToPositionAlgorithm.Block);
          gotExactPosition = false;
        }

        // Checked with textAreaPoint, not TextAreaLocation, because the viewport bounds are in the
        // view's coordinate space.
        if (View.TextAreaViewportBounds.Contains(textAreaPoint)) {
          VisualElement = View.VisualElement;

          if (gotExactPosition) {
            Type = HitTestResultType.ViewTextAreaOverCharacter;
            // ViewLine is computed lazily from Position, which was just set, so its cache fills
            // here.
            ITextViewLine vLine = ViewLine;
            if (vLine != null) {
              Rectangle lineRectangle = vLine.TextBounds;
              // A point above or below the line's text bounds but still inside the line lies in
              // inter-line spacing, even with an exact position.
              if (TextAreaLocation.Y < lineRectangle.Top)
                Type = HitTestResultType.ViewTextAreaOverIntraLineSpacer;
              else if (TextAreaLocation.Y >= lineRectangle.Bottom)
                Type = HitTestResultType.ViewTextAreaOverIntraLineSpacer;
              else {
                // -1 means no character under the X coordinate, so no spacer tag lookup is
                // attempted.
                int characterIndex = vLine.LocationToCharacterIndex(TextAreaLocation.X, LocationToPositionAlgorithm.Absolute);
                if (characterIndex != -1) {
                  IntraTextSpacerTag = vLine.GetIntraTextSpacerTag(characterIndex);
                  if (IntraTextSpacerTag != null)
                    Type = HitTestResultType.ViewTextAreaOverIntraTextSpacer;
                }
              }
            }
          } else {
            // Without an exact position the line is looked up by Y alone, so the point may be past
            // line end or in empty space.
            ITextViewLine lineAtLocation = View.GetViewLine(TextAreaLocation.Y, LocationToPositionAlgorithm.Absolute);
            // Null means the point lies below all lines or otherwise outside any view line.
            if (lineAtLocation == null)
              Type = HitTestResultType.ViewTextArea;
            else {
              Rectangle lineRectangle = lineAtLocation.TextBounds;
              if (TextAreaLocation.Y < lineRectangle.Top)
                Type = HitTestResultType.ViewTextAreaOverIntraLineSpacer;
              else if (TextAreaLocation.Y < lineRectangle.Bottom)
                Type = HitTestResultType.ViewTextAreaOverLine;
              else
                Type = HitTestResultType.ViewTextAreaOverIntraLineSpacer;
            }
          }
        }
      } else {
        // No view was hit, but a snapshot is still recorded so Offset and GetReader can work
        // against the active view.
        IEditorView editorView = syntaxEditor.ActiveView;
        if (editorView != null)
          Snapshot = editorView.CurrentSnapshot;
      }

      if (Type == HitTestResultType.Other) {
        // The search starts at the editor with the original Location, not the view point, because
        // scroll bars and splitters are outside the text area.
        SearchForChild(typeof(ScrollBar), typeof(EditorViewSplitter), typeof(ScrollBarBlock), typeof(ScrollBarSplitter));
        if (VisualElement != null) {
          if (VisualElement is ScrollBar)
            Type = HitTestResultType.ViewScrollBar;
          else if (VisualElement is EditorViewSplitter)
            Type = HitTestResultType.Splitter;
          else if (VisualElement is ScrollBarBlock)
            Type = HitTestResultType.ViewScrollBarBlock;
          else if (VisualElement is ScrollBarSplitter)
            Type = HitTestResultType.ViewScrollBarSplitter;
        }
      }
    }

    /// <summary>
    /// Returns whether the specified location lies within the bounds of the specified visual element.
    /// </summary>
    /// <param name="element">The visual element to examine.</param>
    /// <param name="location">The location, relative to <paramref name="element"/>.</param>
    /// <returns><see langword="true"/> if the location is within the element's bounds; otherwise, <see langword="false"/>.</returns>
    internal static bool HitTest(IUIElement element, Point location) {
      if (element == null) throw new ArgumentNullException("element");
      // Bounds start at 0,0 because location is already relative to the element.
      Rectangle bounds = new Rectangle(0, 0, element.ActualWidth, element.ActualHeight);
      return bounds.Contains(location);
    }

    /// <summary>
    /// Retrieves an enumerable reader for reading the range.
    /// </summary>
    /// <returns>An <see cref="ITextSnapshotReader"/>.</returns>
    /// <remarks>The reader implements <see cref="IDisposable"/> so it should be used within a "using" statement.</remarks>
    public ITextSnapshotReader GetReader() {
      int offset = Offset;
      if (Snapshot != null) {
        // Offset may equal Snapshot.Length so a reader can be placed after the last character; -1
        // and larger values return null.
        if ((offset >= 0) && (offset <= Snapshot.Length))
          return Snapshot.GetReader(offset);
      }
      return null;
    }

    /// <summary>
    /// Gets the intra-text spacer tag over which the mouse is.
    /// </summary>
    /// <value>An <see cref="ITag"/>.</value>
    public TagSnapshotRange<IIntraTextSpacerTag> IntraTextSpacerTag {
      get => intraTextSpacerTag;
      private set => intraTextSpacerTag = value;
    }

    /// <summary>
    /// Gets the location.
    /// </summary>
    /// <value>The location.</value>
    public Point Location {
      get => location;
      private set => location = value;
    }

    /// <summary>
    /// Gets the zero-based character offset of the location or <c>-1</c> to indicate the position
    /// is outside the text buffer.
    /// </summary>
    /// <value>An <see cref="System.Int32"/>.</value>
    /// <remarks>
    /// The offset can correspond to an existing character's position or the position after the last character.
    /// </remarks>
    public int Offset {
      get {
        // Cached on first success; Position never changes after construction, so the cached offset
        // stays consistent with it.
        if ((offset == -1) && (Snapshot != null)) {
          if (!Position.IsEmpty)
            offset = Snapshot.PositionToOffset(Position);
        }
        return offset;
      }
    }

    /// <summary>
    /// Gets the position.
    /// </summary>
    /// <value>A <see cref="TextPosition"/>.</value>
    public TextPosition Position {
      get => position;
      private set => position = value;
    }

    /// <summary>
    /// Gets the snapshot over which the mouse is.
    /// </summary>
    /// <value>An <see cref="ITextSnapshot"/>.</value>
    public ITextSnapshot Snapshot {
      get => snapshot;
      private set => snapshot = value;
    }

    /// <summary>
    /// Gets the syntax editor.
    /// </summary>
    /// <value>A <see cref="SyntaxEditor"/>.</value>
    public SyntaxEditor SyntaxEditor {
      get => syntaxEditor;
      private set => syntaxEditor = value;
    }

    /// <summary>
    /// Gets the location in the <see cref="IEditorView"/>'s text area.
    /// </summary>
    /// <value>The location in the <see cref="IEditorView"/>'s text area.</value>
    public Point TextAreaLocation {
      get => textAreaLocation;
      private set => textAreaLocation = value;
    }

    /// <summary>
    /// Returns a description of this hit test result.
    /// </summary>
    /// <returns>
    /// A <see cref="T:System.String"/> describing the hit test result.
    /// </returns>
    public override string ToString() {
      StringBuilder str = new StringBuilder();
      str.AppendFormat(System.Globalization.CultureInfo.CurrentCulture, "[{0}]", Type);

      switch (Type) {
        case HitTestResultType.ViewTextAreaOverCharacter:
          // GetReader can return null, for example with no snapshot; this case assumes the
          // character type always came with a valid offset.
          ITextSnapshotReader reader = GetReader();
          string character;

          switch (reader.Character) {
            case '\n':
              character = "\\n";
              break;
            case '\t':
              character = "\\t";
              break;
            case '\0':
              character = "null";
              break;
            default:
              // Other control characters besides newline, tab and null are written as is.
              character = reader.Character.ToString();
              break;
          }

          str.AppendFormat(System.Globalization.CultureInfo.CurrentCulture, "  Ln {0}, Col {1}, Pos {2} '{3}'", Position.Line, Position.Character,
            reader.Offset, character);

          // If at a token, display its key
          IToken token = reader.Token;
          if (token != null)
            str.AppendFormat(System.Globalization.CultureInfo.CurrentCulture, " \t- Token Key = \"{0}\"", !string.IsNullOrEmpty(token.Key) ? token.Key : token.Id.ToString(System.Globalization.CultureInfo.InvariantCulture));
          break;

        case HitTestResultType.ViewMargin:
          IEditorViewMargin margin = ViewMargin;
          if (margin != null)
            str.AppendFormat(System.Globalization.CultureInfo.CurrentCulture, "  Margin Key = \"{0}\"", margin.Key);
          break;
      }

      // A trailing newline lets successive results be appended into one log.
      str.Append(Environment.NewLine);

      return str.ToString();
    }

    /// <summary>
    /// Gets the type of the hit test result.
    /// </summary>
    /// <value>A <see cref="HitTestResultType"/>.</value>
    public HitTestResultType Type {
      get => type;
      private set => type = value;
    }

    /// <summary>
    /// Gets the view.
    /// </summary>
    /// <value>The view.</value>
    public IEditorView View {
      get => view;
      private set => view = value;
    }

    /// <summary>
    /// Gets the view line.
    /// </summary>
    /// <value>The view line.</value>
    public ITextViewLine ViewLine {
      get {
        // Stays null when Position is empty; the lookup then repeats on each read.
        if ((viewLine == null) && (View != null)) {
          TextPosition position = Position;
          if (!position.IsEmpty)
            viewLine = ((ITextView)View).GetViewLine(Position);
        }
        return viewLine;
      }
    }

    /// <summary>
    /// Gets the view margin.
    /// </summary>
    /// <value>The view margin.</value>
    public IEditorViewMargin ViewMargin {
      get => viewMargin;
      private set => viewMargin = value;
    }

    /// <summary>
    /// Gets the visual element over which the mouse is.
    /// </summary>
    /// <value>The visual element.</value>
    public IUIElement VisualElement {
      get => visualElement;
      private set => visualElement = value;
    }

    internal void SearchForChild(params Type[] allowedTypes) {
      if ((allowedTypes == null) || (allowedTypes.Length == 0))
        return;

      SearchForChild(allowedTypes, syntaxEditor, Location);
    }

    /// <summary>
    /// Given an array of allowed <see cref="Type"/> instances, this method recursively searches the range of visual children
    /// of the specified objects for a visual element and location within the visual element that fall within the allowable arrays.
    /// </summary>
    /// <param name="allowedTypes">An array of valid <see cref="Type"/> instances.</param>
    /// <param name="parentVisualElement">The visual element that is used as a starting point for the search.</param>
    /// <param name="parentTransformedLocation">The <see cref="Point"/> that is relative to the <paramref name="parentVisualElement"/> transformation.</param>
    /// <returns>Returns <see langword="true"/> if a child visual element corresponding to one of <paramref name="allowedTypes"/> is found.</returns>
    private bool SearchForChild(Type[] allowedTypes, IUIElement parentVisualElement, Point parentTransformedLocation) {
      if (parentVisualElement == null) return false;

      // Matching uses the exact runtime type, so subclasses of the allowed types are not found.
      if (Array.IndexOf(allowedTypes, parentVisualElement.GetType()) != -1) {
        VisualElement = parentVisualElement;
        return true;
      }

      if (parentVisualElement.Children != null) {
        int childCount = parentVisualElement.Children.Count;
        // Children are tried in collection order and the first containing match wins, so
        // overlapping children favour the earlier one.
        for (int index = 0; index < childCount; index++) {
          IUIElement child = parentVisualElement.Children[index] as IUIElement;
          if (child == null) continue;

          // Each level transforms the point into the child's space so the bounds test can start at
          // 0,0.
          Point childTransformedLocation = parentVisualElement.GetTransformationTo(child).Transform(parentTransformedLocation);
          Rectangle childRect = new Rectangle(0, 0, child.ActualWidth, child.ActualHeight);
          if (!childRect.Contains(childTransformedLocation)) continue;

          if (SearchForChild(allowedTypes, child, childTransformedLocation)) return true;
        }
      }

      return false;
    }
  }

}
