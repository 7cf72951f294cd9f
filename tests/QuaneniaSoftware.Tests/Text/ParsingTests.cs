/*
 * Checks offset lookup and child enumeration on AST nodes, using PairNode, whose children come
 * from typed properties that may be null, next to DefaultAstNode children held in a list.
 */
using System.Collections.Generic;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;
using Xunit;

namespace QuaneniaSoftware.Tests.Text
{

	public class ParsingTests
	{

		/// <summary>
		/// A node of the kind a language's generated AST holds: children in typed properties, which may be null.
		/// </summary>
		private class PairNode : AstNodeBase
		{
			public IAstNode Left { get; set; }

			public IAstNode Right { get; set; }

			public override int Id => 100;

			/// <summary>
			/// Yields the base children first, then Left and Right even when they are null; the
			/// test shows that Children and HasChildren leave the nulls out.
			/// </summary>
			protected override IEnumerator<IAstNode> GetChildrenEnumerator()
			{
				IEnumerator<IAstNode> baseEnumerator = base.GetChildrenEnumerator();
				while (baseEnumerator.MoveNext())
					yield return baseEnumerator.Current;
				yield return this.Left;
				yield return this.Right;
			}
		}

		[Fact]
		public void FindDescendantNodeReturnsTheDeepestNodeContainingTheOffsetAndNullChildrenAreSkipped()
		{
			var inner = new DefaultAstNode { StartOffset = 4, EndOffset = 6, Value = "b" };
			var right = new DefaultAstNode { StartOffset = 3, EndOffset = 8 };
			right.Children.Add(inner);
			var root = new PairNode { StartOffset = 0, EndOffset = 8, Left = new DefaultAstNode { StartOffset = 0, EndOffset = 3, Value = "a" }, Right = right };

			// Tree: root 0-8 holds Left 0-3 and Right 3-8, and Right holds inner 4-6. Offset 6 is
			// inner's end and lies outside it, so Right is the deepest hit; offset 8 is outside
			// the root as well.
			Assert.Same(inner, root.FindDescendantNode(5));
			Assert.Same(right, root.FindDescendantNode(6));
			Assert.Same(root.Left, root.FindDescendantNode(0));
			Assert.Null(root.FindDescendantNode(8));

			// Children left null are skipped.
			var node = new PairNode { Right = new DefaultAstNode() };

			Assert.True(node.HasChildren);
			Assert.Single(node.Children);
			Assert.False(new PairNode().HasChildren);
			// The tree string has two line feeds for a node whose only non-null child is Right.
			Assert.Equal(2, node.ToTreeString(0).Split('\n').Length - 1);
		}

	}

}
