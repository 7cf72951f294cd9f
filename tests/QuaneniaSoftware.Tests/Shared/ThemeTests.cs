/*
 * Checks the shared renderer and the colour schemes. The renderer manager keeps one renderer per
 * interface type, counts its users, and replaces it when the global colour scheme changes. The
 * colour schemes are shared per type, and the dark schemes map the known colours.
 * UIRendererManager.ColorScheme is static, so the first test restores it in finally.
 */
using System;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Drawing;
using Xunit;

namespace QuaneniaSoftware.Tests.Shared
{

	public class ThemeTests
	{

		/// <summary>
		/// A private interface serves as the manager's key, so no other renderer can share this
		/// entry.
		/// </summary>
		private interface ITestRenderer : IUIRenderer
		{
		}

		private sealed class TestRenderer : UIRenderer, ITestRenderer
		{
			public TestRenderer(IWindowsColorScheme colorScheme)
				: base(colorScheme)
			{
			}
		}

		private sealed class TestRendererFactory : IUIRendererFactory
		{
			/// <summary>
			/// Counts the calls to CreateRenderer, which shows when the manager builds a new
			/// renderer.
			/// </summary>
			public int Created;

			public IUIRenderer CreateRenderer()
			{
				Created++;
				return new TestRenderer(UIRendererManager.ColorScheme);
			}
		}

		private sealed class Listener : IWeakEventListener
		{
			public int Received;

			public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
			{
				// Events from other managers are refused by returning false, and they are not
				// counted.
				if (managerType != typeof(UIRendererManager.RendererData))
					return false;
				Received++;
				return true;
			}
		}

		[Fact]
		public void SharedRendererFollowsTheColorSchemeAndItsUsers()
		{
			var oldScheme = UIRendererManager.ColorScheme;
			var factory = new TestRendererFactory();
			var listener = new Listener();
			try
			{
				// The same type is registered twice, so the data needs two decrements before it
				// goes away.
				UIRendererManager.IncrementUsageCount(typeof(ITestRenderer), factory);
				UIRendererManager.IncrementUsageCount(typeof(ITestRenderer), factory);
				var data = UIRendererManager.GetRendererData(typeof(ITestRenderer));
				data.AddRendererPropertyChangedListener(listener);
				var renderer = (UIRenderer)data.Renderer;
				Assert.Same(renderer, data.Renderer);
				// The renderer is read twice but built once, so the manager reuses it.
				Assert.Equal(1, factory.Created);

				// A renderer's own property change reaches the listeners.
				renderer.ColorScheme = WindowsColorScheme.GetColorScheme(WindowsColorSchemeType.Office2007Blue);
				Assert.Equal(1, listener.Received);

				// A new color scheme replaces the shared renderer with one made for it.
				UIRendererManager.ColorScheme = WindowsColorScheme.GetColorScheme(WindowsColorSchemeType.MetroDark);
				Assert.Equal(2, listener.Received);
				Assert.True(renderer.IsDisposed);
				Assert.Same(UIRendererManager.ColorScheme, data.Renderer.ColorScheme);
				Assert.Equal(2, factory.Created);

				// Setting no scheme on a renderer falls back to the manager's.
				((UIRenderer)data.Renderer).ColorScheme = null;
				// A null scheme on the renderer falls back to the manager's scheme; it is not left
				// as null.
				Assert.Same(UIRendererManager.ColorScheme, data.Renderer.ColorScheme);

				// The data lives until its last user leaves.
				data.RemoveRendererPropertyChangedListener(listener);
				// After the first of two decrements one user is left, so the data is still there.
				UIRendererManager.DecrementUsageCount(typeof(ITestRenderer));
				Assert.NotNull(UIRendererManager.GetRendererData(typeof(ITestRenderer)));
				UIRendererManager.DecrementUsageCount(typeof(ITestRenderer));
				Assert.Null(UIRendererManager.GetRendererData(typeof(ITestRenderer)));
			}
			finally
			{
				UIRendererManager.ColorScheme = oldScheme;
			}
		}

		[Fact]
		public void ColorSchemesShareOneInstancePerTypeAndDarkSchemesMapKnownColors()
		{
			// Metro and MetroLight give the same instance, so both types share one scheme object.
			Assert.Same(WindowsColorScheme.GetColorScheme(WindowsColorSchemeType.MetroLight), WindowsColorScheme.GetColorScheme(WindowsColorSchemeType.Metro));
			var light = WindowsColorScheme.GetColorScheme(WindowsColorSchemeType.MetroLight);
			Assert.Equal(WindowsColorSchemeIntent.Light, light.Intent);
			Assert.Equal(SystemColors.ControlText.ToArgb(), light.GetKnownColor(KnownColor.ControlText).ToArgb());
			// The light scheme maps Control to the system Window colour, while Windows Classic
			// keeps the system Control colour.
			Assert.Equal(SystemColors.Window.ToArgb(), light.GetKnownColor(KnownColor.Control).ToArgb());
			Assert.Equal(SystemColors.Control.ToArgb(), WindowsColorScheme.WindowsClassic.GetKnownColor(KnownColor.Control).ToArgb());

			var dark = WindowsColorScheme.GetColorScheme(WindowsColorSchemeType.MetroDark);
			Assert.Equal(WindowsColorSchemeIntent.Dark, dark.Intent);
			Assert.Equal(WindowsColorSchemeType.MetroDark, dark.BaseColorSchemeType);
			// The dark scheme gives light text on a window background that is not light.
			Assert.True(UIColor.FromColor(dark.GetKnownColor(KnownColor.WindowText)).IsLight);
			Assert.False(UIColor.FromColor(dark.GetKnownColor(KnownColor.Window)).IsLight);
			Assert.False(UIColor.FromColor(dark.ToolBarBackGradientBegin).IsLight);
			Assert.True(UIColor.FromColor(dark.BarButtonText).IsLight);
		}

	}

}
