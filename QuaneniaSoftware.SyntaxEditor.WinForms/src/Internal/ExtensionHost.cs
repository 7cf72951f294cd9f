using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Hosts the extensions of a text view: the layers that draw its text area, the adornment layers that its adornment managers
	/// fill, and the renderer that draws them with the margins when the view's canvas draws.
	/// </summary>
	internal class ExtensionHost
	{
		private readonly List<IViewLayer> layers = new List<IViewLayer>();
		private IViewLayer[] orderedLayers;
		private readonly TextViewRenderer renderer;
		private readonly TextView view;

		/// <summary>
		/// Initializes a new instance of the <see cref="ExtensionHost"/> class.
		/// </summary>
		/// <param name="view">The <see cref="TextView"/> whose extensions are hosted.</param>
		public ExtensionHost(TextView view)
		{
			this.view = view ?? throw new ArgumentNullException(nameof(view));
			renderer = new TextViewRenderer(view);
		}

		/// <summary>
		/// Gets the layers, in the order they draw: bottom first.
		/// </summary>
		public IEnumerable<IViewLayer> Layers
		{
			get
			{
				EnsureLayerOrder();
				return orderedLayers;
			}
		}

		/// <summary>
		/// Adds a layer; its visual element joins the canvas.
		/// </summary>
		/// <param name="layer">The layer.</param>
		public void AddLayer(IViewLayer layer)
		{
			if (layer == null)
				throw new ArgumentNullException(nameof(layer));
			layers.Add(layer);
			orderedLayers = null;
			IUIElement element = layer.VisualElement;
			if ((element != null) && (view.CanvasControl != null))
				view.CanvasControl.Children.Add(element);
		}

		/// <summary>
		/// Gives the layers' visual elements the whole canvas.
		/// </summary>
		/// <param name="size">The size of the canvas.</param>
		public void ArrangeLayers(Size size)
		{
			foreach (IViewLayer layer in layers)
				layer.VisualElement?.Arrange(new Rectangle(Point.Empty, size));
		}

		/// <summary>
		/// Sorts the layers by their orderings, if a layer was added since they were sorted.
		/// </summary>
		public void EnsureLayerOrder()
		{
			if (orderedLayers == null)
				orderedLayers = OrderableHelper.Sort(layers);
		}

		/// <summary>
		/// Returns the adornment layer of a definition, which is created the first time.
		/// </summary>
		/// <param name="layerDefinition">The definition of the layer.</param>
		/// <returns>The <see cref="IAdornmentLayer"/>.</returns>
		public IAdornmentLayer GetAdornmentLayer(AdornmentLayerDefinition layerDefinition)
		{
			if (layerDefinition == null)
				throw new ArgumentNullException(nameof(layerDefinition));
			return (IAdornmentLayer)GetOrCreateLayer(layerDefinition.Key, new Lazy<TextViewLayerBase>(() => new AdornmentLayer(view, layerDefinition)));
		}

		/// <summary>
		/// Returns the layer with a key, which a creator makes the first time.
		/// </summary>
		/// <param name="key">The key of the layer.</param>
		/// <param name="creator">Creates the layer.</param>
		/// <returns>The layer.</returns>
		public TextViewLayerBase GetOrCreateLayer(string key, Lazy<TextViewLayerBase> creator)
		{
			TextViewLayerBase layer = layers.OfType<TextViewLayerBase>().FirstOrDefault(candidate => candidate.Key == key);
			if (layer == null)
			{
				layer = creator.Value;
				AddLayer(layer);
			}
			return layer;
		}

		/// <summary>
		/// Called when the DPI scale of the view's canvas changed: the view measures its text again.
		/// </summary>
		public void OnDpiScaleChanged()
		{
			view.ResetDefaults();
			view.RenderManager.InvalidateMeasure();
		}

		/// <summary>
		/// Draws the view when its canvas draws.
		/// </summary>
		/// <param name="e">The data of the draw.</param>
		public void OnDraw(CanvasDrawEventArgs e)
		{
			renderer.Render(e);
		}
	}
}
