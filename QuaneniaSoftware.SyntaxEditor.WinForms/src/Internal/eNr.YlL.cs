/*
 * Holds a text range together with the highlighting style drawn over it. The constructor runs
 * assembly initialization, rejects a null style, then stores both values through private setters,
 * so callers can only replace the range by moving it with ShiftOffsets. A static default instance
 * is shared across the class and read through two static accessors.
 */
using System;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Searching;
using QuaneniaSoftware.Text.Tagging;

namespace QuaneniaSoftware.Internal {
  using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
  
  /// <summary>
  /// Pairs a text range with the highlighting style to draw over it; the style is never null.
  /// </summary>
  internal class StyledTextRange {
    
    private IHighlightingStyle style;
    
    private TextRange textRange;
    
    private static StyledTextRange defaultInstance = null;
    
    public StyledTextRange(TextRange textRange, IHighlightingStyle highlightingStyle) {
      // Initialization runs before the null check, so it happens even when the constructor then
      // throws.
      AssemblyInitializer.Initialize();
      if ((highlightingStyle == null)) {
        throw new ArgumentNullException(EncodedStrings.Get(33486));
      }
      // Only the style is checked, so the range is stored exactly as given.
      this.SetTextRange(textRange);
      this.SetStyle(highlightingStyle);
    }
    
    public IHighlightingStyle GetStyle() {
      return this.style;
    }
    
    private void SetStyle(IHighlightingStyle value) {
      this.style = value;
    }
    
    public TextRange GetTextRange() {
      return this.textRange;
    }
    
    private void SetTextRange(TextRange value) {
      this.textRange = value;
    }
    
    /// <summary>
    /// A negative offset moves the range toward the document start; the stored range is replaced by
    /// a newly built TextRange.
    /// </summary>
    public void ShiftOffsets(Int32 offset) {
      // Moves both ends by the same signed amount, so the length is unchanged; for example 10..15
      // shifted by 3 becomes 13..18.
      this.SetTextRange(new TextRange((this.GetTextRange().StartOffset + offset), (this.GetTextRange().EndOffset + offset)));
    }
    
    /// <summary>
    /// When this is true, GetDefaultInstance returns null.
    /// </summary>
    internal static bool HasNoDefaultInstance() {
      return defaultInstance == null;
    }
    
    internal static StyledTextRange GetDefaultInstance() {
      return defaultInstance;
    }
  }
}
