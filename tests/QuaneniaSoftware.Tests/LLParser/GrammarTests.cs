/*
 * Checks the grammar layer of the LL parser. A complete grammar validates, compiles, exposes its
 * non-terminals and prints as EBNF. Each malformed grammar, built here by hand from terminals and
 * non-terminals, makes Compile throw InvalidGrammarException, and the tests check the exception
 * message. Productions are written with operators: + chains a sequence, | joins alternatives, and
 * > attaches an AST constructor.
 */
using System;
using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;
using Xunit;

namespace QuaneniaSoftware.Tests.LLParser
{

	public class GrammarTests
	{

		[Fact]
		public void GrammarIsValidatedCompiledAndPrintedAsEbnf()
		{
			var grammar = new CalcGrammar();
			grammar.Validate();
			grammar.Compile();

			Assert.True(grammar.IsCompiled);
			// The keys are copied into a SortedSet so the comparison does not depend on the
			// dictionary's enumeration order.
			Assert.Equal(new[] { "CompilationUnit", "Expression", "Operand", "Statement" }, new System.Collections.Generic.SortedSet<string>(grammar.NonTerminals.Keys));
			string ebnf = grammar.ToEbnfString();
			Assert.Contains("[ name: $tIdentifier $tEquals value: Expression $tSemicolon ]", ebnf);
			Assert.Contains("statements: Statement*", ebnf);
			Assert.Contains("| $tNumber", ebnf);
			// A compiled grammar refuses a new root and throws instead of quietly accepting it.
			Assert.Throws<InvalidOperationException>(() => grammar.Root = new NonTerminal("Other"));
		}

		[Fact]
		public void InvalidGrammarsAreRefused()
		{
			var x = new Terminal(1, "x");
			var y = new Terminal(2, "y");

			// No root.
			Assert.Throws<InvalidGrammarException>(() => new Grammar("Empty").Compile());

			// Left recursion.
			var recursive = new NonTerminal("A");
			recursive.Production = (recursive + x).ToProduction();
			var grammar = new Grammar("LeftRecursive") { Root = recursive };
			Assert.Contains("left recursion", Assert.Throws<InvalidGrammarException>(() => grammar.Compile()).Message);

			// Two alternatives that start with the same terminal.
			var ambiguous = new NonTerminal("B");
			ambiguous.Production = ((x + y) | (x + x)).ToProduction();
			grammar = new Grammar("Ambiguous") { Root = ambiguous };
			Assert.Contains("'x'", Assert.Throws<InvalidGrammarException>(() => grammar.Compile()).Message);
			// A failed Compile leaves the grammar not compiled, so it can't be used half-built.
			Assert.False(grammar.IsCompiled);

			// A quantifier whose maximum is below its minimum.
			var range = new NonTerminal("G");
			range.Production = x.Range(2, 1).ToProduction();
			Assert.Throws<InvalidGrammarException>(() => new Grammar("Range") { Root = range }.Compile());

			// A label used twice in one production; the same label in two rules is fine.
			var twice = new NonTerminal("C");
			twice.Production = x["name"] + y["name"] > Grammar.Ast("C", Grammar.AstFrom("name"));
			grammar = new Grammar("DuplicateLabel") { Root = twice };
			Assert.Contains("'name'", Assert.Throws<InvalidGrammarException>(() => grammar.Compile()).Message);
			var first = new NonTerminal("D");
			first.Production = x["name"] + y > Grammar.Ast("D", Grammar.AstFrom("name"));
			var second = new NonTerminal("E");
			second.Production = y["name"] + x > Grammar.Ast("E", Grammar.AstFrom("name"));
			var list = new NonTerminal("F");
			// D and E each use 'name' once, so the label does not collide even though F reaches
			// both rules through the alternation; this Compile must not throw.
			list.Production = (first | second).ZeroOrMore().SetLabel("items") > Grammar.Ast("F", Grammar.AstChildrenFrom("items"));
			new Grammar("SameLabelInTwoRules") { Root = list }.Compile();
		}

	}

}
