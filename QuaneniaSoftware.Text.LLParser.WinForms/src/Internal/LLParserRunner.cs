/*
 * Runs a compiled grammar as a small stack machine. The int program holds opcodes followed by
 * inline operands, and those operands index into the strings, terms, match conditions and callback
 * arrays. Execute loops over the program, dispatching on the current opcode, and the parse ends at
 * a return made while the return stack is empty. Two growable int stacks carry the run's state:
 * one holds return addresses for calls, the other holds match flags and loop counters. Parse, Run,
 * SetDebugContext and ResetLocked all take one lock, and when a debugger break makes Execute
 * return early, the instruction pointer and stacks are left in place so the next Run resumes
 * there.
 */
#define CODE_ANALYSIS

using System;
using System.Globalization;
using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// One runner holds one execution position, so each concurrent parse needs its own instance; Clone
/// passes the same program and lookup arrays to a new runner with fresh stacks.
/// </summary>
internal class LLParserRunner
{
	/// <summary>
	/// Addresses to resume at after a call; starts with 20 slots and doubles in PushReturnAddress
	/// when full.
	/// </summary>
	private int[] returnStack;

	private int returnStackCount;

	/// <summary>
	/// Index of the current opcode in program; its operands sit at +1 and +2.
	/// </summary>
	private int instructionPointer;

	private int[] program;

	/// <summary>
	/// Set only through SetDebugContext and cleared by every Reset, so Parse always runs without
	/// term tracking.
	/// </summary>
	private IGrammarAccessor debugContext;

	private QuaneniaSoftware.Text.Parsing.LLParser.ParserErrorCallback[] errorCallbacks;

	private QuaneniaSoftware.Text.Parsing.LLParser.ParserCallback[] callbacks;

	private IGrammarNode[] terms;

	/// <summary>
	/// Holds 0/1 match flags and loop frames (bounds plus a counter); starts with 100 slots and
	/// doubles when full.
	/// </summary>
	private int[] valueStack;

	private int valueStackCount;

	/// <summary>
	/// Start of the last reported expected-error, kept so that only one such error is reported per
	/// position.
	/// </summary>
	private TextPosition? lastErrorPosition;

	private TerminalMatchCondition[] matchConditions;

	private object syncRoot;

	/// <summary>
	/// Cached program[instructionPointer]; MoveNext, JumpTo, Reset and the return case keep it in
	/// step with the pointer.
	/// </summary>
	private int opCode;

	private string[] strings;

	private bool breakRequested;

	/// <summary>
	/// Starts at address 0 with empty stacks; reading program[0] here means the program must not be
	/// empty.
	/// </summary>
	public LLParserRunner(int[] program, string[] strings, IGrammarNode[] terms, TerminalMatchCondition[] matchConditions, QuaneniaSoftware.Text.Parsing.LLParser.ParserCallback[] callbacks, QuaneniaSoftware.Text.Parsing.LLParser.ParserErrorCallback[] errorCallbacks)
	{
		syncRoot = new object();
		this.errorCallbacks = errorCallbacks;
		returnStack = new int[20];
		opCode = program[0];
		this.strings = strings;
		this.program = program;
		valueStack = new int[100];
		this.terms = terms;
		this.matchConditions = matchConditions;
		this.callbacks = callbacks;
	}

