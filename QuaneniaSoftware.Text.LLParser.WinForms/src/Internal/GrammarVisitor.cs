namespace QuaneniaSoftware.Internal
{
	using System;
	using System.Collections.Generic;
	using System.Text;
	using SR = QuaneniaSoftware.Products.Text.LLParser.SR;
	using SRName = QuaneniaSoftware.Products.Text.LLParser.SRName;
    using QuaneniaSoftware.Text.Parsing.LLParser;

	/// <summary>
	/// Represents a class that visits the nodes of a grammar.
	/// </summary>
    internal class GrammarVisitor
    {
        /// <summary>
        /// Visits a grammar node.  Also visits any children of the node.
        /// </summary>
        /// <param name="visitedObjects">The objects that have already been visited.</param>
        /// <param name="node">The node to visit.</param>
        private void VisitNode(Dictionary<IGrammarNode, IGrammarNode> visitedObjects, IGrammarNode node)
        {
            // Null roots are ignored, so visiting nothing yields an empty context.
            if (node == null)
                return;

            // Don't re-visit a node we've already visited
            if (visitedObjects.ContainsKey(node))
            {
                // Exception, we can re-visit multi-term nodes
                if (!(node.IsReusable))
                {
                    // If the node has already been visited and doesn't need to be re-visted, throw an exception
                    throw new InvalidGrammarException(
                        SR.GetString(SRName.ExGrammarNodeMultipleUse, node));
                }
            }
            else
            {
                // Add a reference to the node so we don't re-visit it
                visitedObjects.Add(node, node);

                // Do the actual visitation
                OnNodeVisited(node);

                // Visit each child
                foreach (IGrammarNode child in node.Children)
                {
                    // Null children are skipped rather than visited.
                    if (child != null)
                        VisitNode(visitedObjects, child);
                }

                // This is not called when a reusable node is met again, so the leave and visit
                // callbacks stay paired one for one.
                OnNodeLeft(node);
            }
        }

        /// <summary>
        /// Occurs after all of a node's children have been visited.
        /// </summary>
        /// <param name="node">The grammar node being visited.</param>
        protected virtual void OnNodeLeft(IGrammarNode node)
        {
        }

        /// <summary>
        /// Occurs when a node is visited, before any of its children are visited.
        /// </summary>
        /// <param name="node">The grammar node being visited.</param>
        protected virtual void OnNodeVisited(IGrammarNode node)
        {
        }

        /// <summary>
        /// Visits each node beginning at the specified node.
        /// </summary>
        /// <param name="rootNode">The root node.</param>
        public void Visit(IGrammarNode rootNode)
        {
            // Initialize the node list.  This will ensure only unique nodes are visited even if
            // the node data structure is a cyclic graph rather than a tree.
            VisitNode(new Dictionary<IGrammarNode, IGrammarNode>(), rootNode);
        }
    }
}
