/*
 * Compiles an EBNF grammar graph into a flat integer program for LLParserRunner. Each negative
 * opcode is followed by its operands, plus side tables of strings, nodes, match conditions and
 * callbacks that the operands index into. Compile registers every node to give it a table index,
 * emits the root term, then emits each non-terminal's production as its own -11-terminated
 * routine, and finally rewrites -50 references into those routines' start addresses. EmitTerm
 * recurses through the term tree, handing actions from the small context classes to EmitBlock,
 * which writes placeholder target slots and patches them once the code after them is laid out. The
 * parser state picks the optional instructions: Active adds markers around terms, Stage adds label
 * and tree-building instructions, and Enabled adds fallback matches. All tables live in the
 * instance and are cleared after each Compile, so one instance compiles one grammar at a time.
 */
#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware;
using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using QuaneniaSoftware.Products.Text.LLParser;

namespace QuaneniaSoftware.Internal
{
    /// <summary>
    /// Per-compilation state lives in the fields; Compile fills them, hands copies to the runner
    /// and clears them again.
    /// </summary>
    internal class GrammarCompiler
    {
        /// <summary>
        /// Address the next emitted instruction will get; Emit keeps it equal to
        /// instructions.Count, so any value captured from it is a valid slot to patch or a valid
        /// target.
        /// </summary>
        private int codeLength;
        /// <summary>
        /// Flat program: each opcode is followed directly by its operands, and -1 operands are
        /// placeholders overwritten once their target address is known.
        /// </summary>
        private List<int> instructions = new List<int>();
        /// <summary>
        /// Maps each registered node to its table index and, for non-terminals, the start address
        /// of its compiled production.
        /// </summary>
        private Dictionary<IGrammarNode, NodeInfo> nodeInfos = new Dictionary<IGrammarNode, NodeInfo>();
        /// <summary>
        /// Node table in registration order; an index from nodeInfos selects an entry here, and the
        /// runner receives it with a parallel array of match conditions.
        /// </summary>
        private List<IGrammarNode> nodes = new List<IGrammarNode>();
        /// <summary>
        /// Set by Compile; its Active, Enabled and Stage flags decide which optional instructions
        /// EmitTerm adds.
        /// </summary>
        private ParserStateBase state;
        /// <summary>
        /// Reverse lookup for strings, so each distinct string occupies exactly one slot.
        /// </summary>
        private Dictionary<string, int> stringIndexes = new Dictionary<string, int>();
        private List<string> strings = new List<string>();
        /// <summary>
        /// Error callbacks have their own index space, used by the -22 and -23 operands.
        /// </summary>
        private List<ParserErrorCallback> errorCallbacks = new List<ParserErrorCallback>();
        /// <summary>
        /// Shared index space for the -20, -21 and -25 operands, so one delegate used both as
        /// initialize and complete callback is stored once.
        /// </summary>
        private List<ParserCallback> callbacks = new List<ParserCallback>();

        /// <summary>
        /// Clears every table and the code length but leaves state, so the next Compile starts from
        /// address 0.
        /// </summary>
        private void  Reset()
        {
            this.stringIndexes.Clear();
            this.errorCallbacks.Clear();
            this.nodes.Clear();
            this.instructions.Clear();
            this.callbacks.Clear();
            this.strings.Clear();
            this.nodeInfos.Clear();
            this.codeLength = 0;
        }

        /// <summary>
        /// Gives each node an index equal to its position in nodes and an address of -1 until
        /// Compile lays out its production. A node listed twice appears twice in nodes, but its
        /// NodeInfo is replaced, so only the later index is used by emitted code.
        /// </summary>
        private void  RegisterNodes(IEnumerable<IGrammarNode> grammarNodes)
        {
            foreach(IGrammarNode node in grammarNodes)
            {
                Dictionary<IGrammarNode, NodeInfo> infos = this.nodeInfos;
                IGrammarNode key = node;
                NodeInfo info = new NodeInfo();
                info.SetIndex(this.nodes.Count);
                info.SetAddress(-1);
                infos[key] = info;
                this.nodes.Add(node);
            }
        }

        /// <summary>
        /// Stores item in list once, found by IndexOf and so by the item's Equals, and emits opCode
        /// with its index. Example: callbacks A, B, A give operands 0, 1, 0.
        /// </summary>
        private void  EmitIndexedOperand<T>(int opCode, List<T> list, T item)
        {
            int index = list.IndexOf(item);
            if(index == -1)
            {
                index = list.Count;
                list.Add(item);
            }
            Emit(opCode, new int[] {index});
        }

        private void  EmitCompleteCallback(ParserCallback callback)
        {
            EmitIndexedOperand<ParserCallback>(-25, this.callbacks, callback);
        }

