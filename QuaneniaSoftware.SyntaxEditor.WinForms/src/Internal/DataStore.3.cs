#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Windows.Forms;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Exporters;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation;

// ReSharper disable once CheckNamespace
namespace QuaneniaSoftware.Internal {
	/// <summary>
	/// Provides a mechanism to manipulate data.
	/// </summary>
	internal abstract class DataStore : IDataStore {
		/// <summary>
		/// Implementations decide how write failures are handled; callers here assume a failed
		/// write does not throw.
		/// </summary>
		protected abstract void SetDataProtected(string format, object data, bool isEncoded);

		/// <summary>
		/// Gets the data using the specified format.
		/// </summary>
		/// <param name="format">The format type.</param>
		/// <returns>The data.</returns>
		public abstract object? GetData(string format);

		/// <summary>
		/// Returns a value indicating whether a specified format is available in the data.
		/// </summary>
		/// <param name="format">The format type.</param>
		/// <returns>
		/// <see langword="true"/> if the <paramref name="format"/> is available; otherwise,
		/// <see langword="false"/>.
		/// </returns>
		public abstract bool GetDataPresent(string format);

		/// <summary>
		/// Returns an <see cref="IDataObject"/> wrapping the data in the store.
		/// </summary>
		/// <returns>An <see cref="IDataObject"/> wrapping the data in the store.</returns>
		public abstract IDataObject ToDataObject();

		#region AddAllFormats

		/// <summary>
		/// Adds all formats for the specified text snapshot and text ranges.
		/// </summary>
		/// <param name="editor">A <see cref="SyntaxEditor"/> that is the parent container for the <paramref name="snapshot"/>.</param>
		/// <param name="snapshot">An <see cref="ITextSnapshot"/> the <paramref name="textRanges"/> reference to.</param>
		/// <param name="textRanges">A list of <see cref="TextRange"/> objects that reference text in the <paramref name="snapshot"/>.</param>
		internal void AddAllFormats(SyntaxEditor editor, ITextSnapshot snapshot, IList<TextRange> textRanges) {
			if (editor == null) {
				throw new ArgumentNullException(nameof(editor));
			}

			if (snapshot == null) {
				throw new ArgumentNullException(nameof(snapshot));
			}

			if (textRanges == null) {
				throw new ArgumentNullException(nameof(textRanges));
			}

			// An empty range list exports nothing, so no HTML or RTF formats are added.
			if (textRanges.Count > 0) {
				// Create a temporary text exporter
				var exporterFactory = new TextExporterFactory(editor.HighlightingStyleRegistry);
				var exporters = new List<ITextExporter>();
				if (editor.CanCutCopyDragWithHtml) {
					exporters.Add(exporterFactory.CreateHtmlClipboard());
				}

				if (editor.CanCutCopyDragWithRtf) {
					exporters.Add(exporterFactory.CreateRtf());
				}

				if (exporters.Count > 0) {
					foreach (ITextExporter? exporter in exporters) {
						// Exporters with no data format are skipped because there is no clipboard
						// format name to store them under.
						if (exporter != null && !string.IsNullOrEmpty(exporter.DataFormat)) {
							var data = exporter.Export(snapshot, textRanges);
							if (data != null) {
								// Exported rich data is stored with isEncoded true, unlike the
								// view, document and selection markers.
								this.SetDataProtected(exporter.DataFormat, data, true);
							}
						}
					}
				}
			}
		}

        #endregion
        #region TryParseTextPositionRange

