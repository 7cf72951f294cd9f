using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Tagging.Implementation;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining.Implementation;

namespace QuaneniaSoftware.Example
{

	/// <summary>
	/// The editing features that the example's editor gives its SimpleBasic language, the way a host program adds them: the
	/// functions and subs fold (outlining), a parser squiggles the blocks that are left open or ended twice, and three
	/// adornment managers mark the text: a box around the words that match the word at the caret, the name of the block
	/// after each End Function and End Sub (intra-text), and a note with its line count above each declaration (intra-line).
	/// </summary>
	public static class SimpleBasicFeatures
	{

		// The token ids of SimpleBasic.langdef
		private const int BlockEndTokenId = 1;
		private const int BlockStartTokenId = 2;

		private static readonly Regex DeclarationPattern = new Regex(@"^[ \t]*(?:Function|Sub)[ \t]+(\w+)", RegexOptions.Multiline | RegexOptions.IgnoreCase);

		private static readonly Regex BlockEndPattern = new Regex(@"^[ \t]*End[ \t]+(?:Function|Sub)\b", RegexOptions.Multiline | RegexOptions.IgnoreCase);

		/// <summary>
		/// Registers the outliner, the parser, the parse-error tagger, the note tagger and the adornment managers on the language.
		/// </summary>
		/// <param name="language">The SimpleBasic language, before a document takes it.</param>
		public static void Register(ISyntaxLanguage language)
		{
			language.RegisterOutliner(new TokenOutliner<OutliningSource>());
			language.RegisterParser(new Parser());
			language.RegisterService(new CodeDocumentTaggerProvider<ParseErrorTagger>(typeof(ParseErrorTagger)));
			language.RegisterService(new TextViewTaggerProvider<NoteTagger>(typeof(NoteTagger)));
			language.RegisterService(new AdornmentManagerProvider<WordMatchAdornmentManager>(typeof(WordMatchAdornmentManager)));
			language.RegisterService(new AdornmentManagerProvider<BlockNameAdornmentManager>(typeof(BlockNameAdornmentManager)));
			language.RegisterService(new AdornmentManagerProvider<DeclarationNoteAdornmentManager>(typeof(DeclarationNoteAdornmentManager)));
		}

		/// <summary>
		/// Draws a note's text in gray italics at a location of the text area.
		/// </summary>
		private static void DrawNote(TextViewDrawContext context, IAdornment adornment, string text)
		{
			ITextView view = adornment.ViewLine?.View;
			if (view == null)
				return;
			using (ITextLayout layout = context.Canvas.CreateTextLayout(text, 0, view.DefaultFontFamilyName, view.DefaultFontSize, Color.Gray))
			{
				layout.SetFontStyle(0, text.Length, true);
				layout.Update();
				context.DrawText(new Point(context.TextAreaBounds.X + adornment.Location.X - view.ScrollState.HorizontalAmount, context.TextAreaBounds.Y + adornment.Location.Y), layout.Lines[0]);
			}
		}

		/// <summary>
		/// Folds each function and sub, from the end of its Function or Sub line to its End, so that a collapsed block still
		/// shows its declaration.
		/// </summary>
		public class OutliningSource : TokenOutliningSourceBase
		{
			private static readonly OutliningNodeDefinition Block = new OutliningNodeDefinition("Block") { IsImplementation = true };

			private readonly ITextSnapshot snapshot;
			private int blockStartOffset = -1;

			public OutliningSource(ITextSnapshot snapshot) : base(snapshot)
			{
				this.snapshot = snapshot;
			}

			public override OutliningNodeAction GetNodeAction(ref int offset, out IOutliningNodeDefinition definition)
			{
				if (offset == blockStartOffset)
				{
					definition = Block;
					return OutliningNodeAction.Start;
				}
				// A block's Function or Sub keyword starts it at the end of its line, where the source goes on
				OutliningNodeAction action = base.GetNodeAction(ref offset, out definition);
				if (action != OutliningNodeAction.Start)
					return action;
				offset = blockStartOffset = snapshot.Lines[snapshot.OffsetToPosition(offset).Line].EndOffset;
				return OutliningNodeAction.None;
			}

			protected override OutliningNodeAction GetNodeActionForToken(IToken token, out IOutliningNodeDefinition definition)
			{
				definition = Block;
				if (token.Id == BlockStartTokenId)
					return OutliningNodeAction.Start;
				if (token.Id == BlockEndTokenId)
					return OutliningNodeAction.End;
				definition = null;
				return OutliningNodeAction.None;
			}
		}

