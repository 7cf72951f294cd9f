/*
 * Tests an LL parser debugger attached to a small Calc document. Attaching leaves the debugger
 * stopped. A breakpoint on the Expression nonterminal makes Start pause with the token reader's
 * look-ahead on that expression, and StepOver and StepOut move the look-ahead past what was
 * parsed. Stop drops the reader. Another test checks that a rule's EBNF range starts on the line
 * holding the rule's name.
 */
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Parsing.LLParser.Debugging;
using QuaneniaSoftware.Text.Parsing.LLParser.Debugging.Implementation;
using Xunit;

namespace QuaneniaSoftware.Tests.LLParser
{

	public class DebuggerTests
	{

		[Fact]
		public void DebuggerBreaksStepsAndStops()
		{
			var language = new SyntaxLanguage("Calc");
			language.RegisterParser(new CalcParser(new CalcGrammar()));
			var document = new CodeDocument("a = 1;\nb = 2;") { Language = language };
			var debugger = new Debugger();

			Assert.True(debugger.Attach(document));
			Assert.Equal(DebuggerMode.Stopped, debugger.Mode);
			debugger.State.AddBreakpoint(debugger.State.NonTerminals.Single(n => n.Key == "Expression"));

			// Runs to the breakpoint at the first expression, "1".
			Assert.True(debugger.Start());
			Assert.Equal(DebuggerMode.Paused, debugger.Mode);
			Assert.Equal(4, debugger.State.TokenReader.LookAheadToken.StartOffset);

			// Stepping over the expression consumes "1".
			debugger.StepOver();
			Assert.Equal(DebuggerMode.Paused, debugger.Mode);
			// Offset 5 is the ";" after "1", so stepping over moved the look-ahead by exactly one
			// token.
			Assert.Equal(5, debugger.State.TokenReader.LookAheadToken.StartOffset);

			// Runs on to the breakpoint at the second expression, "2".
			debugger.Start();
			// Offset 11 is "2": the 7 characters of "a = 1;\n" plus the 4 before "2" on the second
			// line.
			Assert.Equal(11, debugger.State.TokenReader.LookAheadToken.StartOffset);

			debugger.Stop();
			Assert.Equal(DebuggerMode.Stopped, debugger.Mode);
			Assert.Null(debugger.State.TokenReader);
		}

		[Fact]
		public void DebuggerPausesOnEnteringTheBreakpointRule()
		{
			var debugger = AttachCalc("a = 1;\nb = 2;");
			debugger.State.AddBreakpoint(debugger.State.NonTerminals.Single(n => n.Key == "Expression"));

			// Paused where the first statement enters the rule, so stepping out leaves that statement.
			debugger.Start();
			Assert.Equal(4, debugger.State.TokenReader.LookAheadToken.StartOffset);
			debugger.StepOut();
			// Offset 7 is "b", so stepping out finished the whole first statement, its ";" and
			// line break included.
			Assert.Equal(7, debugger.State.TokenReader.LookAheadToken.StartOffset);
		}

		[Fact]
		public void EbnfRangeOfARuleStartsOnTheLineOfItsName()
		{
			var debugger = AttachCalc("a = 1;");
			// Normalising "\r\n" to "\n" gives one array entry per line, so the range's zero-based
			// line index picks the rule's own line.
			string[] lines = debugger.State.Ebnf.Replace("\r\n", "\n").Split('\n');
			var statement = debugger.State.NonTerminals.Single(n => n.Key == "Statement");
			Assert.Equal("Statement", lines[statement.EbnfPositionRange.StartPosition.Line]);
		}

		/// <summary>
		/// Each call builds a fresh language and parser, so tests share no debugger state; a failed
		/// attach fails the calling test.
		/// </summary>
		private static Debugger AttachCalc(string text)
		{
			var language = new SyntaxLanguage("Calc");
			language.RegisterParser(new CalcParser(new CalcGrammar()));
			var debugger = new Debugger();
			Assert.True(debugger.Attach(new CodeDocument(text) { Language = language }));
			return debugger;
		}

	}

}