	/// <summary>
	/// Breaks when the term stack has unwound to the level the debugger set, or when the top term
	/// wraps a symbol whose rule has a breakpoint; a break notifies the debugger and returns true
	/// so that Execute returns.
	/// </summary>
	private bool ShouldBreak(QuaneniaSoftware.Text.Parsing.LLParser.Debugging.IDebugger debugger, bool isBreakForCanMatch)
	{
		bool shouldBreak = false;
		debugContext.IsBreakForCanMatch = isBreakForCanMatch;
		// Example: with BreakTermStackLevel 3, a term stack of depth 3 or less breaks.
		if (debugContext.TermStack.Count <= debugContext.BreakTermStackLevel)
		{
			shouldBreak = true;
		}
		if (!shouldBreak && debugContext.TermStack.Count > 0)
		{
			DebuggableEbnfTerm debuggableTerm = debugContext.TermStack.Peek() as DebuggableEbnfTerm;
			if (debuggableTerm != null)
			{
				QuaneniaSoftware.Text.Parsing.LLParser.Implementation.EbnfSymbol ebnfSymbol = debuggableTerm.GetWrappedTerm() as QuaneniaSoftware.Text.Parsing.LLParser.Implementation.EbnfSymbol;
				if (ebnfSymbol != null && debugContext.Breakpoints != null)
				{
					foreach (QuaneniaSoftware.Text.Parsing.LLParser.Debugging.IBreakpoint breakpoint in debugContext.Breakpoints)
					{
						if (breakpoint != null)
						{
							DebuggableNonTerminal debuggableNonTerminal = breakpoint.Symbol as DebuggableNonTerminal;
							// Compares by reference, so a match needs the same non-terminal
							// object, not an equal one.
							if (debuggableNonTerminal != null && (object)debuggableNonTerminal.NonTerminal == (object)ebnfSymbol.Symbol)
							{
								// A matching rule breakpoint breaks at this check, as the rule
								// is entered. A check of whether it can match is not its entry:
								// the entry's own check follows it when it matches.
								shouldBreak = !isBreakForCanMatch;
								break;
							}
						}
					}
				}
			}
		}
		if (!shouldBreak)
		{
			return false;
		}
		debugger.NotifyBreak();
		return true;
	}

	/// <summary>
	/// Reads the term at operand +1 to decide whether the non-terminal stack also pops, mirroring
	/// PushDebugTerm, so a push and its pop must name the same term.
	/// </summary>
	private void PopDebugTerm()
	{
		if (debugContext.TermStack.Count > 0)
		{
			debugContext.TermStack.Pop();
		}
		if (terms[program[instructionPointer + 1]] is QuaneniaSoftware.Text.Parsing.LLParser.Implementation.EbnfNonTerminal)
		{
			debugContext.NonTerminalStack.Pop();
		}
	}

	private void PushDebugTerm()
	{
		// The cast throws if the operand names a term that is not an EbnfTerm.
		QuaneniaSoftware.Text.Parsing.LLParser.Implementation.EbnfTerm ebnfTerm = (QuaneniaSoftware.Text.Parsing.LLParser.Implementation.EbnfTerm)terms[program[instructionPointer + 1]];
		debugContext.TermStack.Push(new DebuggableEbnfTerm(ebnfTerm));
		QuaneniaSoftware.Text.Parsing.LLParser.Implementation.EbnfNonTerminal ebnfNonTerminal = ebnfTerm as QuaneniaSoftware.Text.Parsing.LLParser.Implementation.EbnfNonTerminal;
		if (ebnfNonTerminal != null)
		{
			debugContext.NonTerminalStack.Push(new DebuggableNonTerminal(ebnfNonTerminal.NonTerminal));
		}
	}

	/// <summary>
	/// length counts the opcode and its operands, e.g. 2 for an opcode with one operand.
	/// </summary>
	private void MoveNext(int length)
	{
		instructionPointer += length;
		opCode = program[instructionPointer];
	}

	/// <summary>
	/// Jump targets are absolute addresses stored in the operand at the given offset, not distances
	/// from the pointer.
	/// </summary>
	private void JumpTo(int operandOffset)
	{
		instructionPointer = program[instructionPointer + operandOffset];
		opCode = program[instructionPointer];
	}