        /// <summary>
        /// The opcode records whether a fallback follows: -23 when EmitErrorHandler adds a -40
        /// fallback block after it, -22 when not.
        /// </summary>
        private void  EmitErrorCallback(ParserErrorCallback callback, bool hasFallback)
        {
            EmitIndexedOperand<ParserErrorCallback>((hasFallback ? -23 : -22), this.errorCallbacks, callback);
        }

        /// <summary>
        /// Lays out [opCode, operand?, target] body, then, only if alternative is given, [-10, end]
        /// alternative. The target slot is patched to the address after the -10 pair, which is the
        /// alternative's first instruction, or to the address after the body when there is no
        /// alternative. The -10 operand is patched to the address after the alternative. Example:
        /// with an operand and start 100, the body fills 103-109, the -10 pair sits at 110-111 and
        /// the target becomes 112; an alternative ending at 119 sets the -10 operand to 120.
        /// </summary>
        private void  EmitBlock(int opCode, int? operand, EmitAction body, EmitAction alternative)
        {
            if(body == null)
            {
                throw new ArgumentNullException(ResourceStrings.GetString(858));
            }
            // Saved before emitting because the body, which may hold nested blocks, moves
            // codeLength before the placeholder can be patched.
            int start = this.codeLength;
            if(operand.HasValue)
            {
                Emit(opCode, new int[] {operand.Value, -1});
            }
            else
            {
                Emit(opCode, new int[] {-1});
            }
            body();
            int alternativeStart = this.codeLength;
            if(alternative != null)
            {
                Emit(-10, new int[] {-1});
            }
            // The target slot is the last operand: start+2 with an operand, start+1 without.
            this.instructions[start + (operand.HasValue ? (2) : (1))] = this.codeLength;
            if(alternative != null)
            {
                alternative();
                // alternativeStart+1 is the operand slot of the -10 emitted above.
                this.instructions[alternativeStart + 1] = this.codeLength;
            }
        }

        private void  EmitInitializeCallback(ParserCallback callback)
        {
            EmitIndexedOperand<ParserCallback>(-20, this.callbacks, callback);
        }

        /// <summary>
        /// Every instruction goes through here, so codeLength stays in step with instructions; a
        /// null args array appends only the opcode.
        /// </summary>
        private void  Emit(int opCode, params int[] args)
        {
            this.instructions.Add(opCode);
            if(args != null)
            {
                foreach(int arg in args)
                {
                    this.instructions.Add(arg);
                }
            }
            this.codeLength = this.instructions.Count;
        }

