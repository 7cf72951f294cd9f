/*
 * Builds a tree of AST nodes bottom-up while parsing, using a stack of match lists. The
 * constructor pushes the bottom list. PushNode opens a list for a new node, and the Add methods
 * append leaf or empty nodes to the top list. Each Close method pops the top list, turns its
 * matches into one node (or several, for a flattened list), and adds the result to the enclosing
 * list. PopNodeList drops the top list instead. lastMatch records the newest match so that
 * SetCurrentLabel can label it afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;
namespace QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;

internal class AstNodeBuilder : IAstNodeBuilder
{

	/// <summary>
	/// Match list that also records the start and end offsets of the span being collected. It is
	/// cleared after each pop so that PushNode can reuse it at the same depth.
	/// </summary>
	private class AstNodeMatchList : List<IAstNodeMatch>, IAstNodeMatchCollection, IList<IAstNodeMatch>, ICollection<IAstNodeMatch>, IEnumerable<IAstNodeMatch>, IEnumerable
	{

		private int endOffset;

		private int startOffset;

		public int EndOffset
		{
			get
			{
				return endOffset;
			}
			set
			{
				endOffset = value;
			}
		}

		public int StartOffset
		{
			get
			{
				return startOffset;
			}
			set
			{
				startOffset = value;
			}
		}
	}


	/// <summary>
	/// Always the list at matchLists[stackIndex]; every added match goes here.
	/// </summary>
	private AstNodeMatchList currentMatches;

	/// <summary>
	/// Null after PopNodeList, or when a tree constructor returns null; SetCurrentLabel then does
	/// nothing.
	/// </summary>
	private IAstNodeMatch lastMatch;

	/// <summary>
	/// Lists above stackIndex stay allocated so that later pushes can reuse them.
	/// </summary>
	private List<AstNodeMatchList> matchLists;

	private int stackIndex;

	public AstNodeBuilder(int startOffset)
	{
		matchLists = new List<AstNodeMatchList>();
		// Starts at -1 so that the PushNode below lands on index 0, the bottom list that RootNode
		// reads.
		stackIndex = -1;
		PushNode(startOffset);
	}

	internal void AddEmptyNode(int offset)
	{
		currentMatches.Add(lastMatch = new AstNodeMatch
		{
			Node = new DefaultAstNode
			{
				EndOffset = offset,
				StartOffset = offset
			}
		});
	}

	internal void AddLabeledEmptyNode(string label, int offset)
	{
		currentMatches.Add(lastMatch = new AstNodeMatch
		{
			Label = label,
			Node = new DefaultAstNode
			{
				EndOffset = offset,
				StartOffset = offset
			}
		});
	}

	internal void AddTokenNode(ITokenReader tr)
	{
		// The node takes its offsets and text from the reader's current look-ahead token.
		IToken lookAheadToken = tr.LookAheadToken;
		currentMatches.Add(lastMatch = new AstNodeMatch
		{
			Node = new DefaultAstNode
			{
				EndOffset = lookAheadToken.EndOffset,
				StartOffset = lookAheadToken.StartOffset,
				Value = tr.GetTokenText(tr.LookAheadToken)
			}
		});
	}

	internal void AddLabeledTokenNode(string label, ITokenReader tr)
	{
		IToken lookAheadToken = tr.LookAheadToken;
		currentMatches.Add(lastMatch = new AstNodeMatch
		{
			Label = label,
			Node = new DefaultAstNode
			{
				EndOffset = lookAheadToken.EndOffset,
				StartOffset = lookAheadToken.StartOffset,
				Value = tr.GetTokenText(tr.LookAheadToken)
			}
		});
	}

	/// <summary>
	/// Discards the top list's matches and returns to the enclosing list without adding anything to
	/// it.
	/// </summary>
	internal void PopNodeList()
	{
		currentMatches.Clear();
		currentMatches = matchLists[--stackIndex];
		lastMatch = null;
	}

	/// <summary>
	/// The new node spans from the popped list's StartOffset to offset and takes the matched nodes
	/// as its children; their labels are dropped.
	/// </summary>
	internal void CloseNode(int offset)
	{
		AstNodeMatchList astNodeMatches = currentMatches;
		currentMatches = matchLists[--stackIndex];
		lastMatch = new AstNodeMatch
		{
			Node = new DefaultAstNode
			{
				EndOffset = offset,
				StartOffset = astNodeMatches.StartOffset
			}
		};
		if (astNodeMatches.Count > 0)
		{
			IList<IAstNode> children = lastMatch.Node.Children;
			foreach (IAstNodeMatch astNodeMatch in astNodeMatches)
			{
				children.Add(astNodeMatch.Node);
			}
		}
		currentMatches.Add(lastMatch);
		// Clearing here lets PushNode reuse this list object at the same depth.
		astNodeMatches.Clear();
	}

	internal void CloseLabeledNode(string label, int offset)
	{
		AstNodeMatchList astNodeMatches = currentMatches;
		currentMatches = matchLists[--stackIndex];
		lastMatch = new AstNodeMatch
		{
			Label = label,
			Node = new DefaultAstNode
			{
				EndOffset = offset,
				StartOffset = astNodeMatches.StartOffset
			}
		};
		if (astNodeMatches.Count > 0)
		{
			IList<IAstNode> children = lastMatch.Node.Children;
			foreach (IAstNodeMatch astNodeMatch in astNodeMatches)
			{
				children.Add(astNodeMatch.Node);
			}
		}
		currentMatches.Add(lastMatch);
		astNodeMatches.Clear();
	}

	/// <summary>
	/// A null node adds nothing. A non-list node is added once under the production's label. A list
	/// node is flattened: with children A and B, two unlabeled matches are added and lastMatch ends
	/// as B.
	/// </summary>
	internal void CloseEbnfNode(EbnfProduction production, int offset)
	{
		AstNodeMatchList astNodeMatches = currentMatches;
		currentMatches = matchLists[--stackIndex];
		astNodeMatches.EndOffset = offset;
		IAstNode astNode = production.TreeConstructor.CreateNode(astNodeMatches);
		if (astNode == null)
		{
			lastMatch = null;
		}
		else if (!production.TreeConstructor.IsList)
		{
			currentMatches.Add(lastMatch = new AstNodeMatch
			{
				Label = production.Label,
				Node = astNode
			});
		}
		else if (astNode.HasChildren)
		{
			foreach (IAstNode child in astNode.Children)
			{
				currentMatches.Add(lastMatch = new AstNodeMatch
				{
					Node = child
				});
			}
		}
		astNodeMatches.Clear();
	}

	internal void CloseEbnfGroup(EbnfProduction production, int offset)
	{
		AstNodeMatchList astNodeMatches = currentMatches;
		currentMatches = matchLists[--stackIndex];
		astNodeMatches.EndOffset = offset;
		// The node is built by AutoCreateStandardTreeConstructor(), but IsList is still read from TreeConstructor below.
		IAstNode astNode = production.AutoCreateStandardTreeConstructor().CreateNode(astNodeMatches);
		if (astNode == null)
		{
			lastMatch = null;
		}
		else if (!production.TreeConstructor.IsList)
		{
			currentMatches.Add(lastMatch = new AstNodeMatch
			{
				Label = production.Label,
				Node = astNode
			});
		}
		else if (astNode.HasChildren)
		{
			foreach (IAstNode child in astNode.Children)
			{
				currentMatches.Add(lastMatch = new AstNodeMatch
				{
					Node = child
				});
			}
		}
		astNodeMatches.Clear();
	}

	internal void PushNode(int startOffset)
	{
		// With two lists allocated and stackIndex at 0, this moves to index 1 and reuses that
		// list, resetting only its StartOffset.
		if (++stackIndex != matchLists.Count)
		{
			currentMatches = matchLists[stackIndex];
			currentMatches.StartOffset = startOffset;
			return;
		}
		currentMatches = new AstNodeMatchList
		{
			StartOffset = startOffset
		};
		matchLists.Add(currentMatches);
	}

	internal void SetCurrentLabel(string label)
	{
		if (lastMatch == null)
		{
			return;
		}
		lastMatch.Label = label;
	}

	/// <summary>
	/// Always the top list, so it changes after every push or close.
	/// </summary>
	public IAstNodeMatchCollection Matches => currentMatches;

	/// <summary>
	/// The first match of the bottom list, which is the first node added there, or null if nothing
	/// has been added.
	/// </summary>
	public IAstNode RootNode
	{
		get
		{
			if (matchLists.Count > 0 && matchLists[0].Count > 0)
			{
				return matchLists[0][0].Node;
			}
			return null;
		}
	}
}