	/// <summary>
	/// Performs a parse operation.
	/// </summary>
	/// <param name="state">The parser state.</param>
	/// <param name="builder">The parser AST node builder.</param>
	/// <param name="debugger">The debugger.</param>
	/// <returns><see langword="true" /> if the parse was successful.</returns>
	[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
	[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
	private bool Execute(QuaneniaSoftware.Text.Parsing.LLParser.IParserState state, AstNodeBuilder builder, QuaneniaSoftware.Text.Parsing.LLParser.Debugging.IDebugger debugger)
	{
		// Range of the latest recovered error, set by the error-handler cases and cleared by -24;
		// the expected-error cases use it to place their report.
		TextPositionRange? textPositionRange = null;
		QuaneniaSoftware.Text.Parsing.LLParser.ITokenReader tokenReader = state.TokenReader;
		while (true)
		{
			switch (opCode)
			{
			case -72:
				builder.AddLabeledEmptyNode(strings[program[instructionPointer + 1]], tokenReader.LookAheadToken.StartOffset);
				MoveNext(2);
				break;
			case -78:
				builder.CloseEbnfGroup((QuaneniaSoftware.Text.Parsing.LLParser.Implementation.EbnfProduction)(object)terms[program[instructionPointer + 1]], tokenReader.Offset);
				MoveNext(2);
				break;
			case -66:
			{
				QuaneniaSoftware.Text.Parsing.IParseError error = null;
				QuaneniaSoftware.Text.Parsing.LLParser.Implementation.Terminal terminal = (QuaneniaSoftware.Text.Parsing.LLParser.Implementation.Terminal)(object)terms[program[instructionPointer + 1]];
				// With no range the error goes to the default place; with a range it is reported
				// only if its start differs from the last reported start, so repeated failures at
				// one spot yield a single error.
				if (!textPositionRange.HasValue)
				{
					error = state.ReportTerminalExpectedError(terminal);
				}
				else if (!lastErrorPosition.HasValue || textPositionRange.Value.StartPosition != lastErrorPosition.Value)
				{
					error = state.ReportTerminalExpectedError(terminal, textPositionRange.Value);
				}
				if (error != null)
				{
					lastErrorPosition = error.PositionRange.StartPosition;
				}
				MoveNext(2);
				break;
			}
			case -79:
				builder.CloseLabeledNode(strings[program[instructionPointer + 1]], tokenReader.Offset);
				MoveNext(2);
				break;
			case -70:
				builder.AddLabeledTokenNode(strings[program[instructionPointer + 1]], tokenReader);
				tokenReader.Advance();
				MoveNext(2);
				break;
			case -73:
				builder.AddEmptyNode(tokenReader.LookAheadToken.StartOffset);
				MoveNext(1);
				break;
			// Pushes a two-entry loop frame: the operand as bound, then a counter of 0.
			case -35:
				PushValue(program[instructionPointer + 1]);
				PushValue(0);
				MoveNext(2);
				break;
			case -90:
				if (debugContext != null)
				{
					PushDebugTerm();
				}
				MoveNext(2);
				break;
			case -80:
				builder.CloseNode(tokenReader.Offset);
				MoveNext(1);
				break;
			case -62:
				tokenReader.Advance();
				MoveNext(1);
				break;
			// Peeks without popping: jumps unless the top flag is 1.
			case -41:
				if (valueStack[valueStackCount - 1] != 1)
				{
					JumpTo(1);
				}
				else
				{
					MoveNext(2);
				}
				break;
			case -77:
				builder.CloseEbnfNode((QuaneniaSoftware.Text.Parsing.LLParser.Implementation.EbnfProduction)(object)terms[program[instructionPointer + 1]], tokenReader.Offset);
				MoveNext(2);
				break;
			case -61:
				if (!matchConditions[program[instructionPointer + 1]].MatchesParserState(state))
				{
					JumpTo(2);
				}
				else
				{
					MoveNext(3);
				}
				break;
			case -71:
				builder.AddTokenNode(tokenReader);
				tokenReader.Advance();
				MoveNext(1);
				break;
			case -24:
				textPositionRange = null;
				MoveNext(1);
				break;
			// Pops the counter and compares its increment with the bound below it: with bound 3,
			// counter 1 becomes 2, is pushed back and the loop jumps; counter 2 becomes 3, so the
			// bound and the entry beneath it are popped too and execution falls through.
			case -33:
			{
				valueStackCount--;
				int count = valueStack[valueStackCount];
				int limit = valueStack[valueStackCount - 1];
				count++;
				if (count < limit)
				{
					PushValue(count);
					JumpTo(1);
				}
				else
				{
					valueStackCount--;
					valueStackCount--;
					MoveNext(2);
				}
				break;
			}
			// Pops the flag and jumps when it is nonzero.
			case -42:
				valueStackCount--;
				if (valueStack[valueStackCount] != 0)
				{
					JumpTo(1);
				}
				else
				{
					MoveNext(2);
				}
				break;
			// Pops a three-entry frame and compares its counter with the frame's first entry:
			// frame 2,5,1 pushes 0 because 1 < 2, and frame 2,5,3 pushes 1.
			case -31:
			{
				valueStackCount--;
				int count = valueStack[valueStackCount];
				valueStackCount--;
				valueStackCount--;
				int limit = valueStack[valueStackCount];
				PushValue(count < limit ? 0 : 1);
				JumpTo(1);
				break;
			}
			// Drops two entries and pushes a 0 flag in their place.
			case -37:
				valueStackCount--;
				valueStackCount--;
				PushValue(0);
				JumpTo(1);
				break;
			// Leaves a flag for the later flag tests: 0 and a jump to operand 2 on a mismatch, or
			// 1 and a skip past both operands on a match.
			case -63:
				if (tokenReader.LookAheadToken.Id != program[instructionPointer + 1])
				{
					PushValue(0);
					JumpTo(2);
				}
				else
				{
					PushValue(1);
					MoveNext(3);
				}
				break;
			// Bumps the counter on top of the stack by one in place.
			case -38:
			{
				valueStackCount--;
				int count = valueStack[valueStackCount];
				PushValue(count + 1);
				JumpTo(1);
				break;
			}
			case -76:
				builder.PopNodeList();
				MoveNext(1);
				break;
			case -74:
				builder.SetCurrentLabel(strings[program[instructionPointer + 1]]);
				MoveNext(2);
				break;
			case -11:
			{
				// Returns to the saved address; with nothing saved the parse is over.
				if (returnStackCount > 0)
				{
					returnStackCount--;
					instructionPointer = returnStack[returnStackCount];
					opCode = program[instructionPointer];
					break;
				}
				// The top value is the overall result, where 1 means success; leftover input still
				// adds an error even when the result is 1.
				valueStackCount--;
				int result = valueStack[valueStackCount];
				if (debugger != null)
				{
					debugger.Stop();
				}
				if (!tokenReader.IsAtEnd)
				{
					state.ReportError(QuaneniaSoftware.Text.Parsing.ParseErrorLevel.Error, QuaneniaSoftware.Products.Text.LLParser.SR.GetString(QuaneniaSoftware.Products.Text.LLParser.SRName.ParseErrorCompletedParsingBeforeEof));
				}
				return result == 1;
			}
			// Peeks without popping: jumps when the top flag is nonzero.
			case -43:
				if (valueStack[valueStackCount - 1] != 0)
				{
					JumpTo(1);
				}
				else
				{
					MoveNext(2);
				}
				break;
			case -44:
				PushValue(1);
				MoveNext(1);
				break;
			case -45:
				PushValue(0);
				MoveNext(1);
				break;
			case -20:
				callbacks[program[instructionPointer + 1]](state);
				MoveNext(2);
				break;
			case -21:
				callbacks[program[instructionPointer + 1]](state);
				MoveNext(2);
				break;
			case -40:
				valueStackCount--;
				if (valueStack[valueStackCount] != 1)
				{
					JumpTo(1);
				}
				else
				{
					MoveNext(2);
				}
				break;
			case -93:
			case -92:
			{
				bool isBreakForCanMatch = opCode == -93;
				// The pointer moves past the break opcode before the check, so a resumed Run
				// continues after it instead of breaking again.
				MoveNext(1);
				if (debugger != null && debugContext != null && ShouldBreak(debugger, isBreakForCanMatch))
				{
					return false;
				}
				break;
			}
			case -65:
				if (!matchConditions[program[instructionPointer + 1]].MatchesParserState(state))
				{
					PushValue(0);
					JumpTo(2);
				}
				else
				{
					PushValue(1);
					MoveNext(3);
				}
				break;
			case -67:
			{
				QuaneniaSoftware.Text.Parsing.IParseError error = null;
				QuaneniaSoftware.Text.Parsing.LLParser.Implementation.NonTerminal nonTerminal = (QuaneniaSoftware.Text.Parsing.LLParser.Implementation.NonTerminal)(object)terms[program[instructionPointer + 1]];
				if (!textPositionRange.HasValue)
				{
					error = state.ReportNonTerminalExpectedError(nonTerminal);
				}
				else if (!lastErrorPosition.HasValue || textPositionRange.Value.StartPosition != lastErrorPosition.Value)
				{
					error = state.ReportNonTerminalExpectedError(nonTerminal, textPositionRange.Value);
				}
				if (error != null)
				{
					lastErrorPosition = error.PositionRange.StartPosition;
				}
				MoveNext(2);
				break;
			}
			case -64:
				if (!(tokenReader.LookAheadToken.Key == strings[program[instructionPointer + 1]]))
				{
					PushValue(0);
					JumpTo(2);
				}
				else
				{
					PushValue(1);
					MoveNext(3);
				}
				break;
			case -91:
				if (debugContext != null)
				{
					PopDebugTerm();
				}
				MoveNext(2);
				break;
			case -75:
				builder.PushNode(tokenReader.LookAheadToken.StartOffset);
				MoveNext(1);
				break;
			// Saves the address after this two-slot instruction, then jumps to the target in
			// operand 1.
			case -51:
				PushReturnAddress(instructionPointer + 2);
				JumpTo(1);
				break;
			case -25:
				callbacks[program[instructionPointer + 1]](state);
				MoveNext(2);
				break;
			// Pops a two-entry frame and pushes 1 once the counter has reached the bound, e.g.
			// bound 3 with counter 3 pushes 1.
			case -36:
			{
				valueStackCount--;
				int count = valueStack[valueStackCount];
				valueStackCount--;
				int limit = valueStack[valueStackCount];
				PushValue(count >= limit ? 1 : 0);
				JumpTo(1);
				break;
			}
			case -60:
				if (!matchConditions[program[instructionPointer + 1]].MatchesNextToken(tokenReader))
				{
					JumpTo(2);
				}
				else
				{
					MoveNext(3);
				}
				break;
			// Drops a three-entry frame and pushes a 0 flag in its place.
			case -32:
				valueStackCount -= 3;
				PushValue(0);
				JumpTo(1);
				break;
			case -23:
			{
				// Marks the reader as in error state before calling the handler; a null result
				// pushes 1.
				textPositionRange = QuaneniaSoftware.Text.Parsing.LLParser.Implementation.ParserState.GetErrorPositionRange(state, tokenReader, null);
				tokenReader.IsParserInErrorState = true;
				QuaneniaSoftware.Text.Parsing.LLParser.IParserErrorResult errorResult = errorCallbacks[program[instructionPointer + 1]](state);
				MoveNext(2);
				if (errorResult == null)
				{
					PushValue(1);
				}
				else
				{
					// CanContinue replaces the top value with 1, then a flag from CanReportError
					// is pushed; e.g. CanContinue true and CanReportError false turn a top of 0
					// into 1 and then push 0.
					if (errorResult.CanContinue)
					{
						valueStackCount--;
						PushValue(1);
					}
					PushValue(errorResult.CanReportError ? 1 : 0);
				}
				break;
			}
			case -22:
			{
				textPositionRange = QuaneniaSoftware.Text.Parsing.LLParser.Implementation.ParserState.GetErrorPositionRange(state, tokenReader, null);
				tokenReader.IsParserInErrorState = true;
				QuaneniaSoftware.Text.Parsing.LLParser.IParserErrorResult errorResult = errorCallbacks[program[instructionPointer + 1]](state);
				MoveNext(2);
				// Same as -23, except that nothing is pushed for CanReportError or for a null
				// result.
				if (errorResult != null && errorResult.CanContinue)
				{
					valueStackCount--;
					PushValue(1);
				}
				break;
			}
			case -10:
				JumpTo(1);
				break;
			case -30:
				PushValue(program[instructionPointer + 1]);
				PushValue(program[instructionPointer + 2]);
				PushValue(0);
				MoveNext(3);
				break;
			default:
				// Any opcode not listed here stops the run with an exception that carries its
				// value.
				throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, global::QuaneniaSoftware.Products.Text.LLParser.SR.GetString(global::QuaneniaSoftware.Products.Text.LLParser.SRName.ExParserInvalidOpCode), opCode));
			}
		}
	}

