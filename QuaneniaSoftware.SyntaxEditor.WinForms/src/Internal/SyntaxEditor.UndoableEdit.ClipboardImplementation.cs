using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Exporters;
using QuaneniaSoftware.Text.Parsing;
#if WINFORMS
using DMW = QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
#else
#endif

namespace QuaneniaSoftware.Internal {

	internal class SyntaxEditorClipboard : SyntaxEditorClipboardBase {

		private System.Windows.Forms.IDataObject dataObject;

		/// <summary>
		/// Initializes a new instance of the SyntaxEditorClipboard class.
		/// </summary>
		internal SyntaxEditorClipboard() {
			dataObject = new System.Windows.Forms.DataObject();
		}

		/// <summary>
		/// Initializes a new instance of the SyntaxEditorClipboard class.
		/// </summary>
		/// <param name="dataObject">An IDataObject.</param>
		internal SyntaxEditorClipboard(System.Windows.Forms.IDataObject dataObject) {
			if (dataObject == null)
				throw new ArgumentNullException("dataObject");
			this.dataObject = dataObject;
		}

		/// <summary>
		/// Adds text in various clipboard formats to the clipboard data object.
		/// </summary>
		/// <param name="sourceEditor">The <see cref="DMW.SyntaxEditor"/> that is the source of the text to be added.</param>
		/// <param name="sourceSnapshot">A <see cref="ITextSnapshot"/> of the documenting being added.</param>
		/// <param name="sourceRanges">An IList collection of ranges being added.</param>
		internal void AddClipboardText(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor sourceEditor, QuaneniaSoftware.Text.ITextSnapshot sourceSnapshot, IList<TextRange> sourceRanges) {

			if (sourceEditor == null)
				throw new ArgumentNullException("sourceEditor");

			if (sourceSnapshot == null)
				throw new ArgumentNullException("sourceSnapshot");

			if (sourceRanges == null)
				throw new ArgumentNullException("sourceRanges");

			if (sourceRanges.Count > 0) {
				TextExporterFactory factory = new TextExporterFactory(sourceEditor.HighlightingStyleRegistry);

				// Create the exporters
				List<ITextExporter> textExporters = new List<ITextExporter>();
				if (sourceEditor.CanCutCopyDragWithHtml)
					textExporters.Add(factory.CreateHtmlClipboard());
				if (sourceEditor.CanCutCopyDragWithRtf)
					textExporters.Add(factory.CreateRtf());

				// Try to add clipboard text
				if (textExporters.Count > 0) {
					foreach (ITextExporter textExporter in textExporters) {
						if ((textExporter != null) && !String.IsNullOrEmpty(textExporter.DataFormat)) {

							// Export
							string exportText = textExporter.Export(sourceSnapshot, sourceRanges);
							if (exportText != null)
								EnsureSetData(textExporter.DataFormat, exportText, true);
						}
					}
				}
			}
		}

		/// <summary>
		/// Adds metadata about the associated <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor"/> to the clipboard.
		/// </summary>
		/// <param name="textView">The <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorView"/> being copied.</param>
		internal void AddClipboardProgrammaticMetadata(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorView textView) {

			TextPositionRange selectionRange = textView.Selection.PositionRange;

			// Save the source view unique ID
			EnsureSetData(this.SourceViewUniqueIdClipboardFormat, textView.UniqueId.ToString(), false);

			// Save the source document unique ID
			EnsureSetData(this.SourceDocumentUniqueIdClipboardFormat, ((IParseTarget)textView.SyntaxEditor.Document).UniqueId.ToString(), false);

			// Save the source positions
			EnsureSetData(this.SourcePositionRangeClipboardFormat, 
				String.Format(CultureInfo.InvariantCulture, "({0}, {1}) - ({2}, {3})",
				selectionRange.StartPosition.Line,
				selectionRange.StartPosition.Character,
				selectionRange.EndPosition.Line,
				selectionRange.EndPosition.Character), false);
		}

		/// <summary>
		/// Returns the data stored by the IDataObject formatted to the specified clipboard format.
		/// </summary>
		/// <param name="format">A DataFormat.</param>
		/// <returns>The data of the specified format requested.</returns>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public override object GetData(string format) {
			object returnObject = null;
			try {
				if (GetDataPresent(format)) {
					try {
						returnObject = dataObject.GetData(format, false);
					}
					catch (OutOfMemoryException) {
					}
					catch (SystemException) {
						// Thrown if another application is using the clipboard.
						// Wait and then try to get the data again
						try {
							System.Threading.Thread.Sleep(100);
							returnObject = dataObject.GetData(format, false);
						}
						catch (SystemException) {
						}
					}
				}
			}
			catch {
			}
			return returnObject;
		}

		/// <summary>
		/// Returns whether data is stored in a specific format.
		/// </summary>
		/// <param name="format">A DataFormat.</param>
		/// <returns>Whether there is data stored in a specific format.</returns>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public override bool GetDataPresent(string format) {
			try {
				return dataObject.GetDataPresent(format, false);
			}
			catch (SystemException) {
				// Thrown if another application is using the clipboard.
				// Wait and then try to get the data again.
				try {
					System.Threading.Thread.Sleep(100);
					return dataObject.GetDataPresent(format, false);
				}
				catch (SystemException) {
					return false;
				}
			}
		}

		/// <summary>
		/// Stores the specified data in the IDataObject using the specified clipboard format.
		/// </summary>
		/// <param name="format">A DataFormat.</param>
		/// <param name="data">An Object.</param>
		/// <param name="autoConvert">Whether the data may be converted to other formats.</param>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		protected override void EnsureSetData(string format, object data, bool autoConvert) {
			try {
				dataObject.SetData(format, autoConvert, data);
			}
			catch (SystemException) {
				// Thrown if another application is using the clipboard.
				// Wait and then try to set the data again.
				try {
					System.Threading.Thread.Sleep(100);
					dataObject.SetData(format, autoConvert, data);
				}
				catch (SystemException) {
				}
			}
		}

		/// <summary>
		/// Returns the data stored in the clipboard as an IDataObject.
		/// </summary>
		/// <returns>The IDataObject.</returns>
		public override System.Windows.Forms.IDataObject ToDataObject() {
			return dataObject;
		}
	}
}
