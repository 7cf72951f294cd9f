namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
using System;
using System.ComponentModel;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Drawing;

/// <summary>
/// Represents a Microsoft Visual Basic .NET 2002-inspired document window tab strip renderer.
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
[Obsolete("Use WindowsClassicDocumentWindowTabStripRenderer instead.  This class will be removed in a future release."), Browsable(false)]
public class VisualStudio2002DocumentWindowTabStripRenderer : WindowsClassicDocumentWindowTabStripRenderer {
	/// <summary>
	/// Not read in the code shown; this obsolete alias adds nothing to its base class.
	/// </summary>
	static VisualStudio2002DocumentWindowTabStripRenderer _instance;

	/// <summary>
	/// Initializes a new instance of the VisualStudio2002DocumentWindowTabStripRenderer class.
	/// </summary>
	public VisualStudio2002DocumentWindowTabStripRenderer() : base() {
	}

	/// <summary>
	/// Initializes a new instance of the VisualStudio2002DocumentWindowTabStripRenderer class.
	/// </summary>
	protected VisualStudio2002DocumentWindowTabStripRenderer(IWindowsColorScheme colorScheme) : base(colorScheme) {
	}

}

/// <summary>
/// Represents a Microsoft Visual Basic .NET 2002-inspired document window tab strip renderer.
/// </summary>
public class WindowsClassicDocumentWindowTabStripRenderer : WindowsClassicToolWindowTabStripRenderer, IDocumentWindowTabStripRenderer {
	/// <summary>
	/// Not read in the code shown.
	/// </summary>
	private static WindowsClassicDocumentWindowTabStripRenderer _instance;

	/// <summary>
	/// Initializes a new instance of the <see cref="WindowsClassicDocumentWindowTabStripRenderer"/> class with the WindowsClassic color scheme.
	/// </summary>
	public WindowsClassicDocumentWindowTabStripRenderer() : this(WindowsColorScheme.GetColorScheme(WindowsColorSchemeType.WindowsClassic)) {
	}

	/// <summary>
	/// Initializes a new instance of the WindowsClassicDocumentWindowTabStripRenderer class.
	/// </summary>
	protected WindowsClassicDocumentWindowTabStripRenderer(IWindowsColorScheme colorScheme) : base(colorScheme) {
	}

	/// <summary>
	/// Document tabs draw the selected tab in bold, unlike tool window tabs, so the active document
	/// stands out.
	/// </summary>
	internal override Font CreateDefaultTabStripTabSelectedFont() {
		return this.CreateDefaultFont(FontStyle.Bold);
	}
	/// <summary>
	/// Path-style ellipsis keeps the end of a long document name visible, for example
	/// "C:\...\Form1.cs" rather than losing the file name.
	/// </summary>
	internal override StringTrimming DefaultTabStripTabTextStringTrimming {
		get {
			return StringTrimming.EllipsisPath;
		}
	}
	/// <summary>
	/// Makes the inherited hot and pressed button borders read the DocumentWindow color entries
	/// instead of the ToolWindow ones.
	/// </summary>
	internal override bool UseDocumentWindowColorSetColors {
		get {
			return true;
		}
	}

}

}