	private void PushReturnAddress(int address)
	{
		// Doubles capacity when full, e.g. 20 to 40, copying only the live entries; there is no
		// upper limit.
		if (returnStackCount >= returnStack.Length)
		{
			int[] array = new int[2 * returnStack.Length];
			global::System.Array.Copy(returnStack, 0, array, 0, returnStackCount);
			returnStack = array;
		}
		returnStack[returnStackCount++] = address;
	}

	private void PushValue(int value)
	{
		if (valueStackCount >= valueStack.Length)
		{
			int[] array = new int[2 * valueStack.Length];
			global::System.Array.Copy(valueStack, 0, array, 0, valueStackCount);
			valueStack = array;
		}
		valueStack[valueStackCount++] = value;
	}

	private void Reset()
	{
		// Grown stacks keep their size; clearing the debug context means SetDebugContext must be
		// called again before Run after a Parse.
		opCode = program[instructionPointer = 0];
		returnStackCount = 0;
		valueStackCount = 0;
		lastErrorPosition = null;
		debugContext = null;
	}

	/// <summary>
	/// Creates a new parser execution context object.
	/// </summary>
	/// <returns>A new parser execution context object.</returns>
	public LLParserRunner Clone()
	{
		return new LLParserRunner(program, strings, terms, matchConditions, callbacks, errorCallbacks);
	}

