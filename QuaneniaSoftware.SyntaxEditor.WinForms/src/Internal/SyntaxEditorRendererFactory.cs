/*
 * Chooses an editor renderer from the global color scheme's base type and keeps an internal static
 * slot for a shared factory instance. Each new factory runs RuntimeInitializer.Initialize in its
 * constructor, so that call happens before any renderer can be created from it. The two static
 * accessors only read defaultInstance, which starts null.
 */
using System.Diagnostics.CodeAnalysis;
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
  
  internal class SyntaxEditorRendererFactory : IUIRendererFactory {
    
    internal static SyntaxEditorRendererFactory defaultInstance = null;
    
    IUIRenderer QuaneniaSoftware.UI.WinForms.Controls.IUIRendererFactory.CreateRenderer() {
      // The modern light and dark schemes get the Metro renderer in their colors (as in SyntaxEditorRendererFactory.2.cs)
      QuaneniaSoftware.UI.WinForms.Drawing.IWindowsColorScheme colorScheme = UIRendererManager.ColorScheme;
      // Only the two exact VsModern values match. Every other type gets a plain renderer whose
      // parameterless constructor uses WindowsColorScheme.WindowsDefault, not the current scheme.
      switch (colorScheme.BaseColorSchemeType) {
        case QuaneniaSoftware.UI.WinForms.Drawing.WindowsColorSchemeType.VsModernLight:
        case QuaneniaSoftware.UI.WinForms.Drawing.WindowsColorSchemeType.VsModernDark:
          return new MetroSyntaxEditorRenderer(colorScheme);
        default:
          return new QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.SyntaxEditorRenderer();
      }
    }
    
    public SyntaxEditorRendererFactory() {
      RuntimeInitializer.Initialize();
    }
    
    internal static bool HasNoDefaultInstance() {
      return defaultInstance == null;
    }
    
    internal static SyntaxEditorRendererFactory GetDefaultInstance() {
      return defaultInstance;
    }
  }
}
