/*
 * Names the design-time designers, collection editors and CodeDom serializers as string constants.
 * Such strings need no compile-time reference to the design assembly, and because they are const
 * they can serve as attribute arguments. The outer constants hold namespace-qualified type names.
 * The nested class repeats each one under the same member name, with the design assembly's name,
 * version, culture and public key token appended.
 */
namespace QuaneniaSoftware.Products.Bars {
/// <summary>
/// Const values are compiled into the code that uses them, so a changed string reaches another
/// assembly only once that assembly is rebuilt.
/// </summary>
public static class DesignerTypeNames {
#region Constants
/// <summary>
/// The names fall into three namespace groups: Serialization for CodeDom serializers, Editors for
/// collection editors and Designers for designers. The last segment of each name matches the member
/// name.
/// </summary>
public const string BarCommandCodeDomSerializer = "QuaneniaSoftware.Products.Bars.Design.Serialization.BarCommandCodeDomSerializer";
public const string BarCommandLinkCodeDomSerializer = "QuaneniaSoftware.Products.Bars.Design.Serialization.BarCommandLinkCodeDomSerializer";
public const string BarCommandLinkCollectionEditor = "QuaneniaSoftware.Products.Bars.Design.Editors.BarCommandLinkCollectionEditor";
public const string BarDockAreaDesigner = "QuaneniaSoftware.Products.Bars.Design.Designers.BarDockAreaDesigner";
public const string BarKeyboardShortcutCollectionEditor = "QuaneniaSoftware.Products.Bars.Design.Editors.BarKeyboardShortcutCollectionEditor";
public const string BarManagerDesigner = "QuaneniaSoftware.Products.Bars.Design.Designers.BarManagerDesigner";
public const string BarModeCollectionEditor = "QuaneniaSoftware.Products.Bars.Design.Editors.BarModeCollectionEditor";
public const string DockableToolBarCodeDomSerializer = "QuaneniaSoftware.Products.Bars.Design.Serialization.DockableToolBarCodeDomSerializer";
public const string DockableToolBarDesigner = "QuaneniaSoftware.Products.Bars.Design.Designers.DockableToolBarDesigner";
public const string PopupMenuCodeDomSerializer = "QuaneniaSoftware.Products.Bars.Design.Serialization.PopupMenuCodeDomSerializer";
public const string StatusBarDesigner = "QuaneniaSoftware.Products.Bars.Design.Designers.StatusBarDesigner";
public const string StatusBarPanelCollectionEditor = "QuaneniaSoftware.Products.Bars.Design.Editors.StatusBarPanelCollectionEditor";
public const string ToolBarDesigner = "QuaneniaSoftware.Products.Bars.Design.Designers.ToolBarDesigner";
#endregion 

/// <summary>
/// Each entry equals its outer counterpart followed by the design assembly's display name, so all
/// thirteen pairs must change together when a type is renamed or moved.
/// </summary>
public static class AssemblyQualified {
/// <summary>
/// Version and public key token pin the exact assembly identity, so a new design assembly version
/// means editing all thirteen strings.
/// </summary>
public const string BarCommandCodeDomSerializer = "QuaneniaSoftware.Products.Bars.Design.Serialization.BarCommandCodeDomSerializer, QuaneniaSoftware.Bars.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763";
public const string BarCommandLinkCodeDomSerializer = "QuaneniaSoftware.Products.Bars.Design.Serialization.BarCommandLinkCodeDomSerializer, QuaneniaSoftware.Bars.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763";
public const string BarCommandLinkCollectionEditor = "QuaneniaSoftware.Products.Bars.Design.Editors.BarCommandLinkCollectionEditor, QuaneniaSoftware.Bars.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763";
public const string BarDockAreaDesigner = "QuaneniaSoftware.Products.Bars.Design.Designers.BarDockAreaDesigner, QuaneniaSoftware.Bars.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763";
public const string BarKeyboardShortcutCollectionEditor = "QuaneniaSoftware.Products.Bars.Design.Editors.BarKeyboardShortcutCollectionEditor, QuaneniaSoftware.Bars.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763";
public const string BarManagerDesigner = "QuaneniaSoftware.Products.Bars.Design.Designers.BarManagerDesigner, QuaneniaSoftware.Bars.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763";
public const string BarModeCollectionEditor = "QuaneniaSoftware.Products.Bars.Design.Editors.BarModeCollectionEditor, QuaneniaSoftware.Bars.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763";
public const string DockableToolBarCodeDomSerializer = "QuaneniaSoftware.Products.Bars.Design.Serialization.DockableToolBarCodeDomSerializer, QuaneniaSoftware.Bars.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763";
public const string DockableToolBarDesigner = "QuaneniaSoftware.Products.Bars.Design.Designers.DockableToolBarDesigner, QuaneniaSoftware.Bars.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763";
public const string PopupMenuCodeDomSerializer = "QuaneniaSoftware.Products.Bars.Design.Serialization.PopupMenuCodeDomSerializer, QuaneniaSoftware.Bars.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763";
public const string StatusBarDesigner = "QuaneniaSoftware.Products.Bars.Design.Designers.StatusBarDesigner, QuaneniaSoftware.Bars.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763";
public const string StatusBarPanelCollectionEditor = "QuaneniaSoftware.Products.Bars.Design.Editors.StatusBarPanelCollectionEditor, QuaneniaSoftware.Bars.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763";
public const string ToolBarDesigner = "QuaneniaSoftware.Products.Bars.Design.Designers.ToolBarDesigner, QuaneniaSoftware.Bars.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763";
}
}
}
