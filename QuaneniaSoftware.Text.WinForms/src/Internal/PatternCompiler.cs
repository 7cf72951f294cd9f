using System.Collections.Generic;
using QuaneniaSoftware.Text.RegularExpressions;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Compiles the tree that <see cref="RegexParser"/> builds into the opcode program that <see cref="RegexInterpreter"/> runs.
	/// </summary>
	/// <remarks>
	/// A program starts with a lazy branch to its final stop opcode, so that a failed match backtracks to the stop. Opcodes
	/// take their operands in the slots that follow them: a character, an index into the string table, a capture group
	/// index, a loop count or a code position.
	/// </remarks>
	internal class PatternCompiler
	{
		private const int LazyBranch = 16;
		private const int BranchMark = 17;
		private const int NullCount = 18;
		private const int SetCount = 19;
		private const int BranchCount = 20;
		private const int NullMark = 21;
		private const int SetMark = 22;
		private const int CaptureMark = 23;
		private const int GetMark = 24;
		private const int SetJump = 25;
		private const int BackJump = 26;
		private const int ForeJump = 27;
		private const int Goto = 28;
		private const int Stop = 29;
		private const int LeftToRight = 30;
		private const int RightToLeft = 31;
		private const int Nothing = 35;
		private const int IgnoreCase = 256;
		private const int LooseCase = 512;

		private int captureCount;
		private List<int> codes;
		private bool rightToLeft;
		private List<string> strings;

		/// <summary>
		/// Compiles the specified pattern tree.
		/// </summary>
		/// <param name="node">The root node of the tree.</param>
		/// <param name="rightToLeft">Whether the pattern is matched from right to left.</param>
		/// <returns>The <see cref="RegexInterpreter"/> that runs the compiled program.</returns>
		internal RegexInterpreter Compile(PatternNode node, bool rightToLeft)
		{
			this.codes = new List<int>();
			this.strings = new List<string>();
			this.captureCount = 0;
			this.rightToLeft = rightToLeft;

			this.Emit(LazyBranch, 0);
			this.EmitNode(node);
			this.codes[1] = this.codes.Count;
			this.Emit(Stop);

			return new RegexInterpreter(this.codes.ToArray(), this.strings.ToArray(), rightToLeft, this.captureCount);
		}

		/// <summary>
		/// Returns the opcode offset for the specified case sensitivity.
		/// </summary>
		/// <param name="caseSensitivity">The case sensitivity of a character or string node.</param>
		/// <returns>The value to add to the exact-match opcode.</returns>
		private static int GetCaseOffset(CaseSensitivity caseSensitivity)
		{
			switch (caseSensitivity)
			{
				case CaseSensitivity.Insensitive:
					return IgnoreCase;
				case CaseSensitivity.AutoCorrect:
					return LooseCase;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Appends an opcode with its operands.
		/// </summary>
		/// <param name="code">The opcode and its operands.</param>
		private void Emit(params int[] code)
		{
			this.codes.AddRange(code);
		}

		/// <summary>
		/// Appends the program of a lookaround construct.
		/// </summary>
		/// <param name="node">The lookaround node.</param>
		/// <param name="isNegative">Whether the construct succeeds where its child does not match.</param>
		/// <param name="isBehind">Whether the child is matched before the current position.</param>
		private void EmitLookaround(PatternNode node, bool isNegative, bool isBehind)
		{
			// Positive: SetJump SetMark child GetMark ForeJump, so the position goes back to the mark and the child's
			// backtracking state is cut. Negative: SetJump LazyBranch(end) child BackJump end: ForeJump, so a match of the
			// child fails the construct and a failure of the child continues after it.
			bool wasRightToLeft = this.rightToLeft;
			int branchPosition = -1;
			this.Emit(SetJump);
			if (isNegative)
			{
				branchPosition = this.codes.Count;
				this.Emit(LazyBranch, 0);
			}
			else
				this.Emit(SetMark);
			if (isBehind != wasRightToLeft)
			{
				this.rightToLeft = isBehind;
				this.Emit(isBehind ? RightToLeft : LeftToRight);
			}
			this.EmitNode(node.Children[0]);
			if (isBehind != wasRightToLeft)
			{
				this.rightToLeft = wasRightToLeft;
				this.Emit(wasRightToLeft ? RightToLeft : LeftToRight);
			}
			if (isNegative)
			{
				this.Emit(BackJump);
				this.codes[branchPosition + 1] = this.codes.Count;
			}
			else
				this.Emit(GetMark);
			this.Emit(ForeJump);
		}

		/// <summary>
		/// Appends the program of the specified node.
		/// </summary>
		/// <param name="node">The node.</param>
		private void EmitNode(PatternNode node)
		{
			switch (node.Type)
			{
				case RegexNodeType.Character:
				case RegexNodeType.NotCharacter:
					this.Emit((int)node.Type + GetCaseOffset(node.CaseSensitivity), node.Character);
					break;
				case RegexNodeType.String:
					this.strings.Add(node.RepeatIteration);
					this.Emit((int)node.Type + GetCaseOffset(node.CaseSensitivity), this.strings.Count - 1);
					break;
				case RegexNodeType.CharacterClass:
					this.strings.Add(node.CharClass.ToSetString());
					this.Emit((int)node.Type, this.strings.Count - 1);
					break;
				case RegexNodeType.TextStart:
				case RegexNodeType.TextEnd:
				case RegexNodeType.LineStart:
				case RegexNodeType.LineEnd:
				case RegexNodeType.WordBoundary:
				case RegexNodeType.NonWordBoundary:
				case RegexNodeType.WordCharacter:
				case RegexNodeType.NonWordCharacter:
				case RegexNodeType.Digit:
				case RegexNodeType.NonDigit:
				case RegexNodeType.Whitespace:
				case RegexNodeType.NonWhitespace:
					this.Emit((int)node.Type);
					break;
				case RegexNodeType.Concatenate:
					// Going right to left, the sequence is matched from its last node back to its first.
					if (this.rightToLeft)
					{
						for (int index = node.Children.Count - 1; index >= 0; index--)
							this.EmitNode(node.Children[index]);
					}
					else
					{
						foreach (PatternNode child in node.Children)
							this.EmitNode(child);
					}
					break;
				case RegexNodeType.Alternation:
				{
					// Each branch but the last: LazyBranch(next branch) branch Goto(end).
					List<int> gotoPositions = new List<int>();
					for (int index = 0; index < node.Children.Count; index++)
					{
						int branchPosition = this.codes.Count;
						if (index < node.Children.Count - 1)
							this.Emit(LazyBranch, 0);
						this.EmitNode(node.Children[index]);
						if (index < node.Children.Count - 1)
						{
							gotoPositions.Add(this.codes.Count);
							this.Emit(Goto, 0);
							this.codes[branchPosition + 1] = this.codes.Count;
						}
					}
					foreach (int position in gotoPositions)
						this.codes[position + 1] = this.codes.Count;
					break;
				}
				case RegexNodeType.Group:
					foreach (PatternNode child in node.Children)
						this.EmitNode(child);
					break;
				case RegexNodeType.CaptureGroup:
				{
					// Groups are numbered in the order of their opening parentheses.
					int groupIndex = this.captureCount++;
					this.Emit(SetMark);
					foreach (PatternNode child in node.Children)
						this.EmitNode(child);
					this.Emit(CaptureMark, groupIndex);
					break;
				}
				case RegexNodeType.Repeat:
					this.EmitRepeat(node);
					break;
				case RegexNodeType.LookAhead:
					this.EmitLookaround(node, false, false);
					break;
				case RegexNodeType.NegativeLookAhead:
					this.EmitLookaround(node, true, false);
					break;
				case RegexNodeType.LookBehind:
					this.EmitLookaround(node, false, true);
					break;
				case RegexNodeType.NegativeLookBehind:
					this.EmitLookaround(node, true, true);
					break;
				case RegexNodeType.MacroReference:
					// A macro that no collection provided matches nothing.
					this.Emit(Nothing);
					break;
			}
		}

		/// <summary>
		/// Appends the program of a greedy loop.
		/// </summary>
		/// <param name="node">The <see cref="RegexNodeType.Repeat"/> node.</param>
		private void EmitRepeat(PatternNode node)
		{
			int minimum = node.Minimum;
			int maximum = node.Maximum;
			// A counted loop (NullCount/SetCount ... BranchCount) keeps a count that starts at 1 - minimum, so it reaches 1 once
			// the minimum is met; an unbounded loop with a minimum of 0 or 1 only keeps a mark (NullMark/SetMark ...
			// BranchMark). A loop that may match nothing first jumps to its end, where the branch opcode decides to enter it.
			bool isCounted = (maximum < int.MaxValue) || (minimum > 1);
			if (isCounted)
				this.Emit(minimum == 0 ? NullCount : SetCount, minimum == 0 ? 0 : 1 - minimum);
			else
				this.Emit(minimum == 0 ? NullMark : SetMark);
			int gotoPosition = -1;
			if (minimum == 0)
			{
				gotoPosition = this.codes.Count;
				this.Emit(Goto, 0);
			}
			int bodyPosition = this.codes.Count;
			this.EmitNode(node.Children[0]);
			if (gotoPosition != -1)
				this.codes[gotoPosition + 1] = this.codes.Count;
			if (isCounted)
				this.Emit(BranchCount, bodyPosition, maximum == int.MaxValue ? int.MaxValue : maximum - minimum);
			else
				this.Emit(BranchMark, bodyPosition);
		}
	}
}