        /// <summary>
        /// The CODE_ANALYSIS define at the top of the file keeps these attributes, which are
        /// conditional on that symbol, in the compiled output.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        private void  EmitTerm(EbnfTerm term)
        {
            // Emits one term and, recursively, its children in a fixed order: the optional entry
            // marker, the initialize callback, the kind-specific code, the callback and fallback
            // handling, the complete callback and the exit marker. Each call creates its own
            // TermContext, so actions cached in it are shared only within one term.
            TermContext context = new TermContext();
            context.compiler = this;
            context.term = term;
            // With Active, every term is bracketed by -90 and a closing -91 carrying the same node
            // index; -92 follows this opening marker, while -93 follows the ones placed before
            // alternatives and quantifier children.
            if(this.state.Active)
            {
                Emit(-90, new int[] {nodeInfos[context.term].GetIndex()});
                Emit(-92, new int[] {});
            }
            // The -20 initialize callback comes before the term's own code but after the entry
            // markers.
            if(context.term.InitializeCallback != null)
            {
                EmitInitializeCallback(context.term.InitializeCallback);
            }
            switch(context.term.Type)
            {
                case EbnfTermKind.Alternation:
                    // Each production is tried in its own -60/-61 block; -61 is chosen when the
                    // production's match condition has callbacks, and the operand is the
                    // production's node index.
                    AlternationContext alternationContext = new AlternationContext();
                    alternationContext.termContext = context;
                    alternationContext.alternation = (EbnfAlternation)alternationContext.termContext.term;
                    // Operand slots of the -10 that ends each alternative's body; all are patched
                    // to the address after the trailing -45, so that -45 is reached only by
                    // falling through every alternative.
                    alternationContext.jumpFixups = new List<int>();
                    foreach(EbnfProduction production in alternationContext.alternation.Productions)
                    {
                        AlternativeContext alternativeContext = new AlternativeContext();
                        alternativeContext.alternationContext = alternationContext;
                        alternativeContext.term = production;
                        if(this.state.Active)
                        {
                            Emit(-90, new int[] {nodeInfos[alternativeContext.term].GetIndex()});
                            Emit(-93, new int[] {});
                        }
                        EmitBlock((alternativeContext.term.GetMatchCondition().HasCallbacks() ? (-61) : (-60)), new int?(nodeInfos[alternativeContext.term].GetIndex()), new EmitAction(alternativeContext.EmitAlternative), new EmitAction(alternativeContext.EmitAlternativeEnd));
                    }
                    Emit(-45, new int[] {});
                    foreach(int fixup in alternationContext.jumpFixups)
                    {
                        this.instructions[fixup] = this.codeLength;
                    }
                    // The label block follows the patched exit address, so both the fall-through
                    // path and every -10 exit reach it.
                    if(this.state.Stage != ParseStage.None)
                    {
                        EmitBlock(-41, null, new EmitAction(alternationContext.EmitLabel), null);
                    }
                    break;
                case EbnfTermKind.Concatenation:
                {
                    ConcatenationContext concatenationContext = new ConcatenationContext();
                    concatenationContext.termContext = context;
                    EbnfConcatenation concatenation = (EbnfConcatenation)concatenationContext.termContext.term;
                    concatenationContext.jumpFixups = new List<int>();
                    // Each child is followed by a -42 block whose target is the next child and
                    // whose body exits through a -10 patched past the final -44. Example with two
                    // children: child1 [-42 t] [-45][-10 x] child2 [-42 t] [-45][-10 x] [-44],
                    // with both x set to the address after -44. An empty Terms list emits only
                    // -44.
                    foreach(EbnfTerm childTerm in concatenation.Terms)
                    {
                        EmitTerm(childTerm);
                        // One EmitAction is cached in endAction and reused for every child of this
                        // concatenation.
                        EmitBlock(-42, null, concatenationContext.endAction ?? (concatenationContext.endAction = new EmitAction(concatenationContext.EmitConcatenationEnd)), null);
                    }
                    Emit(-44, new int[] {});
                    foreach(int fixup in concatenationContext.jumpFixups)
                    {
                        this.instructions[fixup] = this.codeLength;
                    }
                    break;
                }
                case EbnfTermKind.NonTerminal:
                {
                    NonTerminalContext nonTerminalContext = new NonTerminalContext();
                    nonTerminalContext.termContext = context;
                    nonTerminalContext.nonTerminal = (EbnfNonTerminal)nonTerminalContext.termContext.term;
                    // The operand is the referenced non-terminal's node index for now;
                    // ResolveNonTerminalAddresses later turns this into -51 with that
                    // non-terminal's routine address.
                    Emit(-50, new int[] {nodeInfos[nonTerminalContext.nonTerminal.NonTerminal].GetIndex()});
                    if(this.state.Stage != ParseStage.None)
                    {
                        EmitBlock(-41, null, new EmitAction(nonTerminalContext.EmitLabel), null);
                    }
                    break;
                }
                case EbnfTermKind.Quantifier:
                {
                    QuantifierContext quantifierContext = new QuantifierContext();
                    quantifierContext.termContext = context;
                    quantifierContext.quantifier = (EbnfQuantifier)quantifierContext.termContext.term;
                    // -75 here and -79/-80 at the end wrap the quantifier only when a stage is set
                    // and AllowsEmptyMatch is true; both places test the same two conditions, so
                    // the pair stays balanced.
                    if((this.state.Stage != ParseStage.None) && (quantifierContext.quantifier.AllowsEmptyMatch()))
                    {
                        Emit(-75, new int[] {});
                    }
                    // Minimum 0 and Maximum 1 is the optional case: one -60/-61 block on the child
                    // and no loop. A null Maximum makes this test false and takes the repetition
                    // path.
                    if((quantifierContext.quantifier.Minimum == 0) && (quantifierContext.quantifier.Maximum == 1))
                    {
                        if(this.state.Active)
                        {
                            Emit(-90, new int[] {nodeInfos[quantifierContext.quantifier.Child].GetIndex()});
                            Emit(-93, new int[] {});
                        }
                        EmitBlock((quantifierContext.quantifier.GetMatchCondition().HasCallbacks() ? (-61) : (-60)), new int?(nodeInfos[quantifierContext.quantifier.Child].GetIndex()), new EmitAction(quantifierContext.EmitQuantifierBody), new EmitAction(quantifierContext.EmitQuantifierEnd));
                    }
                    else
                    {
                        RepetitionContext repetitionContext = new RepetitionContext();
                        repetitionContext.quantifierContext = quantifierContext;
                        // A null Maximum means no upper bound and selects the unbounded opcodes
                        // -35, -36, -37, -38 instead of -30, -31, -32, -33. Example: Minimum 2,
                        // Maximum 5 emits -30 2 5; Minimum 1 with no Maximum emits -35 1.
                        repetitionContext.hasMaximum = repetitionContext.quantifierContext.quantifier.Maximum.HasValue;
                        if(repetitionContext.hasMaximum)
                        {
                            Emit(-30, new int[] {repetitionContext.quantifierContext.quantifier.Minimum, repetitionContext.quantifierContext.quantifier.Maximum.Value});
                        }
                        else
                        {
                            Emit(-35, new int[] {repetitionContext.quantifierContext.quantifier.Minimum});
                        }
                        // The address just after the -30/-35 instruction, which -33/-38 below
                        // carries as its operand; with Active it is the -90 marker.
                        int loopStart = this.codeLength;
                        // Both are always overwritten before use: EmitBlock always runs the body,
                        // whose -42 block runs EmitRepeatStart, and the alternative EmitRepeatEnd.
                        repetitionContext.startFixup = 0;
                        repetitionContext.endFixup = 0;
                        if(this.state.Active)
                        {
                            Emit(-90, new int[] {nodeInfos[repetitionContext.quantifierContext.quantifier.Child].GetIndex()});
                            Emit(-93, new int[] {});
                        }
                        EmitBlock((repetitionContext.quantifierContext.quantifier.GetMatchCondition().HasCallbacks() ? (-61) : (-60)), new int?(nodeInfos[repetitionContext.quantifierContext.quantifier.Child].GetIndex()), new EmitAction(repetitionContext.EmitRepeatBody), new EmitAction(repetitionContext.EmitRepeatEnd));
                        if(repetitionContext.hasMaximum)
                        {
                            Emit(-33, new int[] {loopStart});
                        }
                        else
                        {
                            Emit(-38, new int[] {loopStart});
                        }
                        Emit(-44, new int[] {});
                        // Both placeholders, -32/-37 from the body and -31/-36 from the
                        // alternative, get the address after the -44.
                        this.instructions[repetitionContext.startFixup + 1] = this.codeLength;
                        this.instructions[repetitionContext.endFixup + 1] = this.codeLength;
                    }
                    // Closes the -75 wrapper; a non-empty Label is interned and emitted with -79,
                    // otherwise -80 has no operand.
                    if((this.state.Stage != ParseStage.None) && (quantifierContext.quantifier.AllowsEmptyMatch()))
                    {
                        if(!string.IsNullOrEmpty(quantifierContext.quantifier.Label))
                        {
                            Emit(-79, new int[] {GetStringIndex(quantifierContext.quantifier.Label)});
                        }
                        else
                        {
                            Emit(-80, new int[] {});
                        }
                    }
                    break;
                }
                case EbnfTermKind.Production:
                {
                    ProductionContext productionContext = new ProductionContext();
                    productionContext.termContext = context;
                    productionContext.production = (EbnfProduction)productionContext.termContext.term;
                    // A production gets tree-building wrapping only when a stage is active and
                    // HasNoTreeConstructor() returns false. When it is wrapped, -75 opens it and the -40 block
                    // chooses between building the node and the -45/-76 end marker.
                    if((this.state.Stage == ParseStage.None) || (productionContext.production.HasNoTreeConstructor()))
                    {
                        EmitTerm(productionContext.production.PatternExpression);
                    }
                    else
                    {
                        Emit(-75, new int[] {});
                        EmitTerm(productionContext.production.PatternExpression);
                        EmitBlock(-40, null, new EmitAction(productionContext.EmitProductionBody), new EmitAction(productionContext.termContext.EmitEndMarker));
                    }
                    break;
                }
                case EbnfTermKind.Terminal:
                {
                    TerminalContext terminalContext = new TerminalContext();
                    terminalContext.termContext = context;
                    terminalContext.terminal = (EbnfTerminal)terminalContext.termContext.term;
                    // Without a CanMatchCallback, an Id gives -63 carrying the Id itself, and no
                    // Id gives -64 carrying the string index of Key; with a CanMatchCallback, -65
                    // carries this EbnfTerminal's own node index. Example: Id 7 and no callback
                    // emits -63 7, followed by EmitTerminal's body.
                    EmitBlock((terminalContext.terminal.Terminal.CanMatchCallback == null ? ((terminalContext.terminal.Terminal.Id.HasValue ? (-63) : (-64))) : (-65)), new int?(terminalContext.terminal.Terminal.CanMatchCallback == null ? ((!terminalContext.terminal.Terminal.Id.HasValue ? GetStringIndex(terminalContext.terminal.Terminal.Key) : terminalContext.terminal.Terminal.Id.Value)) : (nodeInfos[terminalContext.terminal].GetIndex())), new EmitAction(terminalContext.EmitTerminal), null);
                    break;
                }
                default:
                    throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, SR.GetString(SRName.ExGrammarNodeInvalid), context.term));
            }
            // When there are no callbacks, the recovery-like handling from Enabled applies: a
            // terminal, or a non-terminal whose IsTerminal is true, gets a -43 block holding just
            // its fallback match. Any other case with callbacks gets a -41 success/error pair.
            if((context.term.SuccessCallback == null) && (context.term.ErrorCallback == null) && (this.state.Enabled) && (context.term.Type == EbnfTermKind.Terminal))
            {
                EmitBlock(-43, null, new EmitAction(context.EmitTerminalMatch), null);
            }
            else
            {
                if((context.term.SuccessCallback == null) && (context.term.ErrorCallback == null) && (this.state.Enabled) && (context.term.Type == EbnfTermKind.NonTerminal) && (context.term.IsTerminal()))
                {
                    EmitBlock(-43, null, new EmitAction(context.EmitNonTerminalMatch), null);
                }
                else
                {
                    // Because && binds tighter than ||, this reads as: success callback, or error
                    // callback, or (Enabled and IsTerminal).
                    if((context.term.SuccessCallback != null) || (context.term.ErrorCallback != null) || (this.state.Enabled) && (context.term.IsTerminal()))
                    {
                        // When none of the three tests holds, no handler block is emitted. With
                        // Enabled and IsTerminal but no callbacks and a kind other than Terminal
                        // or NonTerminal, this block is emitted with an empty body and
                        // alternative.
                        EmitBlock(-41, null, new EmitAction(context.EmitSuccessHandler), new EmitAction(context.EmitErrorHandler));
                    }
                }
            }
            if(context.term.CompleteCallback != null)
            {
                EmitCompleteCallback(context.term.CompleteCallback);
            }
            // Closes the -90 marker opened at the start of this method.
            if(this.state.Active)
            {
                Emit(-91, new int[] {nodeInfos[context.term].GetIndex()});
            }
        }

        /// <summary>
        /// Interns value, treating null as the empty string so both share one slot. Example: "a",
        /// "b", "a" give 0, 1, 0.
        /// </summary>
        private int GetStringIndex(string value)
        {
            if(value == null)
            {
                value = string.Empty;
            }
            if(!this.stringIndexes.ContainsKey(value))
            {
                int index = this.strings.Count;
                this.strings.Add(value);
                this.stringIndexes[value] = index;
                return index;
            }
            else
            {
                return this.stringIndexes[value];
            }
        }

        /// <summary>
        /// -21 shares the callbacks table with -20 and -25.
        /// </summary>
        private void  EmitSuccessCallback(ParserCallback callback)
        {
            EmitIndexedOperand<ParserCallback>(-21, this.callbacks, callback);
        }

        /// <summary>
        /// Must run after every production is laid out, because a -50 may refer to a non-terminal
        /// emitted later. Every slot is compared with -50, and each match becomes -51 with the
        /// address recorded in Compile in place of the node index.
        /// </summary>
        private void  ResolveNonTerminalAddresses()
        {
            for(int i = 0; i < this.instructions.Count; i++)
            {
                if(this.instructions[i] == -50)
                {
                    this.instructions[i] = -51;
                    // The operand is a node index; nodes maps it back to the node, and nodeInfos
                    // gives that node's address.
                    this.instructions[i + 1] = this.nodeInfos[this.nodes[this.instructions[i + 1]]].GetAddress();
                }
            }
        }

        /// <summary>
        /// Order matters: nodes are registered before emitting, all productions are emitted before
        /// addresses are resolved, and tables are copied before Reset. A null argument throws
        /// ArgumentNullException before any state changes.
        /// </summary>
        public LLParserRunner Compile(ParserStateBase parserState, IEnumerable<IGrammarNode> grammarNodes, EbnfNonTerminal root)
        {
            if(parserState == null)
            {
                throw new ArgumentNullException(ResourceStrings.GetString(890));
            }
            if(grammarNodes == null)
            {
                throw new ArgumentNullException(ResourceStrings.GetString(920));
            }
            if(root == null)
            {
                throw new ArgumentNullException(ResourceStrings.GetString(940));
            }
            this.state = parserState;
            // Every node reached while emitting must be registered here; EmitTerm looks nodes up
            // with the dictionary indexer, which throws KeyNotFoundException for a missing one.
            RegisterNodes(grammarNodes);
            // The root's code starts at address 0 and ends with -11.
            EmitTerm(root);
            Emit(-11, new int[] {});
            // Each registered NonTerminal gets its own routine ending in -11, whose start becomes
            // its address; other nodes keep address -1.
            foreach(NodeInfo info in this.nodeInfos.Values)
            {
                NonTerminal nonTerminal = this.nodes[info.GetIndex()] as NonTerminal;
                if(nonTerminal != null)
                {
                    info.SetAddress(this.codeLength);
                    EmitTerm(nonTerminal.Production);
                    Emit(-11, new int[] {});
                }
            }
            ResolveNonTerminalAddresses();
            // One entry per node, in node order, so both arrays share node indexes; nodes that are
            // not EbnfTerm get null.
            List<TerminalMatchCondition> conditions = new List<TerminalMatchCondition>();
            foreach(IGrammarNode node in this.nodes)
            {
                EbnfTerm term = node as EbnfTerm;
                if(term != null)
                {
                    conditions.Add(term.GetMatchCondition());
                }
                else
                {
                    conditions.Add(null);
                }
            }
            // ToArray copies each list, so the Reset below leaves the runner's arrays untouched.
            LLParserRunner runner = new LLParserRunner(this.instructions.ToArray(), this.strings.ToArray(), this.nodes.ToArray(), conditions.ToArray(), this.callbacks.ToArray(), this.errorCallbacks.ToArray());
            // Mirrors Active, the same flag that adds the -90 to -93 markers.
            runner.BreakRequested = this.state.Active;
            // Reset runs only after a runner is built; an exception earlier in Compile leaves the
            // tables as they were at that point.
            Reset();
            return runner;
        }

        /// <summary>
        /// Per-node bookkeeping: the index into nodes and, for non-terminals, the start address of
        /// their compiled production.
        /// </summary>
        private class NodeInfo
        {
            /// <summary>
            /// RegisterNodes always replaces this 0 with -1.
            /// </summary>
            private int address = 0;
            private int index;

            public int GetAddress()
            {
                return this.address;
            }

            public void SetAddress(int value)
            {
                this.address = value;
            }

            public int GetIndex()
            {
                return this.index;
            }

            public void SetIndex(int value)
            {
                this.index = value;
            }
        }

        /// <summary>
        /// Holds the term being emitted and supplies the actions passed to EmitBlock for its
        /// handler and fallback code.
        /// </summary>
        private sealed class TermContext
        {
            public GrammarCompiler compiler;
            public EbnfTerm term;
            /// <summary>
            /// Cached so the fallback action is created at most once per term.
            /// </summary>
            public EmitAction errorAction;

            /// <summary>
            /// Alternative branch of a production's -40 block: -45 followed by -76.
            /// </summary>
            internal void EmitEndMarker()
            {
                this.compiler.Emit(-45, new int[] {});
                this.compiler.Emit(-76, new int[] {});
            }

            internal void EmitTerminalMatch()
            {
                this.compiler.Emit(-66, new int[] {this.compiler.nodeInfos[((EbnfTerminal)this.term).Terminal].GetIndex()});
            }

            internal void EmitNonTerminalMatch()
            {
                this.compiler.Emit(-67, new int[] {this.compiler.nodeInfos[((EbnfNonTerminal)this.term).NonTerminal].GetIndex()});
            }

            internal void EmitSuccessHandler()
            {
                if(this.term.SuccessCallback != null)
                {
                    this.compiler.EmitSuccessCallback(this.term.SuccessCallback);
                }
            }

            internal void EmitErrorHandler()
            {
                // && binds tighter than ||, so this is Enabled and (Terminal, or NonTerminal with
                // IsTerminal). The fallback is -66 for a terminal and -67 for a non-terminal, each
                // with the referenced node's index.
                bool emitFallback = (this.compiler.state.Enabled) && ((this.term.Type == EbnfTermKind.Terminal) || (this.term.Type == EbnfTermKind.NonTerminal) && (this.term.IsTerminal()));
                if(this.term.ErrorCallback != null)
                {
                    this.compiler.EmitErrorCallback(this.term.ErrorCallback, emitFallback);
                    if(emitFallback)
                    {
                        // With an error callback, the fallback sits in a -40 block between -23 and
                        // the closing -24; without one, the same instruction is emitted bare
                        // below.
                        this.compiler.EmitBlock(-40, null, errorAction ?? (errorAction = new EmitAction(EmitFallbackMatch)), null);
                    }
                    this.compiler.Emit(-24, new int[] {});
                }
                else
                {
                    if(emitFallback)
                    {
                        if(this.term.Type == EbnfTermKind.Terminal)
                        {
                            this.compiler.Emit(-66, new int[] {this.compiler.nodeInfos[((EbnfTerminal)this.term).Terminal].GetIndex()});
                        }
                        else
                        {
                            this.compiler.Emit(-67, new int[] {this.compiler.nodeInfos[((EbnfNonTerminal)this.term).NonTerminal].GetIndex()});
                        }
                    }
                }
            }

            /// <summary>
            /// Casts by Type; it is reached only when emitFallback holds, so the term is a Terminal
            /// or NonTerminal.
            /// </summary>
            internal void EmitFallbackMatch()
            {
                if(this.term.Type == EbnfTermKind.Terminal)
                {
                    this.compiler.Emit(-66, new int[] {this.compiler.nodeInfos[((EbnfTerminal)this.term).Terminal].GetIndex()});
                }
                else
                {
                    this.compiler.Emit(-67, new int[] {this.compiler.nodeInfos[((EbnfNonTerminal)this.term).NonTerminal].GetIndex()});
                }
            }
        }

        private sealed class AlternationContext
        {
            public List<int> jumpFixups;
            public EbnfAlternation alternation;
            public TermContext termContext;

            /// <summary>
            /// Label goes through GetStringIndex even when null or empty, so such a label takes the
            /// empty string's slot, unlike terminals and quantifiers, which switch to an
            /// operand-less opcode.
            /// </summary>
            internal void EmitLabel()
            {
                this.termContext.compiler.Emit(-74, new int[] {this.termContext.compiler.GetStringIndex(this.alternation.Label)});
            }
        }

        private sealed class AlternativeContext
        {
            public EbnfTerm term;
            public AlternationContext alternationContext;

            /// <summary>
            /// Body of an alternative's -60/-61 block: -91 closes the marker emitted before the
            /// block, then the production's code, then a -10 whose operand slot is queued for the
            /// alternation's exit.
            /// </summary>
            internal void EmitAlternative()
            {
                if(this.alternationContext.termContext.compiler.state.Active)
                {
                    this.alternationContext.termContext.compiler.Emit(-91, new int[] {this.alternationContext.termContext.compiler.nodeInfos[this.term].GetIndex()});
                }
                this.alternationContext.termContext.compiler.EmitTerm(this.term);
                // codeLength+1 is the operand slot of the -10 emitted next.
                this.alternationContext.jumpFixups.Add(this.alternationContext.termContext.compiler.codeLength + 1);
                this.alternationContext.termContext.compiler.Emit(-10, new int[] {-1});
            }

            /// <summary>
            /// Alternative branch of the same block emits only the closing -91, so both branches
            /// close the marker opened before the block.
            /// </summary>
            internal void EmitAlternativeEnd()
            {
                if(this.alternationContext.termContext.compiler.state.Active)
                {
                    this.alternationContext.termContext.compiler.Emit(-91, new int[] {this.alternationContext.termContext.compiler.nodeInfos[this.term].GetIndex()});
                }
            }
        }

        private sealed class ConcatenationContext
        {
            public List<int> jumpFixups;
            public TermContext termContext;
            public EmitAction endAction;

            internal void EmitConcatenationEnd()
            {
                // The -42 before this has taken the failed term's result, so 0 (failure) is pushed
                // as the concatenation's result; then the -10's operand slot is recorded for the
                // concatenation's shared exit.
                this.termContext.compiler.Emit(-45, new int[] {});
                this.jumpFixups.Add(this.termContext.compiler.codeLength + 1);
                this.termContext.compiler.Emit(-10, new int[] {-1});
            }
        }

        private sealed class NonTerminalContext
        {
            public EbnfNonTerminal nonTerminal;
            public TermContext termContext;

            /// <summary>
            /// As in AlternationContext.EmitLabel, a null or empty Label is interned as the empty
            /// string.
            /// </summary>
            internal void EmitLabel()
            {
                this.termContext.compiler.Emit(-74, new int[] {this.termContext.compiler.GetStringIndex(this.nonTerminal.Label)});
            }
        }

        private sealed class QuantifierContext
        {
            public EbnfQuantifier quantifier;
            public TermContext termContext;
            public EmitAction emitAction;

            /// <summary>
            /// Body of the optional block: closes the marker, emits the child, then a -43 block
            /// holding the label instruction; without a stage that block's body is empty.
            /// </summary>
            internal void EmitQuantifierBody()
            {
                if(this.termContext.compiler.state.Active)
                {
                    this.termContext.compiler.Emit(-91, new int[] {this.termContext.compiler.nodeInfos[this.quantifier.Child].GetIndex()});
                }
                this.termContext.compiler.EmitTerm(this.quantifier.Child);
                this.termContext.compiler.EmitBlock(-43, null, emitAction ?? (emitAction = new EmitAction(EmitQuantifierLabel)), null);
            }

            /// <summary>
            /// A non-empty label gives -72 with its string index; otherwise -73 with no operand.
            /// </summary>
            internal void EmitQuantifierLabel()
            {
                if(this.termContext.compiler.state.Stage != ParseStage.None)
                {
                    if(!string.IsNullOrEmpty(this.quantifier.Label))
                    {
                        this.termContext.compiler.Emit(-72, new int[] {this.termContext.compiler.GetStringIndex(this.quantifier.Label)});
                    }
                    else
                    {
                        this.termContext.compiler.Emit(-73, new int[] {});
                    }
                }
            }

            /// <summary>
            /// Alternative of the optional block: the same label instruction as the body's -43
            /// block, then -44.
            /// </summary>
            internal void EmitQuantifierEnd()
            {
                if(this.termContext.compiler.state.Active)
                {
                    this.termContext.compiler.Emit(-91, new int[] {this.termContext.compiler.nodeInfos[this.quantifier.Child].GetIndex()});
                }
                if(this.termContext.compiler.state.Stage != ParseStage.None)
                {
                    if(!string.IsNullOrEmpty(this.quantifier.Label))
                    {
                        this.termContext.compiler.Emit(-72, new int[] {this.termContext.compiler.GetStringIndex(this.quantifier.Label)});
                    }
                    else
                    {
                        this.termContext.compiler.Emit(-73, new int[] {});
                    }
                }
                this.termContext.compiler.Emit(-44, new int[] {});
            }
        }

        private sealed class RepetitionContext
        {
            /// <summary>
            /// Addresses of the -32/-37 and -31/-36 instructions; EmitTerm patches the operand at
            /// +1 of each to the address after the loop.
            /// </summary>
            public int startFixup;
            public bool hasMaximum;
            public int endFixup;
            public QuantifierContext quantifierContext;
            public EmitAction endAction;

            /// <summary>
            /// Loop body: closes the marker, emits the child, then a -42 block whose body is
            /// EmitRepeatStart.
            /// </summary>
            internal void EmitRepeatBody()
            {
                if(this.quantifierContext.termContext.compiler.state.Active)
                {
                    this.quantifierContext.termContext.compiler.Emit(-91, new int[] {this.quantifierContext.termContext.compiler.nodeInfos[this.quantifierContext.quantifier.Child].GetIndex()});
                }
                this.quantifierContext.termContext.compiler.EmitTerm(this.quantifierContext.quantifier.Child);
                this.quantifierContext.termContext.compiler.EmitBlock(-42, null, endAction ?? (endAction = new EmitAction(EmitRepeatStart)), null);
            }

            /// <summary>
            /// Records where -32/-37 starts; its -1 operand is patched once the loop's end is
            /// known.
            /// </summary>
            internal void EmitRepeatStart()
            {
                this.startFixup = this.quantifierContext.termContext.compiler.codeLength;
                if(!this.hasMaximum)
                {
                    this.quantifierContext.termContext.compiler.Emit(-37, new int[] {-1});
                }
                else
                {
                    this.quantifierContext.termContext.compiler.Emit(-32, new int[] {-1});
                }
            }

            /// <summary>
            /// Alternative branch: closes the marker and emits -31/-36, whose operand is likewise
            /// patched to the loop's end.
            /// </summary>
            internal void EmitRepeatEnd()
            {
                if(this.quantifierContext.termContext.compiler.state.Active)
                {
                    this.quantifierContext.termContext.compiler.Emit(-91, new int[] {this.quantifierContext.termContext.compiler.nodeInfos[this.quantifierContext.quantifier.Child].GetIndex()});
                }
                this.endFixup = this.quantifierContext.termContext.compiler.codeLength;
                if(this.hasMaximum)
                {
                    this.quantifierContext.termContext.compiler.Emit(-31, new int[] {-1});
                }
                else
                {
                    this.quantifierContext.termContext.compiler.Emit(-36, new int[] {-1});
                }
            }
        }

        private sealed class ProductionContext
        {
            public EbnfProduction production;
            public TermContext termContext;

            /// <summary>
            /// Body of the production's -40 block: DefaultTree gives -78 with the production's node
            /// index; any other stage gives -77 with that index if a TreeConstructor is set, else
            /// -76. Both paths end with -44.
            /// </summary>
            internal void EmitProductionBody()
            {
                if(this.termContext.compiler.state.Stage == ParseStage.DefaultTree)
                {
                    this.termContext.compiler.Emit(-78, new int[] {this.termContext.compiler.nodeInfos[this.production].GetIndex()});
                }
                else
                {
                    if(this.production.TreeConstructor != null)
                    {
                        this.termContext.compiler.Emit(-77, new int[] {this.termContext.compiler.nodeInfos[this.production].GetIndex()});
                    }
                    else
                    {
                        this.termContext.compiler.Emit(-76, new int[] {});
                    }
                }
                this.termContext.compiler.Emit(-44, new int[] {});
            }
        }

        private sealed class TerminalContext
        {
            public EbnfTerminal terminal;
            public TermContext termContext;

            /// <summary>
            /// With a stage, a non-empty Label gives -70 with its string index, otherwise -71;
            /// without a stage the body is just -62.
            /// </summary>
            internal void EmitTerminal()
            {
                if(this.termContext.compiler.state.Stage != ParseStage.None)
                {
                    if(!string.IsNullOrEmpty(this.terminal.Label))
                    {
                        this.termContext.compiler.Emit(-70, new int[] {this.termContext.compiler.GetStringIndex(this.terminal.Label)});
                    }
                    else
                    {
                        this.termContext.compiler.Emit(-71, new int[] {});
                    }
                }
                else
                {
                    this.termContext.compiler.Emit(-62, new int[] {});
                }
            }
        }

        /// <summary>
        /// Parameterless emitter passed to EmitBlock as a body or alternative; it runs during
        /// compilation and appends to instructions.
        /// </summary>
        private delegate void EmitAction();
    }
}
