using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.LLParser;

namespace QuaneniaSoftware.Text.Analysis.Implementation
{
	/// <summary>
	/// Represents a code block finder that uses the AST of LL parse data to determine the code block.
	/// </summary>
	public partial class LLParseDataCodeBlockFinder : ICodeBlockFinder
	{
		/// <summary>
		/// A null filter accepts every node.
		/// </summary>
		private Predicate<IAstNode> filter;

		/// <summary>
		/// Returns the deepest node at the offset, falls back to the root when none is found, and
		/// returns null only when there is no parse data or no AST.
		/// </summary>
		private IAstNode GetAstNode(ILLParseData parseData, TextSnapshotOffset offset)
		{
			if (parseData != null)
			{
				if (parseData.Ast != null)
				{
					// The offset is moved into the parse data's snapshot first, because the AST
					// offsets refer to that snapshot, not the caller's.
					TextSnapshotOffset snapshotOffset = TranslateToParseDataSnapshot(parseData, offset);
					IAstNode node = parseData.Ast.FindDescendantNode((int)snapshotOffset);
					if (node != null)
					{
						return node;
					}
					else
					{
						return parseData.Ast;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Gets or sets a filter to only consider certain nodes when scanning for a node to expand or shrink to.
		/// </summary>
		public Predicate<IAstNode> Filter
		{
			get
			{
				return this.filter;
			}
			set
			{
				this.filter = value;
			}
		}

		/// <summary>
		/// Finds a code block that contains the specified snapshot range.
		/// </summary>
		/// <param name="snapshotRange">The range to search.</param>
		/// <returns>
		/// A resulting snapshot range identifying the code block or <see cref="TextSnapshotRange.Deleted"/> if no result is found.
		/// </returns>
		public virtual TextSnapshotRange FindContaining(TextSnapshotRange snapshotRange)
		{
			// A deleted range has no snapshot to look at, so it goes straight to the Deleted
			// result.
			if (!snapshotRange.IsDeleted)
			{
				ICodeDocument document = snapshotRange.Snapshot.Document as ICodeDocument;
				if (document != null)
				{
					ILLParseData parseData = document.ParseData as ILLParseData;
					if (parseData != null)
					{
						if (parseData.Ast != null)
						{
							// Resolve the ast node
							IAstNode astNode = this.GetAstNode(parseData, new TextSnapshotOffset(snapshotRange.Snapshot, Math.Max(0, snapshotRange.StartOffset)));
							while (astNode != null)
							{
								// Nodes without a start or end offset are skipped, and the walk
								// carries on with the parent.
								int? astNodeStartOffset = astNode.StartOffset;
								if (astNodeStartOffset != null)
								{
									int? astNodeEndOffset = astNode.EndOffset;
									if (astNodeEndOffset != null)
									{
										// A node qualifies only if it contains and strictly grows
										// the selection: it starts earlier, or starts at the same
										// place and ends later. For a selection of 10-20, a node
										// spanning 10-20 is passed over, while 8-20 or 10-25 is
										// taken.
										if (((astNodeStartOffset.Value < snapshotRange.StartOffset) && (astNodeEndOffset.Value >= snapshotRange.EndOffset)) ||
											((astNodeStartOffset.Value == snapshotRange.StartOffset) && (astNodeEndOffset.Value > snapshotRange.EndOffset)))
										{
											// Test the filter
											if ((this.Filter == null) || (this.Filter(astNode)))
											{
												// The range is built on the parse data's snapshot,
												// because the node offsets belong to it; the search
												// snapshot is used only when the parse data has
												// none.
												TextSnapshotRange translatedSnapshotRange = new TextSnapshotRange(((IParseErrorProvider)parseData).Snapshot ?? snapshotRange.Snapshot, astNode.StartOffset.Value, astNode.EndOffset.Value);
												return this.GetSnapshotRange(snapshotRange, astNode, translatedSnapshotRange);
											}
										}
									}
								}

								// Climbing to the parent widens the candidate; the walk ends at
								// the root, whose parent is null.
								astNode = astNode.Parent;
							}
						}
					}
				}
			}

			return TextSnapshotRange.Deleted;
		}

		/// <summary>
		/// Gets the snapshot range in which an AST node resides.
		/// </summary>
		/// <param name="searchSnapshotRange">The range being searched.</param>
		/// <param name="astNode">The AST node that is most relevant to the search result.</param>
		/// <param name="astNodeSnapshotRange">The snapshot range of the AST node that may be transformed.</param>
		/// <returns>A resulting snapshot range identifying the code block or <see cref="TextSnapshotRange.Deleted"/> if no result is found.</returns>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "ast")]
		protected virtual TextSnapshotRange GetSnapshotRange(TextSnapshotRange searchSnapshotRange, IAstNode astNode, TextSnapshotRange astNodeSnapshotRange)
		{
			// An override hook; the base class returns the node's range untouched.
			return astNodeSnapshotRange;
		}
	}
}