		/// <summary>
		/// Finds the blocks that are left open at the end of the text or ended where none is open.
		/// </summary>
		public class Parser : ParserBase
		{
			public override IParseData Parse(IParseRequest request)
			{
				var data = new ParseData(request.Snapshot);
				var open = new Stack<IToken>();
				ITextSnapshotReader reader = request.Snapshot.GetReader(0);
				for (IToken token = reader.Token; token != null; token = reader.GoToNextToken() ? reader.Token : null)
				{
					if (token.Id == BlockStartTokenId)
						open.Push(token);
					else if ((token.Id == BlockEndTokenId) && (open.Count == 0))
						data.Add(token, "This End has no block to end.");
					else if (token.Id == BlockEndTokenId)
						open.Pop();
				}
				foreach (IToken token in open)
					data.Add(token, "This block has no End.");
				return data;
			}

			private class ParseData : IParseData, IParseErrorProvider
			{
				private readonly List<IParseError> errors = new List<IParseError>();

				public ParseData(ITextSnapshot snapshot)
				{
					this.Snapshot = snapshot;
				}

				public IEnumerable<IParseError> Errors => this.errors;

				public ITextSnapshot Snapshot { get; }

				public void Add(IToken token, string description) => this.errors.Add(new ParseError(ParseErrorLevel.Error, description, token.PositionRange));
			}
		}

		/// <summary>
		/// A note that a spacer makes room for: after the End of a block (intra-text), or above a declaration (intra-line).
		/// </summary>
		public class NoteTag : IIntraTextSpacerTag, IIntraLineSpacerTag
		{
			public NoteTag(string key, string text, Size size, float baseline)
			{
				this.Key = key;
				this.Text = text;
				this.Size = size;
				this.Baseline = baseline;
			}

			public float Baseline { get; }

			public int BottomMargin => 0;

			public bool IsSpacerBefore => false;

			public object Key { get; }

			public Size Size { get; }

			public string Text { get; }

			public int TopMargin => this.Size.Height;
		}

		/// <summary>
		/// Tags, for a view, the declarations of functions and subs with a note above them and the End of each with its name.
		/// </summary>
		public class NoteTagger : TaggerBase<IIntraTextSpacerTag>, ITagger<IIntraLineSpacerTag>
		{
			private readonly ITextView view;

			public NoteTagger(ITextView view) : base("Note", null, view.SyntaxEditor.Document, true)
			{
				this.view = view;
			}

			/// <summary>
			/// Returns the notes in the ranges: the intra-line ones, or the intra-text ones.
			/// </summary>
			private IEnumerable<TagSnapshotRange<NoteTag>> GetNotes(NormalizedTextSnapshotRangeCollection snapshotRanges, bool isIntraLine)
			{
				foreach (TextSnapshotRange snapshotRange in snapshotRanges)
				{
					ITextSnapshot snapshot = snapshotRange.Snapshot;
					string text = snapshot.Text;
					List<Match> declarations = DeclarationPattern.Matches(text).Cast<Match>().ToList();
					foreach (Match match in (isIntraLine ? DeclarationPattern : BlockEndPattern).Matches(text))
					{
						if ((match.Index + match.Length < snapshotRange.StartOffset) || (match.Index > snapshotRange.EndOffset))
							continue;
						Match declaration = declarations.LastOrDefault(candidate => candidate.Index <= match.Index);
						if (declaration == null)
							continue;
						string note;
						if (isIntraLine)
						{
							Match end = BlockEndPattern.Matches(text, match.Index).Cast<Match>().FirstOrDefault();
							int lines = (end != null) ? snapshot.OffsetToPosition(end.Index).Line - snapshot.OffsetToPosition(match.Index).Line + 1 : 1;
							note = string.Format("{0}: {1} lines", declaration.Groups[1].Value, lines);
						}
						else
							note = "  ' " + declaration.Groups[1].Value;
						var range = new TextSnapshotRange(snapshot, isIntraLine ? snapshot.Lines[snapshot.OffsetToPosition(match.Index).Line].StartOffset : match.Index, match.Index + match.Length);
						yield return new TagSnapshotRange<NoteTag>(range, this.CreateTag((isIntraLine ? "above " : "after ") + range.StartOffset, note));
					}
				}
			}

			private NoteTag CreateTag(string key, string text)
			{
				using (var font = new Font(this.view.DefaultFontFamilyName, this.view.DefaultFontSize, FontStyle.Italic))
				{
					Size size = TextRenderer.MeasureText(text, font, Size.Empty, TextFormatFlags.NoPadding);
					return new NoteTag(key, text, size, font.GetHeight() * font.FontFamily.GetCellAscent(font.Style) / font.FontFamily.GetLineSpacing(font.Style));
				}
			}