	/// <summary>
	/// Performs a parse operation.
	/// </summary>
	/// <param name="debugger">The debugger.</param>
	public void Run(QuaneniaSoftware.Text.Parsing.LLParser.Debugging.IDebugger debugger)
	{
		lock (syncRoot)
		{
			// Does nothing until SetDebugContext has set a context; the state and builder come
			// from that context, and the builder cast throws if it is another type.
			if (debugContext != null)
			{
				Execute(debugContext.ParserState, (AstNodeBuilder)debugContext.ParserState.AstNodeBuilder, debugger);
			}
		}
	}

	public bool BreakRequested
	{
		get
		{
			return breakRequested;
		}
		set
		{
			breakRequested = value;
		}
	}

	/// <summary>
	/// Performs a safe parse operation.
	/// </summary>
	/// <param name="state">The parser state.</param>
	/// <param name="builder">The parser AST node builder.</param>
	/// <returns><see langword="true" /> if the parse was successful.</returns>
	public bool Parse(QuaneniaSoftware.Text.Parsing.LLParser.IParserState state, AstNodeBuilder builder)
	{
		lock (syncRoot)
		{
			// Resetting before and after means a runner left mid-run by a debugger break starts at
			// address 0, and no stack contents or error position carry into the next parse; with
			// no debugger, break opcodes never stop this run.
			Reset();
			bool result = Execute(state, builder, null);
			Reset();
			return result;
		}
	}

	/// <summary>
	/// Sets the runtime object used in the parse operation.
	/// </summary>
	/// <param name="context">The runtime object used in the parse operation.</param>
	public void SetDebugContext(IGrammarAccessor context)
	{
		// Rejects null before taking the lock; the reset makes each debug session start from the
		// program's first instruction.
		if (context == null)
		{
			throw new global::System.ArgumentNullException(ResourceStrings.GetString(806));
		}
		lock (syncRoot)
		{
			Reset();
			debugContext = context;
		}
	}

	/// <summary>
	/// Resets all cached data.
	/// </summary>
	public void ResetLocked()
	{
		// Discards a paused debug run, including its context.
		lock (syncRoot)
		{
			Reset();
		}
	}
}
