/*
 * Converts a highlighting style color palette to and from an XML string. Serialize writes a root
 * element with a version attribute and an optional name. Under it goes one child element per
 * palette key, in sorted order, with one attribute for each color that is set, written as a web
 * color string. Deserialize loads the whole string into an XDocument and reads it only when the
 * root name matches the one Serialize writes. It feeds each matching child's colors back through
 * the palette setters, never clearing the palette first, so styles and colors missing from the XML
 * keep their current values.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting.Implementation {
	public class HighlightingStyleColorPaletteSerializer {

		public HighlightingStyleColorPaletteSerializer() {
			QuaneniaSoftware.Internal.RuntimeInitializer.Initialize();
		}

		private static System.Xml.XmlReader CreateReader(string xml) {
			return System.Xml.XmlReader.Create(new System.IO.StringReader(xml), CreateReaderSettings());
		}

		/// <summary>
		/// Dropping comments, processing instructions and whitespace means Elements() sees only
		/// real elements. CloseInput disposes the StringReader together with the reader.
		/// </summary>
		private static System.Xml.XmlReaderSettings CreateReaderSettings() {
			return new System.Xml.XmlReaderSettings(){CloseInput = true, IgnoreComments = true, IgnoreProcessingInstructions = true, IgnoreWhitespace = true};
		}

		private static System.Xml.XmlWriter CreateWriter(System.Text.StringBuilder output) {
			return System.Xml.XmlWriter.Create(output, CreateWriterSettings());
		}

		private static System.Xml.XmlWriterSettings CreateWriterSettings() {
			return new System.Xml.XmlWriterSettings(){OmitXmlDeclaration = true, Indent = true, IndentChars = QuaneniaSoftware.Internal.EncodedStrings.Get(29512)};
		}

		/// <summary>
		/// A missing attribute, or a value that TryFromWebColor rejects, is skipped without
		/// throwing. Because the setter only ever receives a non-null color, reading can set a
		/// color but never clear one.
		/// </summary>
		private static void ReadColor(System.Xml.Linq.XAttribute colorAttribute, System.Action<System.Nullable<System.Drawing.Color>> setter) {
			string value = colorAttribute?.Value;

			QuaneniaSoftware.UI.WinForms.Drawing.UIColor color;
			if (value != null && QuaneniaSoftware.UI.WinForms.Drawing.UIColor.TryFromWebColor(value, out color)) {
				setter.Invoke(new System.Nullable<System.Drawing.Color>((System.Drawing.Color)color));
			}
		}

		private static void ReadPalette(System.Xml.Linq.XElement paletteElement, PaletteReference reference) {
			// Only direct children are visited. Children with any other name, and anything nested
			// deeper, are ignored.
			foreach (System.Xml.Linq.XElement element in paletteElement.Elements()) {
				if (element.Name.LocalName == QuaneniaSoftware.Internal.EncodedStrings.Get(221968)) {
					ReadStyle(element, reference);
				}
			}
		}

		private static void ReadStyle(System.Xml.Linq.XElement styleElement, PaletteReference reference) {
			if (!styleElement.HasAttributes) {
				return;
			}

			// The key is matched on local name only, so a namespace prefix does not matter. A
			// style element without a key is skipped entirely.
			string key = System.Linq.Enumerable.FirstOrDefault<System.Xml.Linq.XAttribute>(styleElement.Attributes(), x => x.Name.LocalName == QuaneniaSoftware.Internal.EncodedStrings.Get(1062))?.Value;
			if (key == null) {
				return;
			}

			IHighlightingStyleColorPalette palette = reference.Palette;
			// The key attribute itself and any unknown attributes fall through every branch and
			// are ignored.
			foreach (System.Xml.Linq.XAttribute attribute in styleElement.Attributes()) {
				string name = attribute.Name.LocalName;
				if (name == QuaneniaSoftware.Internal.EncodedStrings.Get(2344)) {
					ReadColor(attribute, color => palette.SetForeground(key, color, true));
				}
				else if (name == QuaneniaSoftware.Internal.EncodedStrings.Get(2368)) {
					ReadColor(attribute, color => palette.SetBackground(key, color, true));
				}
				else if (name == QuaneniaSoftware.Internal.EncodedStrings.Get(221988)) {
					ReadColor(attribute, color => palette.SetBorder(key, color, true));
				}
				else if (name == QuaneniaSoftware.Internal.EncodedStrings.Get(222004)) {
					ReadColor(attribute, color => palette.SetStrikethrough(key, color, true));
				}
				else if (name == QuaneniaSoftware.Internal.EncodedStrings.Get(222034)) {
					ReadColor(attribute, color => palette.SetUnderline(key, color, true));
				}
			}
		}

		/// <summary>
		/// A null color writes no attribute at all, so an unset color comes back absent and
		/// ReadColor leaves it unchanged on load.
		/// </summary>
		private static void WriteColor(System.Xml.XmlWriter writer, string attributeName, System.Func<System.Nullable<System.Drawing.Color>> getter) {
			System.Nullable<System.Drawing.Color> color = getter.Invoke();
			if (color.HasValue) {
				writer.WriteAttributeString(attributeName, ((QuaneniaSoftware.UI.WinForms.Drawing.UIColor)color.Value).ToWebColor());
			}
		}

		private static void WritePalette(System.Xml.XmlWriter writer, PaletteReference reference) {
			writer.WriteStartElement(QuaneniaSoftware.Internal.EncodedStrings.Get(222056));

			// Deserialize never reads this version, so documents are not checked against it.
			int version = 1;
			writer.WriteAttributeString(QuaneniaSoftware.Internal.EncodedStrings.Get(222118), version.ToString());

			// A null or whitespace-only name is omitted. ReadPalette does not read the name back.
			if (!string.IsNullOrWhiteSpace(reference.Palette.Name)) {
				writer.WriteAttributeString(QuaneniaSoftware.Internal.EncodedStrings.Get(222136), reference.Palette.Name);
			}

			System.Collections.Generic.IEnumerable<string> keys = reference.Palette.Keys;
			// Sorting makes the output stable for the same contents; for example, keys {"b","a"}
			// are written "a" then "b". ToArray takes a snapshot before the getters run, and null
			// Keys yields an empty palette element.
			System.Collections.Generic.IEnumerable<string> sortedKeys = (keys != null
				? System.Linq.Enumerable.ToArray<string>(System.Linq.Enumerable.OrderBy<string, string>(keys, x => x))
				: null) ?? System.Linq.Enumerable.Empty<string>();

			foreach (string key in sortedKeys) {
				WriteStyle(writer, reference, key);
			}

			writer.WriteEndElement();
		}

		private static void WriteStyle(System.Xml.XmlWriter writer, PaletteReference reference, string key) {
			// A null key is skipped because an element without a key could not be read back.
			if (key == null) {
				return;
			}

			IHighlightingStyleColorPalette palette = reference.Palette;

			writer.WriteStartElement(QuaneniaSoftware.Internal.EncodedStrings.Get(221968));
			writer.WriteAttributeString(QuaneniaSoftware.Internal.EncodedStrings.Get(1062), key);
			// These attribute names must match the ones ReadStyle compares, or colors will not
			// round-trip; changing one side requires changing the other.
			WriteColor(writer, QuaneniaSoftware.Internal.EncodedStrings.Get(2344), () => palette.GetForeground(key));
			WriteColor(writer, QuaneniaSoftware.Internal.EncodedStrings.Get(2368), () => palette.GetBackground(key));
			WriteColor(writer, QuaneniaSoftware.Internal.EncodedStrings.Get(221988), () => palette.GetBorder(key));
			WriteColor(writer, QuaneniaSoftware.Internal.EncodedStrings.Get(222004), () => palette.GetStrikethrough(key));
			WriteColor(writer, QuaneniaSoftware.Internal.EncodedStrings.Get(222034), () => palette.GetUnderline(key));
			writer.WriteEndElement();
		}


		/// <summary>
		/// Malformed XML makes XDocument.Load throw. A well-formed document with a different root
		/// name is ignored without error.
		/// </summary>
		public static void Deserialize(IHighlightingStyleColorPalette colorPalette, string xml) {
			if (colorPalette == null) {
				throw new System.ArgumentNullException(QuaneniaSoftware.Internal.EncodedStrings.Get(222148));
			}

			if (xml == null) {
				throw new System.ArgumentNullException(QuaneniaSoftware.Internal.EncodedStrings.Get(222176));
			}

			PaletteReference reference = new PaletteReference(colorPalette);
			using (System.Xml.XmlReader reader = CreateReader(xml)) {
				System.Xml.Linq.XDocument document = System.Xml.Linq.XDocument.Load(reader);
				if (document?.Root?.Name.LocalName == QuaneniaSoftware.Internal.EncodedStrings.Get(222056)) {
					ReadPalette(document.Root, reference);
				}
			}
		}


		/// <summary>
		/// WriteStartDocument is called, but OmitXmlDeclaration keeps the declaration out of the
		/// output, so the text starts with the comment and then the root element.
		/// </summary>
		public static string Serialize(IHighlightingStyleColorPalette colorPalette) {
			if (colorPalette == null) {
				throw new System.ArgumentNullException(QuaneniaSoftware.Internal.EncodedStrings.Get(222148));
			}

			PaletteReference reference = new PaletteReference(colorPalette);
			System.Text.StringBuilder output = new System.Text.StringBuilder();

			string result;
			using (System.Xml.XmlWriter writer = CreateWriter(output)) {
				writer.WriteStartDocument();
				writer.WriteComment(QuaneniaSoftware.Internal.EncodedStrings.Get(222186));
				WritePalette(writer, reference);
				writer.WriteEndDocument();
				// The result is read before the writer is disposed, so Flush is needed to push
				// buffered output into the StringBuilder first.
				writer.Flush();
				result = output.ToString();
			}

			return result;
		}

		/// <summary>
		/// Wraps a palette that is guaranteed non-null and gives the read and write helpers one
		/// shared object to pass around.
		/// </summary>
		private class PaletteReference {
			private readonly IHighlightingStyleColorPalette palette;

			public PaletteReference(IHighlightingStyleColorPalette palette) {
				QuaneniaSoftware.Internal.RuntimeInitializer.Initialize();
				this.palette = palette ?? throw new System.ArgumentNullException(QuaneniaSoftware.Internal.EncodedStrings.Get(222148));
			}

			public IHighlightingStyleColorPalette Palette {
				get {
					return palette;
				}
			}
		}
	}
}
