namespace QuaneniaSoftware.Text.Tagging.Implementation {
	
	using System;
	using QuaneniaSoftware.Text.Parsing;
	using QuaneniaSoftware.Text.Utility;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation;
	using System.Diagnostics.CodeAnalysis;

	/// <summary>
	/// Represents a collection of single use squiggle tags that correspond to a document's parse errors.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
	[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Tagger")]
	public class ParseErrorTagger : CollectionTagger<ISquiggleTag> {
		
		private WeakEventListener<ParseErrorTagger, EventArgs> weakCodeDocumentParseDataParsed;
		private int maximumParseErrorCount = 50;

		/// <summary>
		/// Initializes a new instance of the <see cref="ParseErrorTagger"/> class.
		/// </summary>
		/// <param name="document">The <see cref="ICodeDocument"/> whose parse errors are tagged.</param>
		public ParseErrorTagger(ICodeDocument document) : base("ParseError", null, document, true) {
			weakCodeDocumentParseDataParsed = new WeakEventListener<ParseErrorTagger, EventArgs>(this,
				(ParseErrorTagger tagger, object source, EventArgs e) => tagger.OnCodeDocumentParseDataParsed(source, e),
				listener => document.ParseDataChanged -= listener.OnEvent);
			document.ParseDataChanged += weakCodeDocumentParseDataParsed.OnEvent;
			UpdateTags();
		}

		/// <summary>
		/// Gets or sets the maximum number of parse errors to show.  The default is 50.
		/// </summary>
		public int MaximumParseErrorCount {
			get { return maximumParseErrorCount; }
			set {
				if (maximumParseErrorCount != value) {
					// A negative value is stored as 0, and any accepted change rebuilds the tags
					// immediately.
					maximumParseErrorCount = Math.Max(0, value);
					UpdateTags();
				}
			}
		}

		/// <summary>
		/// Called when the current instance is being closed.
		/// </summary>
		protected override void OnClosed() {
			// Detaching and then nulling the listener means a second close does nothing, and parse
			// events no longer reach UpdateTags.
			while (weakCodeDocumentParseDataParsed != null) {
				weakCodeDocumentParseDataParsed.Detach();
				weakCodeDocumentParseDataParsed = null;
			}

			base.OnClosed();
		}

		private void OnCodeDocumentParseDataParsed(object source, EventArgs eventArgs) {
			UpdateTags();
		}

		private void UpdateTags() {
			using (CreateBatch()) {
				// Clearing first removes every old squiggle, including when the new parse data has
				// no errors or no provider.
				this.Clear();

				if (this.Document != null) {
					IParseData parseData = this.Document.ParseData;
					if (parseData is IParseErrorProvider) {
						IParseErrorProvider parseErrorProvider = (IParseErrorProvider)parseData;
						if (parseErrorProvider.Errors != null) {
							// Uses the document's current snapshot when the provider does not
							// report the snapshot it parsed.
							ITextSnapshot snapshot = parseErrorProvider.Snapshot ?? this.Document.CurrentSnapshot;
							int documentLineCount = snapshot.Lines.Count;
							TextPosition position;
							int errorDebugCount = 0;
							foreach (IParseError error in parseErrorProvider.Errors) {
								// Safeguard against too many parse errors
								if (errorDebugCount++ > maximumParseErrorCount) {
									break;
								}

								// Ensure the parse error is within the document
								position = error.PositionRange.StartPosition;
								if (position.Line < 0)
									continue;
								position = error.PositionRange.EndPosition;
								if (position.Line >= documentLineCount)
									continue;

								int startOffset = snapshot.PositionToOffset(error.PositionRange.StartPosition);
								int endOffset = snapshot.PositionToOffset(error.PositionRange.EndPosition);
								position = error.PositionRange.EndPosition;
								// On any line but the last, a column past the line's text moves
								// the end one offset further, so the squiggle covers the line
								// break.
								if ((position.Line < documentLineCount - 1) && (position.Character > snapshot.Lines[position.Line].Length))
									endOffset++;

								TextSnapshotRange range = new TextSnapshotRange(snapshot, startOffset, endOffset);
								// Empty ranges are dropped, except one at the very end of the
								// snapshot, so an error reported at the end of the text still
								// shows.
								if ((range.IsZeroLength) && (startOffset != snapshot.Length))
									continue;

								SquiggleTag errorTag = new SquiggleTag(error.ClassificationType, new PlainTextContentProvider(error.Description));
								// Stored as a version range so the squiggle follows later edits
								// until the next parse.
								this.Add(new TagVersionRange<ISquiggleTag>(range.ToVersionRange(TextRangeTrackingModes.Default), errorTag));
							}
						}
					}
				}
			}
		}
	}
}