			public override IEnumerable<TagSnapshotRange<IIntraTextSpacerTag>> GetTags(NormalizedTextSnapshotRangeCollection snapshotRanges, object parameter) =>
				this.GetNotes(snapshotRanges, false).Select(tag => new TagSnapshotRange<IIntraTextSpacerTag>(tag.SnapshotRange, tag.Tag));

			IEnumerable<TagSnapshotRange<IIntraLineSpacerTag>> ITagger<IIntraLineSpacerTag>.GetTags(NormalizedTextSnapshotRangeCollection snapshotRanges, object parameter) =>
				this.GetNotes(snapshotRanges, true).Select(tag => new TagSnapshotRange<IIntraLineSpacerTag>(tag.SnapshotRange, tag.Tag));
		}

		/// <summary>
		/// Draws the name of a block in the spacer after its End (an intra-text adornment).
		/// </summary>
		public class BlockNameAdornmentManager : IntraTextAdornmentManagerBase<IEditorView, NoteTag>
		{
			public BlockNameAdornmentManager(IEditorView view) : base(view, AdornmentLayerDefinitions.Decorations)
			{
				this.IsActive = true;
			}

			protected override void AddAdornment(AdornmentChangeReason reason, ITextViewLine viewLine, TagSnapshotRange<NoteTag> tagRange, TextBounds bounds)
			{
				string text = tagRange.Tag.Text;
				this.AdornmentLayer.AddAdornment(reason, (context, adornment) => DrawNote(context, adornment, text), bounds.Rect, tagRange.Tag.Key, viewLine);
			}
		}

		/// <summary>
		/// Draws the note above a declaration in the spacer over its line (an intra-line adornment).
		/// </summary>
		public class DeclarationNoteAdornmentManager : IntraLineAdornmentManagerBase<IEditorView, NoteTag>
		{
			public DeclarationNoteAdornmentManager(IEditorView view) : base(view, AdornmentLayerDefinitions.Decorations)
			{
				this.IsActive = true;
			}

			protected override void AddAdornment(ITextViewLine viewLine, TagSnapshotRange<NoteTag> tagRange)
			{
				string text = tagRange.Tag.Text;
				var bounds = new Rectangle(viewLine.TextBounds.X, viewLine.Bounds.Y, tagRange.Tag.Size.Width, viewLine.TopMargin);
				this.AdornmentLayer.AddAdornment(AdornmentChangeReason.ViewLineAddedOrUpdated, (context, adornment) => DrawNote(context, adornment, text), bounds, tagRange.Tag.Key, viewLine);
			}
		}

		/// <summary>
		/// Draws a box around each word on the visible lines that matches the word at the caret.
		/// </summary>
		public class WordMatchAdornmentManager : AdornmentManagerBase<IEditorView>
		{
			public WordMatchAdornmentManager(IEditorView view) : base(view, AdornmentLayerDefinitions.Highlight)
			{
				this.IsActive = true;
				view.TextAreaLayout += this.OnViewChanged;
				view.SyntaxEditor.ViewSelectionChanged += this.OnViewChanged;
			}

			private void OnViewChanged(object sender, EventArgs e)
			{
				IEditorView view = this.View;
				this.AdornmentLayer.RemoveAllAdornments(AdornmentChangeReason.Other);
				TextRange wordRange = view.GetCurrentWordTextRange();
				string word = view.CurrentSnapshot.GetSubstring(wordRange);
				if (wordRange.IsZeroLength || !char.IsLetter(word[0]))
					return;
				var pattern = new Regex(@"\b" + Regex.Escape(word) + @"\b");
				foreach (ITextViewLine viewLine in view.VisibleViewLines)
				{
					foreach (Match match in pattern.Matches(viewLine.Text))
					{
						foreach (TextBounds bounds in viewLine.GetTextBounds(new TextRange(viewLine.StartOffset + match.Index, viewLine.StartOffset + match.Index + match.Length)))
						{
							this.AdornmentLayer.AddAdornment(AdornmentChangeReason.Other, (context, adornment) => context.DrawRoundedRectangle(
								new Rectangle(context.TextAreaBounds.X + adornment.Location.X - view.ScrollState.HorizontalAmount, context.TextAreaBounds.Y + adornment.Location.Y, adornment.Size.Width, adornment.Size.Height),
								2f, Color.DarkOrange, LineKind.Solid, 1f), bounds.Rect, word, viewLine);
						}
					}
				}
			}

			protected override void OnClosed()
			{
				this.View.TextAreaLayout -= this.OnViewChanged;
				this.View.SyntaxEditor.ViewSelectionChanged -= this.OnViewChanged;
				this.AdornmentLayer.RemoveAllAdornments(AdornmentChangeReason.ManagerClosed);
				base.OnClosed();
			}
		}

	}

}
