using System;

namespace QuaneniaSoftware.UI.WinForms.Controls
{
	/// <summary>
	/// Specifies which parts of an element are invalid. Several names stand for one part, as the callers name them.
	/// </summary>
	[Flags]
	public enum InvalidationLevels
	{
		/// <summary>The look of the element itself is invalid.</summary>
		Self = 0x1,

		/// <summary>The look of the element itself is invalid.</summary>
		Visual = Self,

		/// <summary>The look of the element itself is invalid.</summary>
		Visuals = Self,

		/// <summary>The look of the element itself is invalid.</summary>
		VisualChange = Self,

		/// <summary>The look of the element itself is invalid.</summary>
		VisualChanges = Self,

		/// <summary>The look of the element itself is invalid.</summary>
		VisualStyle = Self,

		/// <summary>The look of the element itself is invalid.</summary>
		Appearance = Self,

		/// <summary>The look of the element itself is invalid.</summary>
		ContentAppearance = Self,

		/// <summary>The look of the element itself is invalid.</summary>
		Content = Self,

		/// <summary>The look of the element itself is invalid.</summary>
		Border = Self,

		/// <summary>The look of the element itself is invalid.</summary>
		Tabs = Self,

		/// <summary>The look of the element itself is invalid.</summary>
		Renderer = Self,

		/// <summary>The look of the element itself is invalid.</summary>
		DisplayArea = Self,

		/// <summary>The look of the element itself is invalid.</summary>
		RenderAndPerformOpenAnimation = Self,

		/// <summary>The measured size of the element is invalid.</summary>
		Measure = 0x2,

		/// <summary>The measured size of the element is invalid.</summary>
		Size = Measure,

		/// <summary>The measured size of the element is invalid.</summary>
		MinimumUIElementMeasure = Measure,

		/// <summary>The arrangement of the element's children is invalid.</summary>
		Arrange = 0x4,

		/// <summary>The arrangement of the element's children is invalid.</summary>
		Positions = Arrange,

		/// <summary>The arrangement of the element's children is invalid.</summary>
		Placement = Arrange,

		/// <summary>The measure and the arrangement of the element are invalid.</summary>
		Layout = Measure | Arrange,

		/// <summary>The measure and the arrangement of the element are invalid.</summary>
		Structure = Layout,

		/// <summary>The measure and the arrangement of the element are invalid.</summary>
		Container = Layout,

		/// <summary>The look, measure and arrangement of the element are invalid.</summary>
		RecalculateAndUpdateAppearanceAndVisual = Self | Layout,

		/// <summary>The child elements are invalid too.</summary>
		Children = 0x8,

		/// <summary>The element and all its child elements are invalid.</summary>
		ElementAndChildren = Self | Children,

		/// <summary>Everything is invalid.</summary>
		All = Self | Layout | Children,
	}
}
