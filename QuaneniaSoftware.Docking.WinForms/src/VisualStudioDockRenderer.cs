namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {

	using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
	using QuaneniaSoftware.UI.WinForms.Drawing;

	using System.ComponentModel;
	using System.Diagnostics.CodeAnalysis;
	using System.Security.Permissions;

	/// <summary>
	/// Represents the renderer for a <see cref="DockSite"/>.
	/// </summary>
	public class VisualStudioDockRenderer : MetroDockRenderer {

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="VisualStudioDockRenderer"/> class with the Visual Studio 2003 color scheme.
		/// </summary>
		public VisualStudioDockRenderer() : this(WindowsColorScheme.GetColorScheme(WindowsColorSchemeType.VisualStudio2003)) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="VisualStudioDockRenderer" /> class.
		/// </summary>
		/// <param name="colorScheme">The <see cref="IWindowsColorScheme"/> to use for unit coloring.</param>
		public VisualStudioDockRenderer(IWindowsColorScheme colorScheme) : base(colorScheme) {
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the <see cref="WindowsColorSchemeType"/> to use as a base for the colors.
		/// </summary>
		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("The WindowsColorSchemeType to use as a base for the colors.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(WindowsColorSchemeType.ThemeVS2019LightLike)]
		public override WindowsColorSchemeType BaseColorSchemeType {
			// This override exists only to attach the designer attributes. Getting and setting
			// still go straight to the base.
			get => base.BaseColorSchemeType;
			set => base.BaseColorSchemeType = value;
		}

		#endregion

	}

}
