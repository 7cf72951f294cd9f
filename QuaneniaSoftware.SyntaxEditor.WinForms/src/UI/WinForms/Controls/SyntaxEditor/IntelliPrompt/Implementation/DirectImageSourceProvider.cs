#region Using Directives
using System.Windows;
using QuaneniaSoftware.UI.WinForms;
#endregion

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation {
	/// <summary>
	/// Represents a class that can provides a static image source.
	/// </summary>
	public class DirectImageSourceProvider : IImageSourceProvider {
	
		private System.Drawing.Image imageSource;

		/// <summary>
		/// Initializes a new instance of the <c>DirectImageSourceProvider</c> class. 
		/// </summary>
		/// <param name="imageSource">The <see cref="System.Drawing.Image" /> to provider as the source.</param>
		public DirectImageSourceProvider(System.Drawing.Image imageSource) {
			// A null image is stored as is; there is no check here.
			this.ImageSource = imageSource;
		}

		/// <summary>
		/// Returns the source image, which can vary depending on the provider.
		/// </summary>
		/// <returns>A <see cref="System.Drawing.Image" />.</returns>
		System.Drawing.Image IImageSourceProvider.GetImageSource() {
			// Hands back the same instance held in ImageSource, so later changes to that property
			// show up on the next call.
			return this.ImageSource;
		}

		/// <summary>
		/// Gets or sets the image to provide.
		/// </summary>
		/// <value>An <see cref="System.Drawing.Image" />.</value>
		public System.Drawing.Image ImageSource {
			get {
				return this.imageSource;
			}
			set {
				this.imageSource = value;
			}
		}

	}

}
