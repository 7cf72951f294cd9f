/*
 * Supplies completion-list icons. Each provider instance holds one CommonImageKind and turns it,
 * together with a CommonImageSet, into an Image built from XAML markup. Callers use
 * GetImageSource, optionally with a background colour that can swap between the MetroLight and
 * MetroDark sets. Every request ends in GetImageSource(CommonImageSet), which rebuilds through
 * CreateXamlImage only when the set or kind changed since the last build. CreateXamlImage picks
 * the dark or light markup string for the kind and renders it at 16x16 scaled by
 * RasterScaleFactor. DefaultImageSet and RasterScaleFactor are static, so every instance in the
 * process shares them.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Reflection;
using System.Text;
using QuaneniaSoftware.UI.WinForms.Drawing;
using EncodedStrings = QuaneniaSoftware.Internal.EncodedStrings;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation {
	/// <summary>
	/// Provides the default implementation for a Visual Studio .NET-style image list.
	/// </summary>
	public class CommonImageSourceProvider : IImageSourceProvider {
		/// <summary>
		/// The set the cached imageSource was built for, null until the first build; with
		/// imageSource it forms the cache check in GetImageSource(CommonImageSet).
		/// </summary>
		private CommonImageSet? validImageSet;
		/// <summary>
		/// Cached image for validImageSet and imageKind. The ImageKind setter nulls it to force a
		/// rebuild, and it also stays null when CreateXamlImage returns null, so such a kind is
		/// rebuilt on every call.
		/// </summary>
		private Image imageSource;
		/// <summary>
		/// Starts as Keyword, so constructing with Keyword leaves the cache untouched; it is empty
		/// at that point anyway.
		/// </summary>
		private CommonImageKind imageKind = CommonImageKind.Keyword;
		/// <summary>
		/// Static and shared by all instances. Changing it clears no cache, but the next
		/// parameterless GetImageSource call passes the new set, which fails the validImageSet
		/// comparison and rebuilds.
		/// </summary>
		private static CommonImageSet defaultImageSet = CommonImageSet.MetroLight;
		/// <summary>
		/// Read once from the system DPI when the type is first used. It is not part of the cache
		/// check, so a new value only affects images built after the change.
		/// </summary>
		private static SizeF rasterScaleFactor = DpiHelper.GetSystemDpiScale();

		/// <summary>
		/// Initializes a new instance of the <see cref="CommonImageSourceProvider"/> class.
		/// </summary>
		/// <param name="imageKind">A <see cref="CommonImageKind"/> value.</param>
		public CommonImageSourceProvider(CommonImageKind imageKind) {
			// Assigns through the property rather than the field so the cache-clearing rule in the
			// setter applies.
			this.ImageKind = imageKind;
		}

		/// <summary>
		/// Gets or sets the default <see cref="CommonImageSet"/> value.
		/// </summary>
		/// <value>The default <see cref="CommonImageSet"/> value.</value>
		public static CommonImageSet DefaultImageSet {
			get { return defaultImageSet; }
			// Takes effect on the next request of each instance, not on images already returned.
			set { defaultImageSet = value; }
		}

		/// <summary>
		/// Returns the image source of the default image set.
		/// </summary>
		/// <returns>An <see cref="Image"/>.</returns>
		public Image GetImageSource() {
			// Reads the static default at call time, not at construction, so a later
			// DefaultImageSet change is picked up here.
			return this.GetImageSource(defaultImageSet);
		}

		/// <summary>
		/// Returns the image source of the default image set using the specified background color hint.
		/// </summary>
		/// <param name="backgroundColorHint">The background color hint.</param>
		/// <returns>An <see cref="Image"/>.</returns>
		public Image GetImageSource(Color? backgroundColorHint) {
			// This local holds a set, not an image, and shadows the imageSource field; the field
			// is not touched in this method.
			CommonImageSet imageSource = CommonImageSourceProvider.defaultImageSet;
			// The hint only chooses between the two Metro sets, and only when the default is one
			// of them; any other default passes through unchanged. A null hint or one with alpha 0
			// keeps the default. Example: default MetroLight with an opaque hint that UIColor does
			// not report as light yields MetroDark.
			if ((imageSource == CommonImageSet.MetroLight) || (imageSource == CommonImageSet.MetroDark))
				if ((backgroundColorHint != null) && (backgroundColorHint.Value.A > 0))
					imageSource = (UIColor.FromColor(backgroundColorHint.Value).IsLight ? CommonImageSet.MetroLight : CommonImageSet.MetroDark);

			// Goes through the caching overload, so a hint that flips the set replaces the cached
			// image of the other set; alternating hints rebuild each time.
			return this.GetImageSource(imageSource);
		}

		/// <summary>
		/// Returns the image source of the specified <see cref="CommonImageSet"/> value.
		/// </summary>
		/// <param name="imageSet">A <see cref="CommonImageSet"/> value.</param>
		/// <returns>An <see cref="Image"/>.</returns>
		public virtual Image GetImageSource(CommonImageSet imageSet) {
			// Rebuilds when nothing was built yet, when another set is asked for, or when the
			// image was cleared by ImageKind or came back null. Example: built for MetroLight,
			// then asked for MetroDark rebuilds; asking for MetroDark again returns the cached
			// image.
			if ((this.validImageSet == null) || (this.validImageSet.Value != imageSet) || (this.imageSource == null)) {
				// Stored before the build; even if the build yields null, the imageSource null
				// test still forces a new attempt next time.
				this.validImageSet = imageSet;
				this.imageSource = CommonImageSourceProvider.CreateXamlImage(imageSet, this.ImageKind);
			}

			// Can be null, for CommonImageKind.Auto or when the markup string is empty.
			return this.imageSource;
		}

		/// <summary>
		/// Gets or sets the <see cref="CommonImageKind"/> representing the image to display.
		/// </summary>
		/// <value>The <see cref="CommonImageKind"/> representing the image to display.</value>
		public CommonImageKind ImageKind {
			get { return this.imageKind; }
			set {
				// Only a real change clears the cache; setting the same kind keeps the current
				// image.
				if (this.imageKind != value) {
					this.imageKind = value;
					// validImageSet is left as is; the null image alone makes the next
					// GetImageSource call rebuild for the new kind.
					this.imageSource = null;
				}
			}
		}

		/// <summary>
		/// Gets a String corresponding with the specified <see cref="CommonImageSet.MetroDark"/> image.
		/// </summary>
		/// <param name="kind">A <see cref="CommonImageKind"/> value.</param>
		/// <returns>A String.</returns>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		private static String GetXamlImageDark(CommonImageKind kind) {
			// The dark and light builders both start with the string for 41130 and end with the
			// one for 129964; only the middle, chosen per kind, differs. The result is prefix,
			// then one kind-specific string, then suffix.
			StringBuilder sb = new StringBuilder(EncodedStrings.Get(41130));
			// Each case appends exactly one string before the shared suffix.
			switch (kind) {
				case CommonImageKind.Assembly:
					sb.Append(EncodedStrings.Get(41560));
					break;
				case CommonImageKind.ClassInternal:
					sb.Append(EncodedStrings.Get(44386));
					break;
				case CommonImageKind.ClassPrivate:
					sb.Append(EncodedStrings.Get(42648));

					break;
				case CommonImageKind.ClassProtected:
					sb.Append(EncodedStrings.Get(46196));
					break;
				case CommonImageKind.ClassPublic:
					sb.Append(EncodedStrings.Get(47500));
					break;
				case CommonImageKind.CodeSnippet:
					sb.Append(EncodedStrings.Get(48228));
					break;
				case CommonImageKind.ConstantInternal:
					sb.Append(EncodedStrings.Get(51790));

					break;
				case CommonImageKind.ConstantPrivate:
					sb.Append(EncodedStrings.Get(49934));

					break;
				case CommonImageKind.ConstantPublic:
					sb.Append(EncodedStrings.Get(55140));

					break;
				case CommonImageKind.ConstantProtected:
					sb.Append(EncodedStrings.Get(53718));
					break;
				case CommonImageKind.DelegateInternal:
					sb.Append(EncodedStrings.Get(57790));

					break;
				case CommonImageKind.DelegatePrivate:
					sb.Append(EncodedStrings.Get(56022));

					break;
				case CommonImageKind.DelegatePublic:
					sb.Append(EncodedStrings.Get(60964));

					break;
				case CommonImageKind.DelegateProtected:
					sb.Append(EncodedStrings.Get(59630));
					break;
				case CommonImageKind.EnumerationInternal:
					sb.Append(EncodedStrings.Get(65066));

					break;
				case CommonImageKind.EnumerationPrivate:
					sb.Append(EncodedStrings.Get(62816));

					break;
				case CommonImageKind.EnumerationPublic:
					sb.Append(EncodedStrings.Get(69204));

					break;
				case CommonImageKind.EnumerationProtected:
					sb.Append(EncodedStrings.Get(67388));
					break;
				case CommonImageKind.EnumerationItem:
					sb.Append(EncodedStrings.Get(61774));
					break;
				case CommonImageKind.EventInternal:
					sb.Append(EncodedStrings.Get(71972));
					break;
				case CommonImageKind.EventPrivate:
					sb.Append(EncodedStrings.Get(70496));
					break;
				case CommonImageKind.EventPublic:
					sb.Append(EncodedStrings.Get(74562));
					break;
				case CommonImageKind.EventProtected:
					sb.Append(EncodedStrings.Get(73520));
					break;
				// All four extension-method kinds share one drawing, whatever their access level.
				case CommonImageKind.ExtensionMethodInternal:
				case CommonImageKind.ExtensionMethodPrivate:
				case CommonImageKind.ExtensionMethodPublic:
				case CommonImageKind.ExtensionMethodProtected:
					sb.Append(EncodedStrings.Get(75068));
					break;
				case CommonImageKind.FieldInternal:
					sb.Append(EncodedStrings.Get(78584));

					break;
				case CommonImageKind.FieldPrivate:
					sb.Append(EncodedStrings.Get(77004));
					break;
				case CommonImageKind.FieldPublic:
					sb.Append(EncodedStrings.Get(81382));

					break;
				case CommonImageKind.FieldProtected:
					sb.Append(EncodedStrings.Get(80236));
					break;
				case CommonImageKind.FolderClosed:
					sb.Append(EncodedStrings.Get(81942));

					break;
				case CommonImageKind.GenericArgument:
					sb.Append(EncodedStrings.Get(82418));
					break;
				case CommonImageKind.InterfaceInternal:
					sb.Append(EncodedStrings.Get(86102));

					break;
				case CommonImageKind.InterfacePrivate:
					sb.Append(EncodedStrings.Get(83348));
					break;
				case CommonImageKind.InterfacePublic:
					sb.Append(EncodedStrings.Get(91248));
					break;
				case CommonImageKind.InterfaceProtected:
					sb.Append(EncodedStrings.Get(88928));
					break;
				case CommonImageKind.Keyword:
					sb.Append(EncodedStrings.Get(93048));
					break;
				case CommonImageKind.MethodInternal:
					sb.Append(EncodedStrings.Get(96426));
					break;
				case CommonImageKind.MethodPrivate:
					sb.Append(EncodedStrings.Get(94316));
					break;
				case CommonImageKind.MethodPublic:
					sb.Append(EncodedStrings.Get(100284));
					break;
				case CommonImageKind.MethodProtected:
					sb.Append(EncodedStrings.Get(98608));
					break;
				case CommonImageKind.Namespace:
					sb.Append(EncodedStrings.Get(101428));

					break;
				case CommonImageKind.Operator:
					sb.Append(EncodedStrings.Get(104170));

					break;
				case CommonImageKind.Parameter:
					sb.Append(EncodedStrings.Get(105176));

					break;
				case CommonImageKind.PropertyInternal:
					sb.Append(EncodedStrings.Get(108852));
					break;
				case CommonImageKind.PropertyPrivate:
					sb.Append(EncodedStrings.Get(106448));
					break;
				case CommonImageKind.PropertyPublic:
					sb.Append(EncodedStrings.Get(113298));
					break;
				case CommonImageKind.PropertyProtected:
					sb.Append(EncodedStrings.Get(111328));
					break;
				case CommonImageKind.StandardModuleInternal:
					sb.Append(EncodedStrings.Get(114754));
					break;
				case CommonImageKind.StandardModulePublic:
					sb.Append(EncodedStrings.Get(116328));
					break;
				case CommonImageKind.StructureInternal:
					sb.Append(EncodedStrings.Get(118294));
					break;
				case CommonImageKind.StructurePrivate:
					sb.Append(EncodedStrings.Get(116856));
					break;
				case CommonImageKind.StructurePublic:
					sb.Append(EncodedStrings.Get(120808));

					break;
				case CommonImageKind.StructureProtected:
					sb.Append(EncodedStrings.Get(119804));
					break;
				case CommonImageKind.Warning:
					sb.Append(EncodedStrings.Get(128592));
					break;
				case CommonImageKind.XmlAttribute:
					// Reuses the FieldPublic string (81382), so XmlAttribute and FieldPublic
					// render the same image in this set.
					sb.Append(EncodedStrings.Get(81382));
					break;
				case CommonImageKind.XmlCDataSection:
					sb.Append(EncodedStrings.Get(121272));

					break;
				case CommonImageKind.XmlComment:
					sb.Append(EncodedStrings.Get(122622));
					break;
				case CommonImageKind.XmlDeclaration:
					sb.Append(EncodedStrings.Get(124182));

					break;
				case CommonImageKind.XmlTag:
					sb.Append(EncodedStrings.Get(127268));

					break;
				case CommonImageKind.XmlProcessingInstruction:
					sb.Append(EncodedStrings.Get(125474));
					break;
				// Any kind with no case, Auto among them, throws; CreateXamlImage returns null for
				// Auto before reaching either builder.
				default:
					throw new ArgumentOutOfRangeException(EncodedStrings.Get(129950));
			}
			// Closing string, the same one the light builder appends.
			sb.Append(EncodedStrings.Get(129964));

			// Built fresh on each call; caching happens only at the Image level in
			// GetImageSource(CommonImageSet).
			return sb.ToString();
		}

		/// <summary>
		/// Gets a String corresponding with the specified <see cref="CommonImageSet.MetroLight"/> image.
		/// </summary>
		/// <param name="kind">A <see cref="CommonImageKind"/> value.</param>
		/// <returns>A String.</returns>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		private static String GetXamlImageLight(CommonImageKind kind) {
			// Same prefix as the dark builder. A kind given a case in one builder but not the
			// other throws only for the sets that use the builder lacking it.
			StringBuilder sb = new StringBuilder(EncodedStrings.Get(41130));
			switch (kind) {
				case CommonImageKind.Assembly:
					sb.Append(EncodedStrings.Get(130074));
					break;
				case CommonImageKind.ClassInternal:
					sb.Append(EncodedStrings.Get(132900));
					break;
				case CommonImageKind.ClassPrivate:
					sb.Append(EncodedStrings.Get(131162));
					break;
				case CommonImageKind.ClassProtected:
					sb.Append(EncodedStrings.Get(134710));
					break;
				case CommonImageKind.ClassPublic:
					sb.Append(EncodedStrings.Get(136014));
					break;
				case CommonImageKind.CodeSnippet:
					sb.Append(EncodedStrings.Get(136742));
					break;
				case CommonImageKind.ConstantInternal:
					sb.Append(EncodedStrings.Get(140304));
					break;
				case CommonImageKind.ConstantPrivate:
					sb.Append(EncodedStrings.Get(138448));
					break;
				case CommonImageKind.ConstantPublic:
					sb.Append(EncodedStrings.Get(143654));
					break;
				case CommonImageKind.ConstantProtected:
					sb.Append(EncodedStrings.Get(142232));
					break;
				case CommonImageKind.DelegateInternal:
					sb.Append(EncodedStrings.Get(146304));
					break;
				case CommonImageKind.DelegatePrivate:
					sb.Append(EncodedStrings.Get(144536));
					break;
				case CommonImageKind.DelegatePublic:
					sb.Append(EncodedStrings.Get(149478));
					break;
				case CommonImageKind.DelegateProtected:
					sb.Append(EncodedStrings.Get(148144));
					break;
				case CommonImageKind.EnumerationInternal:
					sb.Append(EncodedStrings.Get(153580));
					break;
				case CommonImageKind.EnumerationPrivate:
					sb.Append(EncodedStrings.Get(151330));
					break;
				case CommonImageKind.EnumerationPublic:
					sb.Append(EncodedStrings.Get(157718));
					break;
				case CommonImageKind.EnumerationProtected:
					sb.Append(EncodedStrings.Get(155902));
					break;
				case CommonImageKind.EnumerationItem:
					sb.Append(EncodedStrings.Get(150288));
					break;
				case CommonImageKind.EventInternal:
					sb.Append(EncodedStrings.Get(160486));
					break;
				case CommonImageKind.EventPrivate:
					sb.Append(EncodedStrings.Get(159010));
					break;
				case CommonImageKind.EventPublic:
					sb.Append(EncodedStrings.Get(163076));
					break;
				case CommonImageKind.EventProtected:
					sb.Append(EncodedStrings.Get(162034));
					break;
				case CommonImageKind.ExtensionMethodInternal:
				case CommonImageKind.ExtensionMethodPrivate:
				case CommonImageKind.ExtensionMethodPublic:
				case CommonImageKind.ExtensionMethodProtected:
					// As in the dark builder, the four extension-method kinds share one string.
					sb.Append(EncodedStrings.Get(163582));
					break;
				case CommonImageKind.FieldInternal:
					sb.Append(EncodedStrings.Get(167098));
					break;
				case CommonImageKind.FieldPrivate:
					sb.Append(EncodedStrings.Get(165518));
					break;
				case CommonImageKind.FieldPublic:
					sb.Append(EncodedStrings.Get(169896));
					break;
				case CommonImageKind.FieldProtected:
					sb.Append(EncodedStrings.Get(168750));
					break;
				case CommonImageKind.FolderClosed:
					sb.Append(EncodedStrings.Get(170456));
					break;
				case CommonImageKind.GenericArgument:
					sb.Append(EncodedStrings.Get(170932));
					break;
				case CommonImageKind.InterfaceInternal:
					sb.Append(EncodedStrings.Get(174616));
					break;
				case CommonImageKind.InterfacePrivate:
					sb.Append(EncodedStrings.Get(171862));
					break;
				case CommonImageKind.InterfacePublic:
					sb.Append(EncodedStrings.Get(179762));
					break;
				case CommonImageKind.InterfaceProtected:
					sb.Append(EncodedStrings.Get(177442));
					break;
				case CommonImageKind.Keyword:
					sb.Append(EncodedStrings.Get(181562));
					break;
				case CommonImageKind.MethodInternal:
					sb.Append(EncodedStrings.Get(184940));
					break;
				case CommonImageKind.MethodPrivate:
					sb.Append(EncodedStrings.Get(182830));
					break;
				case CommonImageKind.MethodPublic:
					sb.Append(EncodedStrings.Get(188798));
					break;
				case CommonImageKind.MethodProtected:
					sb.Append(EncodedStrings.Get(187122));
					break;
				case CommonImageKind.Namespace:
					sb.Append(EncodedStrings.Get(189942));
					break;
				case CommonImageKind.Operator:
					sb.Append(EncodedStrings.Get(192684));
					break;
				case CommonImageKind.Parameter:
					sb.Append(EncodedStrings.Get(193690));
					break;
				case CommonImageKind.PropertyInternal:
					sb.Append(EncodedStrings.Get(197366));
					break;
				case CommonImageKind.PropertyPrivate:
					sb.Append(EncodedStrings.Get(194962));
					break;
				case CommonImageKind.PropertyPublic:
					sb.Append(EncodedStrings.Get(201812));
					break;
				case CommonImageKind.PropertyProtected:
					sb.Append(EncodedStrings.Get(199842));
					break;
				case CommonImageKind.StandardModuleInternal:
					sb.Append(EncodedStrings.Get(203268));
					break;
				case CommonImageKind.StandardModulePublic:
					sb.Append(EncodedStrings.Get(204842));
					break;
				case CommonImageKind.StructureInternal:
					sb.Append(EncodedStrings.Get(206808));
					break;
				case CommonImageKind.StructurePrivate:
					sb.Append(EncodedStrings.Get(205370));
					break;
				case CommonImageKind.StructurePublic:
					sb.Append(EncodedStrings.Get(209322));
					break;
				case CommonImageKind.StructureProtected:
					sb.Append(EncodedStrings.Get(208318));
					break;
				case CommonImageKind.Warning:
					sb.Append(EncodedStrings.Get(217106));
					break;
				case CommonImageKind.XmlAttribute:
					// Reuses the FieldPublic string (169896), matching the sharing in the dark
					// builder.
					sb.Append(EncodedStrings.Get(169896));
					break;
				case CommonImageKind.XmlCDataSection:
					sb.Append(EncodedStrings.Get(209786));
					break;
				case CommonImageKind.XmlComment:
					sb.Append(EncodedStrings.Get(211136));
					break;
				case CommonImageKind.XmlDeclaration:
					sb.Append(EncodedStrings.Get(212696));
					break;
				case CommonImageKind.XmlTag:
					sb.Append(EncodedStrings.Get(215782));
					break;
				case CommonImageKind.XmlProcessingInstruction:
					sb.Append(EncodedStrings.Get(213988));
					break;
				default:
					// Same exception argument string as the dark builder's default.
					throw new ArgumentOutOfRangeException(EncodedStrings.Get(129950));
			}
			sb.Append(EncodedStrings.Get(129964));

			return sb.ToString();
		}

		/// <summary>
		/// Creates an XAML image representing the specified <see cref="CommonImageSet"/> and <see cref="CommonImageKind"/> values.
		/// </summary>
		/// <param name="set">A <see cref="CommonImageSet"/> value.</param>
		/// <param name="kind">A <see cref="CommonImageKind"/> value.</param>
		/// <returns>An <see cref="Image"/> instance.</returns>
		private static Image CreateXamlImage(CommonImageSet set, CommonImageKind kind) {
			// Only MetroDark selects the dark strings; MetroLight and every other set get the
			// light ones.
			// Auto has no drawing of its own (the image strings have no case for it), so it shows no image.
			if (kind == CommonImageKind.Auto)
				return null;
			// An ArgumentOutOfRangeException from a builder is not caught here and reaches the
			// GetImageSource caller.
			string xaml = (set == CommonImageSet.MetroDark) ? GetXamlImageDark(kind) : GetXamlImageLight(kind);
			// The image strings are among those the code hides, which this source does not hold: with no drawing there
			// is no image.
			if (string.IsNullOrEmpty(xaml))
				return null;
			// Create a default size of 16x16
			var defaultSize = new Size(16, 16);
			// Scale it according to the dpi
			var actualSize = DpiHelper.ScaleSize(defaultSize, RasterScaleFactor);
			// Passes both the unscaled 16x16 size and the size scaled by RasterScaleFactor; the
			// factor is read at each build, so images built before a factor change keep their old
			// size.
			return DrawingHelper.CreateXamlImage(xaml, defaultSize, actualSize);
		}

		/// <summary>
		/// Gets or sets the raster scale factor used to paint XAML images.  Defaults to the detected system resolution. Users may wish to override this value to provide optimum scaling when the application is moved to different resolution monitors.
		/// </summary>
		/// <value>A <see cref="SizeF"/> defining the X and Y scale factors.</value>
		public static SizeF RasterScaleFactor {
			get { return rasterScaleFactor; }
			// Stored as given and used by the next image build in any instance; images already
			// cached are not rebuilt.
			set { rasterScaleFactor = value; }
		}

	}
}
