/*
 * Renders a whole grammar, or a single EBNF term, as EBNF text, and records the line and column
 * range that each rendered grammar node occupies in that text. The class is itself the dictionary
 * from node to range, and ToString returns the text built up in a StringBuilder. All text goes
 * through Append or AppendLine, which advance the _column and _line counters. RenderTerm reads
 * those counters before and after it dispatches to the Render overload for the node's kind, and
 * the overloads call RenderTerm again for child nodes. A depth of -1 gives single-line output; a
 * depth of 0 or more gives tab-indented, multi-line output.
 */
#define CODE_ANALYSIS
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;
using QuaneniaSoftware.Text;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System;
using System.Text;
namespace QuaneniaSoftware.Internal
{
    /// <summary>
    /// Keys are the grammar nodes passed to RenderTerm, plus the root node added by the grammar
    /// constructor; values are their positions in the rendered text.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Ebnf")]
    internal class EbnfRepresentation : Dictionary<IGrammarNode, QuaneniaSoftware.Text.TextPositionRange>
    {
        /// <summary>
        /// Zero-based count of characters appended since the last AppendLine; it is reset to 0 on
        /// each line break.
        /// </summary>
        private int _column;
        /// <summary>
        /// Accumulates the rendered EBNF text; ToString returns it.
        /// </summary>
        private StringBuilder _ebnf;
        /// <summary>
        /// Count of line breaks written so far, used as the line part of recorded positions.
        /// </summary>
        private int _line;

