using System;
using System.Collections.Generic;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls;

/// <summary>
/// Holds the color scheme of the application and the renderers that the controls share.
/// </summary>
/// <remarks>
/// A control that uses a shared renderer raises the usage count of its renderer type with a factory, reads
/// the renderer from <see cref="GetRendererData"/>, and lowers the count when it no longer needs it. The
/// renderer is created on first use and created again when the color scheme changes.
/// </remarks>
public static class UIRendererManager
{
	private static IWindowsColorScheme? colorScheme;
	private static readonly Dictionary<Type, RendererData> rendererData = new Dictionary<Type, RendererData>();

	/// <summary>
	/// Gets or sets the <see cref="IWindowsColorScheme"/> that shared renderers draw with.
	/// </summary>
	/// <remarks>Setting <see langword="null"/> restores <see cref="WindowsColorScheme.WindowsDefault"/>.</remarks>
	public static IWindowsColorScheme ColorScheme
	{
		get => colorScheme ??= WindowsColorScheme.WindowsDefault;
		set
		{
			var newValue = value ?? WindowsColorScheme.WindowsDefault;
			if (ReferenceEquals(colorScheme, newValue))
				return;

			colorScheme = newValue;
			RendererData[] data;
			lock (rendererData)
				data = new List<RendererData>(rendererData.Values).ToArray();

			// Renderers made for the old scheme are replaced, and their listeners told.
			foreach (var item in data)
				item.ResetRenderer();
			ColorSchemeChanged?.Invoke(null, EventArgs.Empty);
		}
	}

	/// <summary>
	/// Occurs after <see cref="ColorScheme"/> is changed.
	/// </summary>
	public static event EventHandler? ColorSchemeChanged;

	/// <summary>
	/// Lowers the usage count of a renderer type, and releases its renderer when no one uses it.
	/// </summary>
	/// <param name="rendererType">The renderer type, such as an interface of the renderer.</param>
	public static void DecrementUsageCount(Type rendererType)
	{
		RendererData? data;
		lock (rendererData)
		{
			if (!rendererData.TryGetValue(rendererType, out data) || (--data.UsageCount > 0))
				return;
			rendererData.Remove(rendererType);
		}
		data.ReleaseRenderer();
	}

	/// <summary>
	/// Returns the shared data of a renderer type.
	/// </summary>
	/// <param name="rendererType">The renderer type.</param>
	/// <returns>The <see cref="RendererData"/>, or <see langword="null"/> if no one uses the type.</returns>
	public static RendererData? GetRendererData(Type rendererType)
	{
		lock (rendererData)
			return rendererData.TryGetValue(rendererType, out var data) ? data : null;
	}

	/// <summary>
	/// Raises the usage count of a renderer type.
	/// </summary>
	/// <param name="rendererType">The renderer type.</param>
	/// <param name="factory">The <see cref="IUIRendererFactory"/> that creates the renderer, used when the type is not yet in use.</param>
	public static void IncrementUsageCount(Type rendererType, IUIRendererFactory factory)
	{
		lock (rendererData)
		{
			if (!rendererData.TryGetValue(rendererType, out var data))
			{
				data = new RendererData(factory);
				rendererData.Add(rendererType, data);
			}
			data.UsageCount++;
		}
	}

	/// <summary>
	/// Holds the shared renderer of one renderer type and the listeners to its property changes.
	/// </summary>
	public sealed class RendererData
	{
		private readonly IUIRendererFactory factory;
		private readonly List<WeakReference> listeners = new List<WeakReference>();
		private IUIRenderer? renderer;

		internal RendererData(IUIRendererFactory factory)
		{
			this.factory = factory ?? throw new ArgumentNullException(nameof(factory));
		}

		/// <summary>
		/// Gets the shared renderer, creating it for the current color scheme on first use.
		/// </summary>
		public IUIRenderer Renderer
		{
			get
			{
				lock (this)
				{
					if (renderer == null)
					{
						renderer = factory.CreateRenderer();
						renderer.PropertyChanged += OnRendererPropertyChanged;
					}
					return renderer;
				}
			}
		}

		internal int UsageCount { get; set; }

		/// <summary>
		/// Adds a listener that is told through <see cref="IWeakEventListener.ReceiveWeakEvent"/> when the renderer changes.
		/// </summary>
		/// <param name="listener">The <see cref="IWeakEventListener"/>, held by a weak reference.</param>
		public void AddRendererPropertyChangedListener(IWeakEventListener listener)
		{
			lock (listeners)
				listeners.Add(new WeakReference(listener));
		}

		/// <summary>
		/// Removes a listener added by <see cref="AddRendererPropertyChangedListener"/>.
		/// </summary>
		/// <param name="listener">The <see cref="IWeakEventListener"/>.</param>
		public void RemoveRendererPropertyChangedListener(IWeakEventListener listener)
		{
			lock (listeners)
				listeners.RemoveAll(reference => !reference.IsAlive || ReferenceEquals(reference.Target, listener));
		}

		/// <summary>
		/// Releases the renderer.
		/// </summary>
		internal void ReleaseRenderer()
		{
			IUIRenderer? oldRenderer;
			lock (this)
			{
				oldRenderer = renderer;
				renderer = null;
			}
			if (oldRenderer != null)
			{
				oldRenderer.PropertyChanged -= OnRendererPropertyChanged;
				(oldRenderer as IDisposable)?.Dispose();
			}
		}

		/// <summary>
		/// Releases the renderer so that the next read creates one for the current color scheme, and tells the listeners.
		/// </summary>
		internal void ResetRenderer()
		{
			ReleaseRenderer();
			NotifyListeners(EventArgs.Empty);
		}

		private void NotifyListeners(EventArgs e)
		{
			List<IWeakEventListener> targets = new List<IWeakEventListener>();
			lock (listeners)
			{
				listeners.RemoveAll(reference => !reference.IsAlive);
				foreach (var reference in listeners)
				{
					if (reference.Target is IWeakEventListener listener)
						targets.Add(listener);
				}
			}
			foreach (var listener in targets)
				listener.ReceiveWeakEvent(typeof(RendererData), this, e);
		}

		private void OnRendererPropertyChanged(object? sender, EventArgs e)
			=> NotifyListeners(e);
	}
}
