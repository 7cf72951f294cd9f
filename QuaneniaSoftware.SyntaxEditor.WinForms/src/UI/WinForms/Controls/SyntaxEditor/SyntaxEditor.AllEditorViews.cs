/*
 * Lazily yields the editor views of this control's current document, as a private helper within
 * the partial SyntaxEditor class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {
  /// <summary>
  /// Represents a control that provides powerful source code editing functionality.
  /// </summary>
  [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
  public partial class SyntaxEditor : UIControl, INotifyPropertyChanged, IWeakEventListener {

    #region Private Properties

    /// <summary>
    /// Returns an enumerator for all <see cref="EditorView"/> instances.
    /// </summary>
    private IEnumerable<EditorView> AllEditorViews {
      // As an iterator, the document field is read only when enumeration starts, not when the
      // property is read.
      get {
        // With no document the sequence is empty, never null.
        if (document != null) {
          var editorViews = document.EditorViews;
          // Count is re-read on each pass and views are fetched by index, so views added or
          // removed while a caller iterates change which ones are yielded.
          for (int i = 0; i < editorViews.Count; ++i)
            yield return editorViews[i];
        }
      }
    }

    #endregion
  }
}
