using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Products.Text.LLParser;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;
using QuaneniaSoftware.Text.Utility;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;

namespace QuaneniaSoftware.Text.Parsing.LLParser.Implementation
{
    /// <summary>
    /// A grammar is identified by its key and built from one root non-terminal. It is compiled at
    /// most once, and compiling freezes Root.
    /// </summary>
    public class Grammar : IKeyedObject
    {
        private CompilationContext compiledContext;
        private object syncRoot = new object();
        private EbnfNonTerminal root;
        private string key;

        public Grammar(string key)
        {
            // Both null and empty keys are rejected, and both throw ArgumentNullException.
            if (String.IsNullOrEmpty(key)) throw new ArgumentNullException(@"key");
            this.Key = key;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal CompilationContext GetCompiledGrammar()
        {
            return this.compiledContext;
        }

        /// <summary>
        /// Builds a throwaway context from the current root without storing it. The uncompiled
        /// Terminals and NonTerminals views rebuild one on every access.
        /// </summary>
        internal CompilationContext BuildUncompiled()
        {
            ContextBuilder builder = new ContextBuilder(this);
            builder.Visit(this.root);
            return builder.GetContext();
        }

        internal void EnsureCompiled()
        {
            // Monitor is reentrant, so calling Compile inside this lock takes the same lock again
            // without deadlock. lockTaken makes sure Exit runs only if Enter succeeded.
            object syncRoot = this.syncRoot;
            bool lockTaken = false;
            try {
                System.Threading.Monitor.Enter(syncRoot, ref lockTaken);
                // Compile does nothing if a context already exists. The validity check below
                // therefore runs against whatever context is stored.
                this.Compile();
                // A strict compile has no debugger break markers, so it is replaced by the lenient
                // context, which has them. After this call the grammar always holds a context.
                if (!this.compiledContext.GetResult().BreakRequested)
                {
                    this.compiledContext = GrammarCompiler2.BuildLenientContext(this);
                }
            }
            finally
            {
                if (lockTaken) System.Threading.Monitor.Exit(syncRoot);
            }
        }

        /// <summary>
        /// Gets the root non-terminal of the definition.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal EbnfNonTerminal GetRootNode()
        {
            return this.root;
        }

        /// <summary>
        /// Creates an AST node for the specified value.
        /// </summary>
        /// <param name="value">The value the node represents.</param>
        /// <param name="childNodes">The child nodes that are siblings to this node.</param>
        /// <returns>An AST node for the specified value.</returns>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Ast")]
        public static ITreeConstructionNode Ast(string value, params ITreeConstructionNode[] childNodes)
        {
            return new TokenNode(value, childNodes);
        }

        /// <summary>
        /// Creates an AST node for the generic type specified.
        /// </summary>
        /// <typeparam name="TAstNode">The AST node type.</typeparam>
        /// <returns>An AST node for the generic type specified.</returns>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Ast")]
        public static ITypedTreeConstructionNode<TAstNode> Ast<TAstNode>()
            where TAstNode : class, IAstNode, new()
        {
            return new ObjectConstructionNode<TAstNode>();
        }

        /// <summary>
        /// Creates an AST node based on the last AST node created in the AST node array that matches the specified label.
        /// </summary>
        /// <param name="label">The label to look up.</param>
        /// <returns>An AST node based on the last AST node created in the AST node array that matches the specified label.</returns>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Ast")]
        public static ITreeConstructionNode AstChildFrom(string label)
        {
            // Uses child index 0, the first child of the matching node.
            return AstChildFrom(label, 0);
        }

        /// <summary>
        /// Creates an AST node based on the last AST node created in the AST node array that matches the specified label.
        /// </summary>
        /// <param name="label">The label to look up.</param>
        /// <param name="childIndex">The zero-based index of the child for the node matching the label.</param>
        /// <returns>An AST node based on the last AST node created in the AST node array that matches the specified label.</returns>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Ast")]
        public static ITreeConstructionNode AstChildFrom(string label, int childIndex)
        {
            return new ChildByLabelNode(label, childIndex);
        }

        /// <summary>
        /// Creates an AST node based on the last AST node created in the AST node array that matches the specified label.
        /// </summary>
        /// <param name="label">The label to look up.</param>
        /// <returns>An AST node based on the last AST node created in the AST node array that matches the specified label.</returns>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Ast")]
        public static ITreeConstructionNode AstChildrenFrom(string label)
        {
            return AstChildrenFrom(label, 0);
        }

        /// <summary>
        /// Creates an AST node based on the last AST node created in the AST node array that matches the specified label.
        /// </summary>
        /// <param name="label">The label to look up.</param>
        /// <param name="nestingLevel">The zero-based number of child nests.</param>
        /// <returns>An AST node based on the last AST node created in the AST node array that matches the specified label.</returns>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Ast")]
        public static ITreeConstructionNode AstChildrenFrom(string label, int nestingLevel)
        {
            // Any nesting level of zero or below, including negative values, falls back to a plain
            // label match.
            if (nestingLevel > 0)
                return new RepeatListNode(label, nestingLevel);
            return new LabelMatchNode(label);
        }

        /// <summary>
        /// Creates a conditional AST node from the specified condition and child nodes.
        /// </summary>
        /// <param name="value">The value the node represents.</param>
        /// <param name="childNodes">The child nodes that are siblings to this node.</param>
        /// <returns>An AST node created from the specified condition and child nodes.</returns>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Ast")]
        public static ITreeConstructionNode AstConditional(string value, params ITreeConstructionNode[] childNodes)
        {
            return new NamedChoiceNode(value, childNodes);
        }

        /// <summary>
        /// Creates a conditional AST node from the specified child nodes.
        /// </summary>
        /// <typeparam name="TAstNode">The AST node type.</typeparam>
        /// <param name="childNodes">The child nodes that are siblings to this node.</param>
        /// <returns>An AST node created from the specified child nodes.</returns>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Ast")]
        public static ITypedTreeConstructionNode<TAstNode> AstConditional<TAstNode>(params ITreeConstructionNode[] childNodes)
            where TAstNode : class, IAstNode, new()
        {
            return new TypedTreeNode<TAstNode>(childNodes);
        }

        /// <summary>
        /// Creates a conditional AST node based on the AST node created for the labeled child nodes.
        /// </summary>
        /// <param name="value">The value the node represents.</param>
        /// <param name="label">The label to look up.</param>
        /// <returns>An AST node based on the AST node created for the labeled child nodes.</returns>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Ast")]
        public static ITreeConstructionNode AstConditionalFrom(string value, string label)
        {
            return new LabeledValueNode(value, label);
        }

        /// <summary>
        /// Creates an count AST node from the generated AST.
        /// </summary>
        /// <param name="countNodes">The child nodes that are siblings to this node.</param>
        /// <returns>An count AST node from the generated AST.</returns>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Ast")]
        public static ITreeConstructionNode AstCount(params ITreeConstructionNode[] countNodes)
        {
            return new CountNode(countNodes);
        }

        /// <summary>
        /// Creates an AST node based on the last AST node created in the AST node array that matches the specified label.
        /// </summary>
        /// <param name="label">The label to look up.</param>
        /// <returns>An AST node based on the last AST node created in the AST node array that matches the specified label.</returns>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Ast")]
        public static ITreeConstructionNode AstFrom(string label)
        {
            return new LabelNode(label);
        }

        /// <summary>
        /// Creates an AST node based on the last AST node created in the AST node array that matches the specified label.
        /// </summary>
        /// <typeparam name="TAstNode">The AST node type.</typeparam>
        /// <param name="label">The label to look up.</param>
        /// <returns>An AST node based on the last AST node created in the AST node array that matches the specified label.</returns>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Ast")]
        public static ITypedTreeConstructionNode<TAstNode> AstFrom<TAstNode>(string label)
            where TAstNode : class, IAstNode
        {
            return new LabeledMatchesNode<TAstNode>(label);
        }

        /// <summary>
        /// Creates an AST node that represents left-associative production and AST generation.
        /// </summary>
        /// <typeparam name="TAstNode">The AST node type.</typeparam>
        /// <typeparam name="TDerivedAstNode">The derived node type to operate upon.</typeparam>
        /// <param name="childNode">The child node that contains the nodes being transformed into left-associations.</param>
        /// <param name="leftPropExpression">An expression representing the property on the derived node that corresponds to the left association of the node.</param>
        /// <param name="rightPropExpression">An expression representing the property on the derived node that corresponds to the right association of the node.</param>
        /// <param name="condition">An optional function to validate the generation of the node.</param>
        /// <returns>An AST node based on the last AST node created in the AST node array that matches the specified label.</returns>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Ast")]
        public static ITypedTreeConstructionNode<TAstNode> AstLeftAssociativity<TAstNode, TDerivedAstNode>(ITreeConstructionNode childNode,
            Expression<Func<TDerivedAstNode, TAstNode>> leftPropExpression,
            Expression<Func<TDerivedAstNode, TAstNode>> rightPropExpression,
            Func<TDerivedAstNode, TDerivedAstNode, bool> condition)
            where TAstNode : class, IAstNode
            where TDerivedAstNode : class, TAstNode
        {
            return new BoundPropertyNode<TAstNode, TDerivedAstNode>(childNode, leftPropExpression, rightPropExpression, condition);
        }

        /// <summary>
        /// Creates an AST node based on the last AST node created in the AST node array that matches the specified label.
        /// </summary>
        /// <param name="valueOfNode">The node that generates the valueOf value.</param>
        /// <param name="childNodes">The child nodes that will have the valueOf value replaced.</param>
        /// <returns>An AST node based on the last AST node created in the AST node array that matches the specified label.</returns>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Ast")]
        public static ITreeConstructionNode AstValueOf(ITreeConstructionNode valueOfNode, params ITreeConstructionNode[] childNodes)
        {
            return new ValueSequenceNode(valueOfNode, childNodes);
        }

        /// <summary>
        /// Creates a conditional AST node based on the last AST node created in the AST node array that matches the specified label.
        /// </summary>
        /// <param name="valueOfNode">The node that generates the valueOf value.</param>
        /// <param name="childNodes">The child nodes that will have the valueOf value replaced.</param>
        /// <returns>An AST node based on the last AST node created in the AST node array that matches the specified label.</returns>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Ast")]
        public static ITreeConstructionNode AstValueOfConditional(ITreeConstructionNode valueOfNode, params ITreeConstructionNode[] childNodes)
        {
            return new GroupNode(valueOfNode, childNodes);
        }

        /// <summary>
        /// Checks if the grammar method can always match parser state.
        /// </summary>
        /// <param name="state">The parser state.</param>
        /// <returns><c>true</c> if a match is always an option; otherwise, <c>false</c>.</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "state")]
        public static bool CanAlwaysMatch(IParserState state)
        {
            return true;
        }

        /// <summary>
        /// Compiles the grammar.
        /// </summary>
        public void Compile()
        {
            object syncRoot = this.syncRoot;
            bool lockTaken = false;
            try {
                System.Threading.Monitor.Enter(syncRoot, ref lockTaken);
                // Only the first compile builds a context. Later calls keep the existing one, even
                // if it was the lenient fallback.
                if (!this.IsCompiled) {
                    this.compiledContext = GrammarCompiler2.BuildContext(this);
                }
            }
            finally
            {
                if (lockTaken) System.Threading.Monitor.Exit(syncRoot);
            }
        }

        /// <summary>
        /// Gets whether the grammar is compiled.
        /// </summary>
        public bool IsCompiled {
            // Compiled means a context is stored. That makes Root read-only from then on.
            get { return this.compiledContext != null; }
        }

        /// <summary>
        /// Gets the unique key associated with the grammar instance.
        /// </summary>
        public string Key
        {
            [System.Runtime.CompilerServices.SpecialName]
            get { return this.key; }
            [System.Runtime.CompilerServices.SpecialName]
            private set { this.key = value; }
        }

        /// <summary>
        /// Gets the non-terminals that are part of the definition.
        /// </summary>
        public IDictionary<string, NonTerminal> NonTerminals {
            // Before compilation each read builds a new context and dictionary. Cache the result
            // if you read it more than once.
            get { return (this.IsCompiled) ? this.compiledContext.GetNonTerminalsByKey() : this.BuildUncompiled().GetNonTerminalsByKey(); }
        }

        /// <summary>
        /// Gets the root non-terminal.
        /// </summary>
        public NonTerminal Root
        {
            get {
                // Returns the wrapped NonTerminal, not the EbnfNonTerminal holder.
                if (this.root != null)
                    return this.root.NonTerminal;
                return null;
            }
            set {
                if (this.IsCompiled)
                    throw new InvalidOperationException(SR.GetString(SRName.ExGrammarNodeCannotSetPropertyWhenCompiled));
                // Each assignment wraps the value in a new EbnfNonTerminal holder. Assigning null
                // clears the root, and Validate then rejects the grammar.
                if (value != null)
                    this.root = new EbnfNonTerminal(value);
                else
                    this.root = null;
            }
        }

        /// <summary>
        /// Gets the terminals that are part of the definition.
        /// </summary>
        public IDictionary<string, Terminal> Terminals {
            // This has the same rebuild-per-read cost as NonTerminals before compilation.
            get { return (this.IsCompiled) ? this.compiledContext.GetTerminalsByKey() : this.BuildUncompiled().GetTerminalsByKey(); }
        }

        /// <summary>
        /// Gets a string representing the EBNF of this instance.
        /// </summary>
        /// <returns>A string representing the EBNF of this instance.</returns>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Ebnf")]
        [SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase")]
        public string ToEbnfString()
        {
            return (new EbnfRepresentation(this)).ToString();
        }

        /// <summary>
        /// <![CDATA[Ensures that the Grammar is valid, throwing an exception if it's not.]]>
        /// </summary>
        /// <exception cref="InvalidGrammarException">The grammar is not valid.</exception>
        public void Validate()
        {
            // Check for a root node
            if (this.root == null) throw new InvalidGrammarException(SR.GetString(SRName.ExGrammarNoRootNonTerminal));

            EbnfGrammarValidator visitor = new EbnfGrammarValidator();
            // Any further problem is reported by the visitor, which throws. Returning normally
            // means the grammar passed.
            visitor.Visit(this.root);
        }
    }
}
