using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents a layer of a text view that holds adornments: each is drawn by its callback, or shows its visual element at
	/// its location in the text area.
	/// </summary>
	internal class AdornmentLayer : TextViewLayerBase, IAdornmentLayer
	{
		private readonly List<Adornment> adornments = new List<Adornment>();
		private readonly AdornmentContainer container = new AdornmentContainer();
		private readonly AdornmentLayerDefinition definition;
		private readonly TextView view;

		/// <summary>
		/// Initializes a new instance of the <see cref="AdornmentLayer"/> class.
		/// </summary>
		/// <param name="view">The view that owns the layer.</param>
		/// <param name="definition">The definition of the layer.</param>
		public AdornmentLayer(TextView view, AdornmentLayerDefinition definition) : base(definition.Key, definition.Orderings)
		{
			this.view = view;
			this.definition = definition;
		}

		/// <inheritdoc/>
		public IEnumerable<IAdornment> Adornments => adornments;

		/// <inheritdoc/>
		public AdornmentLayerDefinition Definition => definition;

		/// <inheritdoc/>
		public ITextView View => view;

		/// <inheritdoc/>
		public override IUIElement VisualElement => container;

		private IAdornment Add(Adornment adornment)
		{
			adornments.Add(adornment);
			if (adornment.VisualElement != null)
				container.Children.Add(adornment.VisualElement);
			view.InvalidateRender();
			return adornment;
		}

		/// <inheritdoc/>
		public IAdornment AddAdornment(AdornmentChangeReason reason, IUIElement element, Point location, object tag) => AddAdornment(reason, element, location, tag, null);

		/// <inheritdoc/>
		public IAdornment AddAdornment(AdornmentChangeReason reason, IUIElement element, Point location, object tag, ITextViewLine viewLine)
		{
			if (element == null)
				throw new ArgumentNullException(nameof(element));
			return Add(new Adornment(this, element, null, new Rectangle(location, Size.Empty), tag, viewLine));
		}

		/// <inheritdoc/>
		public IAdornment AddAdornment(AdornmentChangeReason reason, DrawAdornmentCallback callback, Rectangle bounds, object tag, ITextViewLine viewLine)
		{
			if (callback == null)
				throw new ArgumentNullException(nameof(callback));
			return Add(new Adornment(this, null, callback, bounds, tag, viewLine));
		}

		/// <inheritdoc/>
		public IAdornment AddAdornment(AdornmentChangeReason reason, DrawAdornmentCallback callback, Rectangle bounds, object tag, ITextViewLine viewLine, TextSnapshotRange snapshotRange, TextRangeTrackingModes trackingMode) =>
			AddAdornment(reason, callback, bounds, tag, viewLine);

		/// <inheritdoc/>
		public IAdornment AddAdornment(AdornmentChangeReason reason, DrawAdornmentCallback callback, Rectangle bounds, object tag, ITextViewLine viewLine, TextSnapshotRange snapshotRange, TextRangeTrackingModes trackingMode, Action<IAdornment> removedCallback)
		{
			var adornment = (Adornment)AddAdornment(reason, callback, bounds, tag, viewLine);
			adornment.RemovedCallback = removedCallback;
			return adornment;
		}

		/// <inheritdoc/>
		public IAdornment[] FindAdornments(object tag) => adornments.Where(adornment => Equals(adornment.Tag, tag)).ToArray<IAdornment>();

		/// <inheritdoc/>
		public IAdornment[] FindAdornments(Func<IAdornment, bool> predicate) => adornments.Where(predicate).ToArray<IAdornment>();

		/// <inheritdoc/>
		public void RemoveAdornment(AdornmentChangeReason reason, IAdornment adornment)
		{
			var item = adornment as Adornment;
			if ((item == null) || !adornments.Remove(item))
				return;
			if (item.VisualElement != null)
				container.Children.Remove(item.VisualElement);
			item.RemovedCallback?.Invoke(item);
			view.InvalidateRender();
		}

		/// <inheritdoc/>
		public void RemoveAdornments(AdornmentChangeReason reason, IEnumerable<IAdornment> adornmentsToRemove)
		{
			if (adornmentsToRemove == null)
				return;
			foreach (IAdornment adornment in adornmentsToRemove.ToArray())
				RemoveAdornment(reason, adornment);
		}

		/// <inheritdoc/>
		public void RemoveAllAdornments(AdornmentChangeReason reason) => RemoveAdornments(reason, adornments.ToArray());

		/// <summary>
		/// Draws the callback adornments, and places the visual elements at their locations in the text area, where the canvas
		/// draws them after the layers.
		/// </summary>
		/// <param name="context">The <see cref="TextViewDrawContext"/>.</param>
		public override void Draw(TextViewDrawContext context)
		{
			if (context == null)
				return;
			Rectangle textArea = context.TextAreaBounds;
			int scroll = view.ScrollState.HorizontalAmount;
			foreach (Adornment adornment in adornments.ToArray())
			{
				if (adornment.Callback != null)
				{
					adornment.Callback(context, adornment);
					continue;
				}
				IUIElement element = adornment.VisualElement;
				Size size = adornment.Size;
				if (size.IsEmpty)
				{
					element.Measure(null, textArea.Size);
					size = element.DesiredSize;
				}
				element.Arrange(new Rectangle(textArea.X + adornment.Location.X - scroll, textArea.Y + adornment.Location.Y, size.Width, size.Height));
			}
		}

		/// <summary>
		/// Represents an adornment of the layer.
		/// </summary>
		private class Adornment : IAdornment
		{
			private Rectangle bounds;

			public Adornment(AdornmentLayer layer, IUIElement element, DrawAdornmentCallback callback, Rectangle bounds, object tag, ITextViewLine viewLine)
			{
				Layer = layer;
				VisualElement = element;
				Callback = callback;
				this.bounds = bounds;
				Tag = tag;
				ViewLine = viewLine;
			}

			public DrawAdornmentCallback Callback { get; }

			public Action<IAdornment> RemovedCallback { get; set; }

			public AdornmentLayer Layer { get; }

			public Point Location
			{
				get { return bounds.Location; }
				set
				{
					if (bounds.Location == value)
						return;
					bounds.Location = value;
					Layer.view.InvalidateRender();
				}
			}

			public Size Size
			{
				get { return bounds.Size; }
				set { bounds.Size = value; }
			}

			public object Tag { get; }

			public ITextViewLine ViewLine { get; }

			public IUIElement VisualElement { get; }

			public void Translate(int x, int y)
			{
				Location = new Point(bounds.X + x, bounds.Y + y);
			}
		}

		/// <summary>
		/// Represents the element that holds the visual elements of the layer's adornments.
		/// </summary>
		private class AdornmentContainer : UIElement
		{
			/// <summary>
			/// Returns whether one of the adornments' elements contains a location; the container itself takes no pointer input.
			/// </summary>
			public override bool ContainsLocation(Point location)
			{
				foreach (IUIElement child in Children)
				{
					if ((child.Visibility == Visibility.Visible) && child.ContainsLocation(location))
						return true;
				}
				return false;
			}

			protected override IList CreateChildren() => new UIElementCollection(this);

			/// <summary>
			/// Keeps the places the layer gives the elements.
			/// </summary>
			protected override Size ArrangeOverride(Size finalSize) => finalSize;
		}
	}
}