        /// <summary>
        /// Expects exactly four integers separated by semicolons; any other shape returns
        /// TextPositionRange.Empty.
        /// </summary>
        private static TextPositionRange TryParseTextPositionRange(string? s) {
	        if (!string.IsNullOrWhiteSpace(s)) {
		        var split = s.Split(';');
		        if ((split.Length == 4) &&
		            int.TryParse(split[0], out var startLine) &&
		            int.TryParse(split[1], out var startChar) &&
		            int.TryParse(split[2], out var endLine) &&
		            int.TryParse(split[3], out var endChar)) {
			        var result = new TextPositionRange(startLine, startChar, endLine, endChar);
			        return result;
		        }
	        }

	        return TextPositionRange.Empty;
        }
        #endregion
        #region TryParseTextRange
        /// <summary>
        /// Expects exactly two integers separated by semicolons; malformed input returns
        /// TextRange.Deleted, which the caller drops.
        /// </summary>
        private static TextRange TryParseTextRange(string? s) {
	        if (!string.IsNullOrWhiteSpace(s)) {
		        var split = s.Split(';');
		        if ((split.Length == 2) &&
		            int.TryParse(split[0], out var firstOffset) &&
		            int.TryParse(split[1], out var endOffset)) {
			        var result = new TextRange(firstOffset, endOffset);
			        return result;
		        }
	        }

	        return TextRange.Deleted;
        }

        #endregion
		#region TryParseText

		/// <summary>
		/// The first line holds the position range and each later line one text range; null text
		/// yields Empty and no list.
		/// </summary>
		private static void TryParseText(string? text, out TextPositionRange positionRange, out List<TextRange>? textRanges) {
            positionRange = TextPositionRange.Empty;
            textRanges = null;
			if (text == null) {
				return;
			}

			var split1 = text.Split('\n');
			// The first segment is always present because Split returns at least one element.
			positionRange = TryParseTextPositionRange(split1[0]);
			if (split1.Length > 1) {
				// Only allocated when range lines follow; malformed lines are skipped, so the list
				// may end up empty.
				textRanges = new List<TextRange>(split1.Length - 1);
				for (var index = 1; index < split1.Length; index++) {
					var range = TryParseTextRange(split1[index]);
					if (!range.IsDeleted) {
						textRanges.Add(range);
					}
				}
			}
		}
        #endregion

        #region TryGetSelection

        /// <summary>
        /// Returns null when no usable position range was stored, such as a missing, non-string or
        /// malformed selection format.
        /// </summary>
        internal Tuple<TextPositionRange, List<TextRange>?>? TryGetSelection() {
            TryParseText(this.GetData(Constants.DataFormats.Selection) as string, out var positionRange, out var textRanges);
            if (positionRange.IsEmpty) {
                return null;
            }

            return new Tuple<TextPositionRange, List<TextRange>?>(positionRange, textRanges);
        }
        #endregion
        #region FormatData

        /// <summary>
        /// Produces a newline-separated layout: first the position range, then one line per text
        /// range.
        /// </summary>
        private static string FormatData(TextPositionRange positionRange, IList<TextRange>? textRanges) {
			if (positionRange.IsEmpty) {
				// An empty position range gives null despite the non-nullable return type.
				return (null)!;
			}

			// Four numeric fields, matching the layout the position range reader expects.
			var result = $"{positionRange.StartPosition.Line};{positionRange.StartPosition.Character};{positionRange.EndPosition.Line};{positionRange.EndPosition.Character}";

			if (textRanges == null || textRanges.Count == 0) {
				return result;
			}

			var builder = new StringBuilder(result);
			foreach (var range in textRanges) {
				// A deleted range formats as null, and StringBuilder appends nothing for null,
				// leaving an empty line.
				var rangeData = FormatData(range);
				builder.Append('\n').Append(rangeData);
			}
			return builder.ToString();
		}
        /// <summary>
        /// Two numeric fields, matching the layout the text range reader expects.
        /// </summary>
        private static string? FormatData(TextRange textRange) => textRange.IsDeleted ? (null!) : $"{textRange.FirstOffset};{textRange.EndOffset}";
        #endregion

        #region AddTextFormat

        /// <summary>
        /// Adds the view, document and selection information for the specified view.
        /// </summary>
        /// <param name="view">The <see cref="IEditorView"/> to pull data from.</param>
        internal void AddTextFormat(IEditorView view) {
            // Ids are written as strings without encoding so they can later be compared against
            // the current view and document.
            this.SetDataProtected(Constants.DataFormats.ViewUniqueId, view.UniqueId.ToString(), false);
            this.SetDataProtected(Constants.DataFormats.DocumentUniqueId, ((IParseTarget)view.SyntaxEditor.Document).UniqueId.ToString(), false);
            // Selection data may be null when the position range is empty.
            var selectionData = FormatData(view.Selection.PositionRange, view.Selection.GetTextRanges());
            this.SetDataProtected(Constants.DataFormats.Selection, selectionData, false);
        }
        #endregion

