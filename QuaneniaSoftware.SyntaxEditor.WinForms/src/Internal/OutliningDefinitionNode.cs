/*
 * Holds one node of an outlining definition tree: its definition, child nodes created on first
 * use, start and end offsets, and Visited and Marked flags packed into one byte. A start offset of
 * -1 means that none has been assigned.
 */
using System;
using System.Collections.Generic;

namespace QuaneniaSoftware.Internal;

internal class OutliningDefinitionNode
{
	[Flags]
	private enum NodeFlags : byte
	{
		None = 0,
		Visited = 1,
		Marked = 2
	}

	/// <summary>
	/// Created with capacity 1 on the first read of Children; HasChildren checks it without
	/// creating it.
	/// </summary>
	private List<OutliningDefinitionNode> children;

	private QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining.IOutliningNodeDefinition definition;

	private NodeFlags flags;

	private int startOffset;

	private int endOffset;

	public OutliningDefinitionNode(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining.IOutliningNodeDefinition definition)
	{
		// -1 is the no-start-offset value that HasNoStartOffset tests.
		startOffset = -1;
		this.definition = definition;
	}

	public QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining.IOutliningNodeDefinition Definition
	{
		get
		{
			return definition;
		}
	}

	public IList<OutliningDefinitionNode> Children
	{
		get
		{
			if (children == null)
			{
				children = new List<OutliningDefinitionNode>(1);
			}
			return children;
		}
	}

	public bool HasChildren
	{
		get
		{
			if (children != null)
			{
				return children.Count > 0;
			}
			return false;
		}
	}

	public bool IsMarked
	{
		get
		{
			return GetFlag(NodeFlags.Marked);
		}
		set
		{
			SetFlag(NodeFlags.Marked, value);
		}
	}

	public bool HasNoStartOffset
	{
		get
		{
			return startOffset == -1;
		}
	}

	public bool IsVisited
	{
		get
		{
			return GetFlag(NodeFlags.Visited);
		}
		set
		{
			SetFlag(NodeFlags.Visited, value);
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

	public override string ToString()
	{
		return EncodedStrings.Get(38864) + definition.Key + EncodedStrings.Get(38912) + IsMarked.ToString() + EncodedStrings.Get(5148);
	}

	private bool GetFlag(NodeFlags flag)
	{
		// True only if every bit of flag is set: flags 3 with Marked (2) gives 3 & 2 = 2.
		return (flags & flag) == flag;
	}

	private void SetFlag(NodeFlags flag, bool value)
	{
		if (value)
		{
			flags |= flag;
		}
		else
		{
			// Clears only the given bits: flags 3 with Visited (1) gives 3 & ~1 = 2, keeping
			// Marked.
			flags = (NodeFlags)((uint)flags & ~(uint)flag);
		}
	}
}
