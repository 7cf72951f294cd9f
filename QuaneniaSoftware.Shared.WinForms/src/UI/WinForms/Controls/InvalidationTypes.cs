using System;

namespace QuaneniaSoftware.UI.WinForms.Controls
{
	/// <summary>
	/// Specifies how an invalidation is performed. Several names stand for one kind, as the callers name them.
	/// </summary>
	[Flags]
	public enum InvalidationTypes
	{
		/// <summary>The element is repainted.</summary>
		Render = 0x1,

		/// <summary>The element is repainted.</summary>
		Paint = Render,

		/// <summary>The element is repainted.</summary>
		AllPaint = Render,

		/// <summary>The element is repainted.</summary>
		Repaint = Render,

		/// <summary>The element is repainted.</summary>
		Refresh = Render,

		/// <summary>The element is repainted.</summary>
		Display = Render,

		/// <summary>The element is repainted.</summary>
		Visual = Render,

		/// <summary>The element is repainted.</summary>
		VisualChanged = Render,

		/// <summary>The element is repainted.</summary>
		OwnerDraw = Render,

		/// <summary>The element is repainted.</summary>
		RenderAndAccessibility = Render,

		/// <summary>The element is repainted.</summary>
		ContentOrBorder = Render,

		/// <summary>The element is repainted.</summary>
		ControlValue = Render,

		/// <summary>The element is repainted.</summary>
		RendererChanged = Render,

		/// <summary>The element is repainted.</summary>
		TabStrip = Render,

		/// <summary>The element is repainted.</summary>
		Data = Render,

		/// <summary>The element is repainted.</summary>
		DataSource = Render,

		/// <summary>The element is repainted.</summary>
		Default = Render,

		/// <summary>The element is measured again.</summary>
		Measure = 0x2,

		/// <summary>The element is measured again.</summary>
		ClearMeasureCacheAlso = Measure,

		/// <summary>The element is arranged again.</summary>
		Arrange = 0x4,

		/// <summary>The element is measured and arranged again.</summary>
		Layout = Measure | Arrange,

		/// <summary>The element is measured and arranged again.</summary>
		LayoutOnly = Layout,

		/// <summary>The element is measured and arranged again.</summary>
		ForceLayout = Layout,

		/// <summary>The element is measured and arranged again.</summary>
		Resize = Layout,

		/// <summary>The element is measured, arranged and repainted.</summary>
		LayoutAffected = Layout | Render,

		/// <summary>The element is measured, arranged and repainted.</summary>
		RepaintAndMeasure = Layout | Render,

		/// <summary>The element is measured, arranged and repainted.</summary>
		ArrangeMeasureAndRender = Layout | Render,

		/// <summary>The parent element is measured again too.</summary>
		Parent = 0x8,

		/// <summary>The repaint may happen later.</summary>
		Async = 0x10,

		/// <summary>The measure is left as it is, whatever the levels say.</summary>
		ExcludeMeasure = 0x20,

		/// <summary>The parent's layout is left as it is.</summary>
		ExcludeParentLayout = 0x40,

		/// <summary>The element and its parent are measured, arranged and repainted.</summary>
		All = Layout | Render | Parent,
	}
}