        #region SetData

        /// <summary>
        /// Sets the provided data with the specified format.
        /// </summary>
        /// <param name="format">The format type.</param>
        /// <param name="data">The data.</param>
        public void SetData(string format, object data) => this.SetDataProtected(format, data, false);

        #endregion

        #region GetText

        /// <summary>
        /// Gets the text in the store into its string representation.
        /// </summary>
        /// <returns>A <see langword="string"/> representation of the text.</returns>
        public string GetText() {
            // Unicode text is preferred; an empty string falls through to the ANSI format and then
            // to System.String.
            if (this.GetData(DataFormats.UnicodeText) is string result) {
                if (!string.IsNullOrEmpty(result)) {
                    return result;
                }
            }

            if (this.GetData(DataFormats.Text) is string result2) {
                if (!string.IsNullOrEmpty(result2)) {
                    return result2;
                }
            }

            // May return null when none of the three formats holds a string.
            return (this.GetData(DataFormats.StringFormat) as string)!;
        }
        #endregion
        #region SetText

        /// <summary>
        /// Sets the provided text with the specified format.
        /// </summary>
        /// <param name="value">The text value.</param>
        /// <param name="kind">The <see cref="DataStoreTextKind"/>.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void SetText(string? value, DataStoreTextKind kind) {
            try {
                // Set the DataFormats.UnicodeText and DataFormats.Text
                this.SetDataProtected(DataFormats.UnicodeText, value!, true);
                this.SetDataProtected(DataFormats.Text, value!, true);

                // Set the System.String
                if (this.GetDataPresent(DataFormats.StringFormat)) {
                    // Plain text is written under the name of the string type, but only when that
                    // format is already present.
                    this.SetDataProtected(typeof(string).FullName!, value!, false);
                }

                // Set the DataFormats.Html
                if (this.GetDataPresent(DataFormats.Html)) {
                    var fragment = HtmlContentProvider.AsHtmlDataFragment(value!, false);
                    this.SetDataProtected(DataFormats.Html, HtmlClipboardEncoder.Encode(fragment), false);
                }

                // Set the DataFormats.Rtf
                if (this.GetDataPresent(DataFormats.Rtf)) {
                    this.SetDataProtected(DataFormats.Rtf, RtfTextConverter.ConvertTextToRtf(value!), false);
                }

                // Default kind adds no marker; a marker set by an earlier call is never removed
                // here.
                switch (kind) {
                // Set the isBlock or isFullLine formats
                case DataStoreTextKind.Block: {
                    this.SetDataProtected(Constants.DataFormats.IsBlock, true, false);
                    break;
                }

                case DataStoreTextKind.FullLine: {
                    this.SetDataProtected(Constants.DataFormats.IsFullLine, true, false);
                    break;
                }
                }
            }
            catch {
                // Just ignore problems...the clipboard object (on remote desktop) is sometimes
                //   transient and will no longer be valid
            }
        }
        #endregion

        #region TextKind

        /// <summary>
        /// Gets the <see cref="DataStoreTextKind"/>.
        /// </summary>
        /// <value>The <see cref="DataStoreTextKind"/>.</value>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public DataStoreTextKind TextKind {
            get {
                try {
                    // Block wins if both markers are present; any query error falls back to
                    // Default.
                    if (this.GetDataPresent(Constants.DataFormats.IsBlock)) {
                        return DataStoreTextKind.Block;
                    }

                    if (this.GetDataPresent(Constants.DataFormats.IsFullLine)) {
                        return DataStoreTextKind.FullLine;
                    }
                }
                catch {
                }
                return DataStoreTextKind.Default;
            }
        }
        #endregion
    }
}