        /// <summary>
        /// Renders every non-terminal of the grammar at depth 0 below a comment header, with two
        /// line breaks before each one. It then gives the grammar's root node the same range as
        /// grammar.Root.
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "QuaneniaSoftware.Text.Parsing.LLParser.Implementation.EbnfRepresentation.Append(System.String)")]
        public EbnfRepresentation(Grammar grammar)
        {
            _ebnf = new StringBuilder();
            if (grammar == null) throw new ArgumentNullException("grammar");
            // Uses the compiled grammar when there is one and otherwise builds an uncompiled
            // context, so both kinds of grammar can be rendered.
            CompilationContext compilationContext = grammar.GetCompiledGrammar() ?? grammar.BuildUncompiled();
            this.Append("/**********************************");
            // Append advances only the column, so the header's two line breaks are counted here.
            Append(grammar.Key + "\r\n**********************************/\r\n");
            _line += 2;
            foreach (NonTerminal nonTerminal in compilationContext.GetNonTerminals())
            {
                this.AppendLine();
                this.AppendLine();
                this.RenderTerm(0, nonTerminal);
            }
            // The indexer read throws KeyNotFoundException unless grammar.Root was recorded by the
            // loop above.
            base[grammar.GetRootNode()] = base[grammar.Root];
        }
        /// <summary>
        /// Renders one term at depth -1, which keeps alternations and productions on a single line.
        /// </summary>
        public EbnfRepresentation(EbnfTerm ebnfTerm)
        {
            _ebnf = new StringBuilder();
            if (ebnfTerm == null) throw new ArgumentNullException("ebnfTerm");
            this.RenderTerm(-1, ebnfTerm);
        }

        /// <summary>
        /// Adds the full string length to the column without looking for line breaks inside the
        /// string; callers that embed breaks must fix _line themselves.
        /// </summary>
        private void Append(string value)
        {
            _column += value.Length;
            _ebnf.Append(value);
        }

        /// <summary>
        /// Writes the alternatives of an alternation. When isInternal is set, the alternatives are
        /// wrapped in parentheses, and in multi-line mode the closing parenthesis goes on its own
        /// indented line.
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "QuaneniaSoftware.Text.Parsing.LLParser.Implementation.EbnfRepresentation.Append(System.String)")]
        private void Render(int depth, EbnfAlternation ebnfAlternation, bool isInternal)
        {
            if (ebnfAlternation.Label != null)
                this.Append(ebnfAlternation.Label + ": ");
            if (isInternal)
            {
                // Wrap productions in parentheses
                this.Append("(");
            }
            if (ebnfAlternation.Productions != null)
            {
                // Inline form: two productions a and b give " a | b ", with a space at each end.
                if (depth == -1)
                {
                    // Single line
                    this.Append(" ");
                    for (int i = 0; i < ebnfAlternation.Productions.Count; ++i)
                    {
                        if (i > 0)
                            this.Append(" | ");
                        this.RenderTerm(depth, ebnfAlternation.Productions[i]);
                    }
                    this.Append(" ");
                }
                else
                {
                    // Each alternative starts a new line indented by depth+1 tabs. The first is
                    // prefixed "  " and later ones "| ", so the alternatives line up; for example,
                    // depth 1 with a and b gives "\t\t  a" and then "\t\t| b". Children are
                    // rendered at depth+2.
                    for (int i = 0; i < ebnfAlternation.Productions.Count; ++i)
                    {
                        this.AppendLine();
                        this.Append(new string('\t', depth + 1));
                        this.Append(i > 0 ? "| " : "  ");
                        this.RenderTerm(depth + 2, ebnfAlternation.Productions[i]);
                    }
                    if (isInternal)
                    {
                        this.AppendLine();
                        this.Append(new string('\t', depth + 1));
                    }
                }
            }
            if (isInternal)
                this.Append(")");
        }

        /// <summary>
        /// Writes the terms of a concatenation separated by single spaces, at the same depth. When
        /// isInternal is set, the result is wrapped as " [ ... ]".
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "QuaneniaSoftware.Text.Parsing.LLParser.Implementation.EbnfRepresentation.Append(System.String)")]
        private void Render(int depth, EbnfConcatenation ebnfConcatenation, bool isInternal)
        {
            if (ebnfConcatenation.Label != null)
                this.Append(ebnfConcatenation.Label + ": ");
            if (isInternal)
                this.Append(" [ ");
            if (ebnfConcatenation.Terms != null)
            {
                for (int i = 0; i < ebnfConcatenation.Terms.Count; ++i)
                {
                    if (i > 0)
                        this.Append(" ");
                    this.RenderTerm(depth, ebnfConcatenation.Terms[i]);
                }
            }
            if (isInternal)
                this.Append(" ]");
        }

        /// <summary>
        /// Writes a reference to a non-terminal by its key, preceded by "Label: " when a label is
        /// set. It falls back to "&lt;unknown&gt;" when the reference or its key is null.
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "QuaneniaSoftware.Text.Parsing.LLParser.Implementation.EbnfRepresentation.Append(System.String)")]
        private void Render(int depth, EbnfNonTerminal ebnfNonTerminal)
        {
            if (ebnfNonTerminal.Label != null)
                this.Append(ebnfNonTerminal.Label + ": ");
            this.Append(ebnfNonTerminal.NonTerminal == null ? "<unknown>" : ebnfNonTerminal.NonTerminal.Key ?? "<unknown>");
        }

        /// <summary>
        /// Writes a production's pattern and its tree constructor. A null pattern is written as
        /// "&lt;unknown&gt;".
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "QuaneniaSoftware.Text.Parsing.LLParser.Implementation.EbnfRepresentation.AppendLine(System.String)")]
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "QuaneniaSoftware.Text.Parsing.LLParser.Implementation.EbnfRepresentation.Append(System.String)")]
        private void Render(int depth, EbnfProduction ebnfProduction)
        {
            if (ebnfProduction.PatternExpression != null)
            {
                // Only a pattern that contains a concatenation or alternation, reached through
                // nested productions or quantifiers, switches to the multi-line layout.
                bool hasPhrase = this.HasPhrase(ebnfProduction.PatternExpression);
                // A bare symbol, or a production whose HasDefaultTreeConstructor() is true, is written without its own
                // parentheses.
                bool isBracing = !ebnfProduction.HasDefaultTreeConstructor() && (!(ebnfProduction.PatternExpression is EbnfSymbol));
                // A null constructor shows as "<unknown>", while a null ToEbnfString result
                // becomes empty, and then the "->" part is left out.
                string treeConstructorText = ebnfProduction.TreeConstructor == null ? "<unknown>" : ebnfProduction.TreeConstructor.ToEbnfString() ?? string.Empty;
                // Multi-line layout: "(" and a line break, the content indented by depth+1 tabs,
                // the constructor on its own line, and ")" on a final indented line. With a
                // default constructor, the arrow gets depth+1 tabs plus "\t-> "; otherwise it gets
                // depth+2 tabs.
                if ((depth != -1) && hasPhrase)
                {
                    // Begin brace
                    if (isBracing)
                    {
                        this.AppendLine("(");
                        this.Append(new string('\t', depth + 1));
                    }

                    // Content
                    this.RenderTerm(depth, ebnfProduction.PatternExpression, !ebnfProduction.HasDefaultTreeConstructor());

                    // Tree construction
                    if (!String.IsNullOrEmpty(treeConstructorText))
                    {
                        this.AppendLine();
                        this.Append(new string('\t', depth + (ebnfProduction.HasDefaultTreeConstructor() ? 1 : 2)));
                        this.Append("\t-> ");
                        this.Append(treeConstructorText);
                    }

                    // End brace
                    if (isBracing)
                    {
                        this.AppendLine();
                        this.Append(new string('\t', depth + 1));
                        this.Append(")");
                    }
                }
                else
                {
                    // Begin brace
                    if (isBracing)
                        this.Append("(");

                    // Content
                    this.RenderTerm(depth, ebnfProduction.PatternExpression, !ebnfProduction.HasDefaultTreeConstructor());

                    // Tree construction
                    if (!String.IsNullOrEmpty(treeConstructorText))
                    {
                        // Inline layout keeps the constructor on the same line, separated by tabs.
                        this.Append("\t\t->\t");
                        this.Append(treeConstructorText);
                    }

                    // End brace
                    if (isBracing)
                        this.Append(")");
                }
            }
            else
                this.Append("<unknown>");
        }

        /// <summary>
        /// Writes the label, then the child (or "&lt;unknown&gt;" when there is none), then the
        /// quantifier suffix. The child is rendered as internal, so a concatenation child is
        /// bracketed before the suffix.
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "QuaneniaSoftware.Text.Parsing.LLParser.Implementation.EbnfRepresentation.Append(System.String)")]
        private void Render(int depth, EbnfQuantifier ebnfQuantifier)
        {
            if (ebnfQuantifier.Label != null)
                this.Append(ebnfQuantifier.Label + ": ");
            if (ebnfQuantifier.Child == null)
                this.Append("<unknown>");
            else
                this.RenderTerm(depth, ebnfQuantifier.Child);
            this.Append(GetQuantifierText(ebnfQuantifier));
        }

        /// <summary>
        /// Writes a terminal as "$t" followed by its key. When the key is null or empty, the Id is
        /// used instead, and "&lt;unknown&gt;" is written when neither exists.
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "QuaneniaSoftware.Text.Parsing.LLParser.Implementation.EbnfRepresentation.Append(System.String)")]
        private void Render(EbnfTerminal ebnfTerminal)
        {
            string text;
            if (ebnfTerminal.Terminal != null)
            {
                if (String.IsNullOrEmpty(ebnfTerminal.Terminal.Key))
                {
                    int? id = ebnfTerminal.Terminal.Id;
                    if (id.HasValue)
                        text = "$t" + ebnfTerminal.Terminal.Id + ")";
                    else
                        text = "<unknown>";
                }
                else
                    text = "$t" + ebnfTerminal.Terminal.Key;
            }
            else
                text = "<unknown>";
            if (ebnfTerminal.Label != null)
                this.Append(ebnfTerminal.Label + ": ");
            this.Append(text);
        }
        /// <summary>
        /// Renders a term as internal, so alternations and concatenations get their enclosing
        /// parentheses or brackets.
        /// </summary>
        private void RenderTerm(int depth, IGrammarNode term)
        {
            this.RenderTerm(depth, term, true);
        }
        private void RenderTerm(int depth, IGrammarNode term, bool isInternal)
        {
            if (term == null) throw new ArgumentNullException("term");

            // The start is taken before rendering. Nested RenderTerm calls record their own ranges
            // inside this one, so a parent's range encloses its children's.
            TextPosition start = new TextPosition(_line, _column, false);
            switch (term.Type)
            {
                case EbnfTermKind.TNonTerminal:
                    this.Render(depth, (NonTerminal)term);
                    break;
                case EbnfTermKind.Terminal:
                    this.Render((EbnfTerminal)term);
                    break;
                case EbnfTermKind.NonTerminal:
                    this.Render(depth, (EbnfNonTerminal)term);
                    break;
                case EbnfTermKind.Concatenation:
                    this.Render(depth, (EbnfConcatenation)term, isInternal);
                    break;
                case EbnfTermKind.Alternation:
                    this.Render(depth, (EbnfAlternation)term, isInternal);
                    break;
                case EbnfTermKind.Quantifier:
                    this.Render(depth, (EbnfQuantifier)term);
                    break;
                case EbnfTermKind.Production:
                    this.Render(depth, (EbnfProduction)term);
                    break;
            }
            // Assignment overwrites, so a node rendered more than once keeps its last range. A
            // Type value not listed above writes nothing but still gets a range whose start equals
            // its end.
            base[term] = new TextPositionRange(start, new TextPosition(_line, _column, false));
        }

        /// <summary>
        /// Ends the current line; the line count goes up by one and the column returns to 0.
        /// </summary>
        private void AppendLine()
        {
            _ebnf.AppendLine();
            _line++;
            _column = 0;
        }

        /// <summary>
        /// Writes value and then a line break, so the column restarts at 0 on the next line.
        /// </summary>
        private void AppendLine(string value)
        {
            _ebnf.AppendLine(value);
            _column = 0;
            _line++;
        }

        /// <summary>
        /// Writes a rule as the key on its own line, then an indented ":" followed by the
        /// production at depth+1, then an indented ";". At depth 0 this gives "Key", "\t:...",
        /// "\t;". With no production, only "Key" and "\t;" are written.
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "QuaneniaSoftware.Text.Parsing.LLParser.Implementation.EbnfRepresentation.Append(System.String)")]
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "QuaneniaSoftware.Text.Parsing.LLParser.Implementation.EbnfRepresentation.AppendLine(System.String)")]
        private void Render(int depth, NonTerminal nonTerminal)
        {
            this.AppendLine(nonTerminal.Key == null ? "<unknown>" : nonTerminal.Key);
            if (nonTerminal.Production != null)
            {
                this.Append(new string('\t', depth + 1));
                this.Append(":");
                this.RenderTerm(depth + 1, nonTerminal.Production);
                this.AppendLine();
            }
            this.Append(new string('\t', depth + 1));
            this.Append(";");
        }
        /// <summary>
        /// True when the term is a concatenation or alternation, or is a production or quantifier
        /// that wraps one at any nesting depth. Terminals and non-terminal references give false.
        /// </summary>
        private bool HasPhrase(EbnfTerm ebnfTerm)
        {
            EbnfTermKind type = ebnfTerm.Type;
            switch (type)
            {
                case EbnfTermKind.Concatenation:
                case EbnfTermKind.Alternation:
                    return true;
                case EbnfTermKind.Production:
                    return this.HasPhrase(((EbnfProduction)ebnfTerm).PatternExpression);
                case EbnfTermKind.Quantifier:
                    return this.HasPhrase(((EbnfQuantifier)ebnfTerm).Child);
                default:
                    return false;
            }
        }
        /// <summary>
        /// Maps bounds to a suffix: min 2 and max 5 give "[2..5]", min 0 and max 1 give "?", min 1
        /// with no max gives "+", min 0 with no max gives "*". Other cases, such as min 1 and max
        /// 1, min 3 with no max, or a negative minimum, give an empty string.
        /// </summary>
        public static string GetQuantifierText(EbnfQuantifier ebnfQuantifier)
        {
            int? maximum = ebnfQuantifier.Maximum;
            // Any maximum above 1 with a non-negative minimum takes the range form first, so min 0
            // and max 3 give "[0..3]" rather than a symbol.
            if (ebnfQuantifier.Minimum >= 0 && maximum.HasValue && maximum.Value > 1)
                return "[" + ebnfQuantifier.Minimum + ".." + ebnfQuantifier.Maximum + "]";
            if (ebnfQuantifier.Minimum == 0)
            {
                maximum = ebnfQuantifier.Maximum;
                if (maximum.HasValue && maximum.GetValueOrDefault() == 1)
                    return "?";
            }
            if (ebnfQuantifier.Minimum >= 0)
            {
                maximum = ebnfQuantifier.Maximum;
                if (!maximum.HasValue)
                {
                    if (ebnfQuantifier.Minimum == 1)
                        return "+";
                    if (ebnfQuantifier.Minimum == 0)
                        return "*";
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Returns everything rendered so far, including the header when the grammar constructor
        /// was used.
        /// </summary>
        public override string ToString()
        {
            return _ebnf.ToString();
        }
    }
}
