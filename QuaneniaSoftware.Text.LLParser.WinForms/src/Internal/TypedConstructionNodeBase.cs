/*
 * A base for typed tree construction nodes that collects construction actions through chained
 * setter calls and hands them to subclasses and grammar walkers. Each setter creates the shared
 * action list on first use, appends one action that pairs a property expression with child nodes
 * or a fixed value, and returns this node. GetCollectionItems exposes that list in registration
 * order, and ObjectConstructionNode applies the actions in that order to each node it builds. The
 * explicit IGrammarNode.Children yields grammar-node children first and then any actions that are
 * grammar nodes.
 */
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace QuaneniaSoftware.Internal
{
    /// <summary>
    /// Represents a node used to construct an AST.
    /// </summary>
    /// <typeparam name="T">The type of AST node this tree construction node class produces an instance of.</typeparam>
    internal abstract class TypedConstructionNodeBase<T> : TreeConstructionNodeBase, IGrammarNode, ITypedTreeConstructionNode<T>
        where T : class, IAstNode
    {
        /// <summary>
        /// Stays null until the first setter call, so a node with no actions reports null rather
        /// than an empty sequence.
        /// </summary>
        private List<ConstructionAction<T>> basicAssignmentsProviders;

        #region IGrammarNode Interface Implementation

        IEnumerable<IGrammarNode> IGrammarNode.Children
        {
            get
            {
                // Children returns null in this class, so only a subclass that overrides it
                // contributes entries here.
                if (this.Children != null)
                    foreach (ITreeConstructionNode node in this.Children)
                        if (node is IGrammarNode)
                            yield return (IGrammarNode)node;

                // Actions follow the children, and an action is yielded only if it also implements
                // IGrammarNode.
                if (this.basicAssignmentsProviders != null)
                    foreach (var node in this.basicAssignmentsProviders)
                        if (node is IGrammarNode)
                            yield return (IGrammarNode)node;
            }
        }
        #endregion

        #region ITypedTreeConstructionNode<T> Interface Implementation

        public ITypedTreeConstructionNode<T> AddToCollectionProperty<TV>(Expression<Func<T, ICollection<TV>>> property, params ITreeConstructionNode[] children)
        {
            // Every setter creates the list on demand like this before adding its action.
            if (basicAssignmentsProviders == null)
                basicAssignmentsProviders = new List<ConstructionAction<T>>();

            basicAssignmentsProviders.Add(new CollectionPropertyAction<T, TV>(property, children));

            // Returning this lets calls chain, so SetProperty(a, ...).SetProperty(b, ...)
            // registers the action for a before the one for b.
            return this;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public ITypedTreeConstructionNode<T> AppendToProperty<TV>(Expression<Func<T, TV>> property, params ITreeConstructionNode[] children)
        {
            if (basicAssignmentsProviders == null)
                basicAssignmentsProviders = new List<ConstructionAction<T>>();

            basicAssignmentsProviders.Add(new PropertyTransferConstructionNode<T, TV>(property, children));

            return this;
        }

        /// <summary>
        /// Typed nodes take their input through the registered actions rather than through
        /// children, so this returns null.
        /// </summary>
        public override IEnumerable<ITreeConstructionNode> Children { get { return null; } }

        public IEnumerable<ConstructionAction<T>> GetCollectionItems()
        {
            // Returns the list itself, or null before any setter has run, so callers must check
            // for null as ObjectConstructionNode does.
            return this.basicAssignmentsProviders;
        }

        public ITypedTreeConstructionNode<T> SetCollectionItemProperties<TI, TV>(Expression<Func<T, ICollection<TI>>> property, Expression<Func<TI, TV>> itemProperty, params ITreeConstructionNode[] children)
            where TI : IAstNode, new()
        {
            if (basicAssignmentsProviders == null)
                basicAssignmentsProviders = new List<ConstructionAction<T>>();

            basicAssignmentsProviders.Add(new PropertyTransferCollectionConstructionNode<T, TI, TV>(property, itemProperty, children));

            return this;
        }

        /// <summary>
        /// Unlike the overload above, this one registers a fixed value instead of child nodes.
        /// </summary>
        public ITypedTreeConstructionNode<T> SetCollectionItemProperties<TI, TV>(Expression<Func<T, ICollection<TI>>> property, Expression<Func<TI, TV>> itemProperty, object value)
            where TI : IAstNode, new()
        {
            if (basicAssignmentsProviders == null)
                basicAssignmentsProviders = new List<ConstructionAction<T>>();

            basicAssignmentsProviders.Add(new CollectionConstructionNode<T, TI, TV>(property, itemProperty, value));

            return this;
        }

        public ITypedTreeConstructionNode<T> SetProperty<TV>(Expression<Func<T, TV>> property, params ITreeConstructionNode[] children)
        {
            if (this.basicAssignmentsProviders == null)
                this.basicAssignmentsProviders = new List<ConstructionAction<T>>();

            this.basicAssignmentsProviders.Add(new PropertyConstructionNode<T, TV>(property, children));

            return this;
        }

        /// <summary>
        /// Registers a fixed value for the property instead of a value produced from child nodes.
        /// </summary>
        public ITypedTreeConstructionNode<T> SetProperty<TV>(Expression<Func<T, TV>> property, object value)
        {
            if (this.basicAssignmentsProviders == null)
                this.basicAssignmentsProviders = new List<ConstructionAction<T>>();

            this.basicAssignmentsProviders.Add(new PropertyValueNode<T, TV>(property, value));

            return this;
        }
        #endregion
    }
}
