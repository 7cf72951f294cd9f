/*
 * Runs a compiled regular-expression program against an ITextBufferReader as a backtracking
 * interpreter. The codes array holds opcodes, each followed by its operands, and strings holds the
 * string operands. Run dispatches on the current opcode until opcode 29 returns. Two growable int
 * stacks work together: stack carries loop counters and saved offsets between forward steps, while
 * track holds undo records that each end with a code position. On failure Run pops that position,
 * and its sign picks which variant of the opcode reruns, opcode | 64 or opcode | 128. Match clears
 * the captures, and MatchCore drives Run and then resets the working state so the instance can be
 * reused.
 */
namespace QuaneniaSoftware.Internal;

using System;
using Products.Text;
using Text;
using Text.RegularExpressions;

internal class RegexInterpreter {
	/// <summary>
	/// Index into codes of the opcode being run; operands sit at codePosition + 1, + 2 and so on.
	/// </summary>
	private int codePosition;
	private int[] codes;
	/// <summary>
	/// Two slots per group, start then end offset, with -1 meaning the group has not captured.
	/// </summary>
	private int[] captures;
	/// <summary>
	/// Group indices in the order they were captured, so Uncapture can undo the most recent capture
	/// first.
	/// </summary>
	private int[] captureStack;
	private int captureStackCount;
	private int[] stack;
	private int stackCount;
	/// <summary>
	/// The opcode to dispatch next; after a failure it carries the 64 or 128 bit chosen from the
	/// popped track entry.
	/// </summary>
	private int operation;
	private bool defaultRightToLeft;
	private ITextBufferReader? reader;
	private bool rightToLeft;
	private string[] strings;
	/// <summary>
	/// Backtracking records: zero to two saved values, followed by the code position to resume at
	/// when matching fails.
	/// </summary>
	private int[] track;
	private int trackCount;
	private CharClass wordCharClass = CharClass.Word;
	internal static RegexInterpreter? SharedInstance;

	internal RegexInterpreter( int[] codes, string[] strings, bool rightToLeft, int captureCount ) {
		this.codes = codes;
		this.strings = strings;
		this.defaultRightToLeft = rightToLeft;
		// Every slot starts at -1; Match resets them again before each run.
		this.captures = new int[ captureCount * 2 ];
		for ( int index = 0; index < this.captures.Length; ++index )
			this.captures[ index ] = -1;
		// Starting capacities; MatchCore shrinks any array that grew back to these sizes after
		// each run.
		this.stack = new int[ 20 ];
		this.track = new int[ 40 ];
		this.captureStack = new int[ 4 ];
	}

	private void Capture( int groupIndex, int start, int end ) {
		// Doubles capacity until the next push fits; one doubling is enough because only one slot
		// is added.
		while ( this.captureStackCount >= this.captureStack.Length ) {
			int[] destinationArray = new int[ 2 * this.captureStack.Length ];
			Array.Copy(this.captureStack, 0, destinationArray, 0, this.captureStackCount);
			this.captureStack = destinationArray;
		}
		this.captures[ groupIndex * 2 ] = start;
		this.captures[ groupIndex * 2 + 1 ] = end;
		this.captureStack[ this.captureStackCount++ ] = groupIndex;
	}

	/// <summary>
	/// Resets both slots of the most recently captured group to -1, not to any earlier value.
	/// </summary>
	private void Uncapture() {
		int index = this.captureStack[ --this.captureStackCount ] * 2;
		this.captures[ index ] = -1;
		this.captures[ index + 1 ] = -1;
	}

	private int GetOperand( int index ) => this.codes[ this.codePosition + index ];

	private void Goto( int position ) {
		this.codePosition = position;
		this.operation = this.codes[ this.codePosition ];
	}

	/// <summary>
	/// Returns NoMatch when the reader did not move and no capture counts. Otherwise it returns
	/// LooseMatch if any case-folded literal comparison was needed, else ExactMatch.
	/// </summary>
	internal MatchType MatchCore( ITextBufferReader reader, bool countCapturesAsMatch ) {
		this.rightToLeft = this.defaultRightToLeft;
		this.reader = reader;
		int offset = reader.Offset;
		this.Goto(0);
		bool isLoose = this.Run();
		// Must be read before captureStackCount is cleared below.
		bool hasCaptures = countCapturesAsMatch && this.captureStackCount > 0;
		this.reader = null;
		this.stackCount = 0;
		this.trackCount = 0;
		this.captureStackCount = 0;
		if ( this.stack.Length > 20 )
			this.stack = new int[ 20 ];
		if ( this.track.Length > 40 )
			this.track = new int[ 40 ];
		if ( this.captureStack.Length > 4 )
			this.captureStack = new int[ 4 ];
		// For example, a run that ends where it started with countCapturesAsMatch false is
		// reported as NoMatch even though Run reached opcode 29.
		if ( reader.Offset == offset && !hasCaptures )
			return MatchType.NoMatch;
		return isLoose ? MatchType.LooseMatch : MatchType.ExactMatch;
	}

	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
	private bool Run() {
		bool isLoose = false;
		while ( true ) {
			int first;
			int second;
			bool isWordBefore;
			bool isWordAfter;
			char ch;
			MatchType matchType;
			switch ( this.operation ) {
				// Opcodes 1 to 4 match one literal char, any char except one, a char-set string,
				// or a literal string, and step over one operand.
				case 1:
					if ( this.MatchCharExact( (char)this.GetOperand(1) ) ) {
						this.Advance(2);
						continue;
					}
					break;
				case 2:
					if ( this.MatchNotCharExact( (char)this.GetOperand(1) ) ) {
						this.Advance(2);
						continue;
					}
					break;
				case 3:
					if ( this.MatchCharSet( this.strings[ this.GetOperand(1) ] ) ) {
						this.Advance(2);
						continue;
					}
					break;
				case 4:
					if ( this.MatchStringExact( this.strings[ this.GetOperand(1) ] ) ) {
						this.Advance(2);
						continue;
					}
					break;
				// Opcode 5 succeeds only at the reader's start; opcode 6 succeeds only when
				// nothing remains in the current direction.
				case 5:
					if ( this.reader.IsAtStart ) {
						this.Advance(1);
						continue;
					}
					break;
				case 6:
					if ( this.GetRemainingLength() <= 0 ) {
						this.Advance(1);
						continue;
					}
					break;
				// Succeeds at the start or just after any of \n, \r, U+2028 or U+2029; it consumes
				// no input.
				case 7:
					if ( this.reader.IsAtStart ) {
						this.Advance(1);
						continue;
					}
					ch = this.reader.PeekReverse();
					if ( ch == '\n' || ch == '\r' || ch == '\u2028' || ch == '\u2029' ) {
						this.Advance(1);
						continue;
					}
					break;
				case 8:
					if ( this.GetRemainingLength() <= 0 ) {
						this.Advance(1);
						continue;
					}
					ch = this.PeekChar();
					if ( ch == '\n' || ch == '\r' || ch == '\u2028' || ch == '\u2029' ) {
						this.Advance(1);
						continue;
					}
					break;
				// The start and end of the reader always count as boundaries here; elsewhere it
				// needs a word char on exactly one side.
				case 9:
					if ( this.reader.IsAtStart || this.reader.IsAtEnd ) {
						this.Advance(1);
						continue;
					}
					isWordBefore = !this.reader.IsAtStart && this.wordCharClass.Contains( this.reader.PeekReverse() );
					isWordAfter = !this.reader.IsAtEnd && this.wordCharClass.Contains( this.reader.Peek() );
					if ( isWordBefore != isWordAfter ) {
						this.Advance(1);
						continue;
					}
					break;
				// Fails at the reader's start or end; elsewhere it needs both sides to be word
				// chars or both non-word.
				case 10:
					if ( !this.reader.IsAtStart && !this.reader.IsAtEnd ) {
						isWordBefore = !this.reader.IsAtStart && this.wordCharClass.Contains( this.reader.PeekReverse() );
						isWordAfter = !this.reader.IsAtEnd && this.wordCharClass.Contains( this.reader.Peek() );
						if ( isWordBefore == isWordAfter ) {
							this.Advance(1);
							continue;
						}
					}
					break;
				// Saves the current offset on track; opcode 80 restores it on failure and jumps to
				// operand 1.
				case 16:
					this.PushTrack(this.reader.Offset);
					this.Advance(2);
					continue;
				// Pops the offset saved when the iteration began. If input was consumed it records
				// both offsets and jumps back to operand 1. Otherwise it falls through, which
				// stops an empty iteration from looping forever.
				case 17:
					first = this.PopStack();
					if ( this.reader.Offset - first != 0 ) {
						this.PushTrack(first, this.reader.Offset);
						this.PushStack(this.reader.Offset);
						this.Goto(this.GetOperand(1));
						continue;
					}
					this.PushTrackBack(first);
					this.Advance(2);
					continue;
				// Push an (offset, counter) pair for opcode 20: 18 uses -1 as the offset, 19 the
				// current one; operand 1 is the starting counter.
				case 18:
					this.PushStack(-1, this.GetOperand(1));
					this.PushTrack();
					this.Advance(2);
					continue;
				case 19:
					this.PushStack(this.reader.Offset, this.GetOperand(1));
					this.PushTrack();
					this.Advance(2);
					continue;
				// Pops counter, then offset. It loops back to operand 1 while counter < operand 2
				// and either input moved or the counter is negative. For example, with counter 0,
				// operand 2 equal to 3 and offset 5 unchanged since the saved 5, it exits and
				// advances 3.
				case 20:
					first = this.PopStack();
					second = this.PopStack();
					if ( first < this.GetOperand(2) && (this.reader.Offset != second || first < 0) ) {
						this.PushTrack(second);
						this.PushStack(this.reader.Offset, first + 1);
						this.Goto(this.GetOperand(1));
						continue;
					}
					this.PushTrackBack(second, first);
					this.Advance(3);
					continue;
				// Save a marker (-1) or the current offset on stack for a later opcode 23 or 24.
				case 21:
					this.PushStack(-1);
					this.PushTrack();
					this.Advance(1);
					continue;
				case 22:
					this.PushStack(this.reader.Offset);
					this.PushTrack();
					this.Advance(1);
					continue;
				// Records operand 1's group as spanning the popped start to the current offset, so
				// the start must have been pushed by 22.
				case 23:
					first = this.PopStack();
					this.Capture(this.GetOperand(1), first, this.reader.Offset);
					this.PushTrack(first);
					this.Advance(2);
					continue;
				// Moves the reader back to the offset saved earlier, keeping the old offset on
				// track so opcode 88 can undo it.
				case 24:
					this.reader.Offset = this.PopStack();
					this.PushTrack(this.reader.Offset);
					this.Advance(1);
					continue;
				// Saves trackCount and captureStackCount so opcodes 26 and 27 can cut track back
				// to this point.
				case 25:
					this.PushStack(this.trackCount, this.captureStackCount);
					this.PushTrack();
					this.Advance(1);
					continue;
				// Discards track entries and captures made since opcode 25 and then fails.
				case 26:
					first = this.PopStack();
					second = this.PopStack();
					while ( this.trackCount > second )
						this.PopTrack();
					while ( this.captureStackCount > first )
						this.Uncapture();
					break;
				// Drops the track entries since opcode 25 but keeps the captures, saving the old
				// capture count so opcode 91 can undo them later.
				case 27:
					first = this.PopStack();
					second = this.PopStack();
					while ( this.trackCount > second )
						this.PopTrack();
					this.PushTrack(first);
					this.Advance(1);
					continue;
				case 28:
					this.Goto(this.GetOperand(1));
					continue;
				// The only normal exit from Run.
				case 29:
					return isLoose;
				// Switches the direction; the plain PushTrack lets 94 or 95 restore the other
				// direction when backtracking.
				case 30:
					this.rightToLeft = false;
					this.PushTrack();
					this.Advance(1);
					continue;
				case 31:
					this.rightToLeft = true;
					this.PushTrack();
					this.Advance(1);
					continue;
				// Opcodes 32 to 47 each consume one char in the current direction when its class
				// test passes, and fail at the end of input.
				case 32:
					if ( this.GetRemainingLength() > 0 && this.wordCharClass.Contains( this.PeekChar() ) ) {
						this.MoveNext();
						this.Advance(1);
						continue;
					}
					break;
				case 33:
					if ( this.GetRemainingLength() > 0 && !this.wordCharClass.Contains( this.PeekChar() ) ) {
						this.MoveNext();
						this.Advance(1);
						continue;
					}
					break;
				case 34:
					if ( this.GetRemainingLength() > 0 ) {
						this.MoveNext();
						this.Advance(1);
						continue;
					}
					break;
				case 35:
					break;
				case 36:
					if ( this.GetRemainingLength() > 0 && char.IsLetter( this.PeekChar() ) ) {
						this.MoveNext();
						this.Advance(1);
						continue;
					}
					break;
				case 37:
					if ( this.GetRemainingLength() > 0 && !char.IsLetter( this.PeekChar() ) ) {
						this.MoveNext();
						this.Advance(1);
						continue;
					}
					break;
				case 38:
					if ( this.GetRemainingLength() > 0 && char.IsDigit( this.PeekChar() ) ) {
						this.MoveNext();
						this.Advance(1);
						continue;
					}
					break;
				case 39:
					if ( this.GetRemainingLength() > 0 && !char.IsDigit( this.PeekChar() ) ) {
						this.MoveNext();
						this.Advance(1);
						continue;
					}
					break;
				// Tests membership in resource string 7146, ignoring case, by ordinal comparison.
				case 40:
					if ( this.GetRemainingLength() > 0 && ResourceStrings.GetString( 7146 ).IndexOf( this.PeekChar().ToString(), StringComparison.OrdinalIgnoreCase ) != -1 ) {
						this.MoveNext();
						this.Advance(1);
						continue;
					}
					break;
				case 41:
					if ( this.GetRemainingLength() > 0 && ResourceStrings.GetString( 7146 ).IndexOf( this.PeekChar().ToString(), StringComparison.OrdinalIgnoreCase ) == -1 ) {
						this.MoveNext();
						this.Advance(1);
						continue;
					}
					break;
				// Whitespace other than the four line-break chars tested here.
				case 42:
					if ( this.GetRemainingLength() > 0 && char.IsWhiteSpace( this.PeekChar() ) ) {
						ch = this.PeekChar();
						if ( ch != '\n' && ch != '\r' && ch != '\u2028' && ch != '\u2029' ) {
							this.MoveNext();
							this.Advance(1);
							continue;
						}
					}
					break;
				case 43:
					if ( this.GetRemainingLength() > 0 ) {
						ch = this.PeekChar();
						if ( !char.IsWhiteSpace( ch ) || ch == '\n' || ch == '\r' || ch == '\u2028' || ch == '\u2029' ) {
							this.MoveNext();
							this.Advance(1);
							continue;
						}
					}
					break;
				case 44:
					if ( this.GetRemainingLength() > 0 ) {
						ch = this.PeekChar();
						if ( ch == '\n' || ch == '\r' || ch == '\u2028' || ch == '\u2029' ) {
							this.MoveNext();
							this.Advance(1);
							continue;
						}
					}
					break;
				case 45:
					if ( this.GetRemainingLength() > 0 ) {
						ch = this.PeekChar();
						if ( ch != '\n' && ch != '\r' && ch != '\u2028' && ch != '\u2029' ) {
							this.MoveNext();
							this.Advance(1);
							continue;
						}
					}
					break;
				case 46:
					if ( this.GetRemainingLength() > 0 && char.IsWhiteSpace( this.PeekChar() ) ) {
						this.MoveNext();
						this.Advance(1);
						continue;
					}
					break;
				case 47:
					if ( this.GetRemainingLength() > 0 && !char.IsWhiteSpace( this.PeekChar() ) ) {
						this.MoveNext();
						this.Advance(1);
						continue;
					}
					break;
				// Backtrack of 16 (16 | 64).
				case 80:
					this.reader.Offset = this.PopTrack();
					this.Goto(this.GetOperand(1));
					continue;
				// Backtrack of 17 (17 | 64): the record holds the offset after the iteration and
				// the one before it. The reader is set to the later one and the loop is left by
				// advancing past its operand.
				case 81:
					first = this.PopTrack();
					second = this.PopTrack();
					this.PopStack();
					this.reader.Offset = first;
					this.PushTrackBack(second);
					this.Advance(2);
					continue;
				// Backtrack of 18 and 19: drops their stack pair and keeps failing.
				case 82:
				case 83:
					this.PopStack();
					this.PopStack();
					break;
				// Backtrack of 20 (20 | 64): if the counter is above zero, it restores the saved
				// offset and exits the loop with one fewer iteration. Otherwise it re-pushes the
				// pair with the counter decremented and fails.
				case 84:
					first = this.PopTrack();
					second = this.PopStack();
					if ( second > 0 ) {
						this.reader.Offset = this.PopStack();
						this.PushTrackBack(first, second - 1);
						this.Advance(3);
						continue;
					}
					this.PushStack(this.PopStack(), second - 1);
					break;
				// Backtrack of 21 and 22: drops the saved value.
				case 85:
				case 86:
					this.PopStack();
					break;
				// Backtrack of 23: puts the start offset back on stack and removes the capture.
				case 87:
					this.PushStack(this.PopTrack());
					this.Uncapture();
					break;
				case 88:
					this.PushStack(this.PopTrack());
					break;
				// Backtrack of 25: drops its two saved counts.
				case 89:
					this.PopStack();
					this.PopStack();
					break;
				// Backtrack of 27: removes the captures made since its saved capture count.
				case 91:
					first = this.PopTrack();
					while ( this.captureStackCount > first )
						this.Uncapture();
					break;
				// Backtrack of 30 and 31: restores the opposite direction before failing further.
				case 94:
					this.rightToLeft = true;
					break;
				case 95:
					this.rightToLeft = false;
					break;
				// 17 | 128: restores the start offset that opcode 17 popped.
				case 145:
					this.PushStack(this.PopTrack());
					break;
				// 20 | 128: restores the (offset, counter) pair that opcode 20 popped, in its
				// original order.
				case 148:
					first = this.PopTrack();
					second = this.PopTrack();
					this.PushStack(second, first);
					break;
				// Opcodes with bit 256 compare chars after ToUpperInvariant.
				case 257:
					if ( this.MatchCharIgnoreCase( (char)this.GetOperand(1) ) ) {
						this.Advance(2);
						continue;
					}
					break;
				// Bit 512 on opcode 2 is treated the same as bit 256.
				case 258:
				case 514:
					if ( this.MatchNotCharIgnoreCase( (char)this.GetOperand(1) ) ) {
						this.Advance(2);
						continue;
					}
					break;
				case 260:
					if ( this.MatchStringIgnoreCase( this.strings[ this.GetOperand(1) ] ) ) {
						this.Advance(2);
						continue;
					}
					break;
				// Bit 512 on opcodes 1 and 4 accepts a case-folded match but flags the whole
				// result as loose.
				case 513:
					matchType = this.MatchChar( (char)this.GetOperand(1) );
					if ( matchType != MatchType.NoMatch ) {
						if ( matchType == MatchType.LooseMatch )
							isLoose = true;
						this.Advance(2);
						continue;
					}
					break;
				case 516:
					matchType = this.MatchString( this.strings[ this.GetOperand(1) ] );
					if ( matchType != MatchType.NoMatch ) {
						if ( matchType == MatchType.LooseMatch )
							isLoose = true;
						this.Advance(2);
						continue;
					}
					break;
				// Any code value without a case, including an unhandled backtrack variant, ends
				// the run with an exception.
				default:
					throw new InvalidOperationException(string.Format( System.Globalization.CultureInfo.CurrentCulture, SR.GetString( SRName.ExInvalidRegexOpCode ), this.operation ));
			}
			// Shared failure path. For example, a popped -12 reruns codes[12] | 128, and a popped
			// 12 reruns codes[12] | 64.
			int position = this.PopTrack();
			if ( position < 0 ) {
				this.codePosition = -position;
				this.operation = this.codes[ this.codePosition ] | 128;
			} else {
				this.codePosition = position;
				this.operation = this.codes[ this.codePosition ] | 64;
			}
		}
	}

	/// <summary>
	/// Tries an exact comparison first and only then an invariant uppercase comparison, so a
	/// case-only difference such as 'a' against 'A' yields LooseMatch.
	/// </summary>
	private MatchType MatchChar( char ch ) {
		if ( this.GetRemainingLength() <= 0 )
			return MatchType.NoMatch;
		if ( this.PeekChar() == ch ) {
			this.MoveNext();
			return MatchType.ExactMatch;
		}
		if ( char.ToUpperInvariant( this.PeekChar() ) != char.ToUpperInvariant( ch ) )
			return MatchType.NoMatch;
		this.MoveNext();
		return MatchType.LooseMatch;
	}

	private bool MatchCharSet( string charSet ) {
		if ( this.GetRemainingLength() <= 0 || !CharClass.CharInClass( charSet, this.PeekChar() ) )
			return false;
		this.MoveNext();
		return true;
	}

	private bool MatchCharIgnoreCase( char ch ) {
		if ( this.GetRemainingLength() <= 0 || char.ToUpperInvariant( this.PeekChar() ) != char.ToUpperInvariant( ch ) )
			return false;
		this.MoveNext();
		return true;
	}

	private bool MatchCharExact( char ch ) {
		if ( this.GetRemainingLength() <= 0 || this.PeekChar() != ch )
			return false;
		this.MoveNext();
		return true;
	}

	private bool MatchNotCharIgnoreCase( char ch ) {
		if ( this.GetRemainingLength() <= 0 || char.ToUpperInvariant( this.PeekChar() ) == char.ToUpperInvariant( ch ) )
			return false;
		this.MoveNext();
		return true;
	}

	private bool MatchNotCharExact( char ch ) {
		if ( this.GetRemainingLength() <= 0 || this.PeekChar() == ch )
			return false;
		this.MoveNext();
		return true;
	}

	/// <summary>
	/// Reads one char at a time in the current direction. A char that differs only in case sets
	/// isLoose, and any other difference restores the starting offset. For example, "ab" against
	/// "Ab" gives LooseMatch.
	/// </summary>
	private MatchType MatchString( string text ) {
		int length = text.Length;
		if ( this.GetRemainingLength() < length )
			return MatchType.NoMatch;
		int offset = this.reader.Offset;
		bool isLoose = false;
		if ( this.rightToLeft ) {
			int index = length;
			while ( index > 0 ) {
				if ( this.reader.ReadReverse() != text[ --index ] ) {
					// After ReadReverse the char just read is the one that Peek returns; the
					// forward branch uses PeekReverse for the same reason.
					if ( char.ToUpperInvariant( this.reader.Peek() ) != char.ToUpperInvariant( text[ index ] ) ) {
						this.reader.Offset = offset;
						return MatchType.NoMatch;
					}
					isLoose = true;
				}
			}
		} else {
			int index = 0;
			while ( index < length ) {
				if ( this.reader.Read() != text[ index++ ] ) {
					if ( char.ToUpperInvariant( this.reader.PeekReverse() ) != char.ToUpperInvariant( text[ index - 1 ] ) ) {
						this.reader.Offset = offset;
						return MatchType.NoMatch;
					}
					isLoose = true;
				}
			}
		}
		return isLoose ? MatchType.LooseMatch : MatchType.ExactMatch;
	}

	/// <summary>
	/// Compares with ToUpperInvariant on both sides and restores the starting offset if any char
	/// differs.
	/// </summary>
	private bool MatchStringIgnoreCase( string text ) {
		if ( this.GetRemainingLength() < text.Length )
			return false;
		int offset = this.reader.Offset;
		if ( this.rightToLeft ) {
			int index = text.Length;
			while ( index > 0 && char.ToUpperInvariant( this.reader.ReadReverse() ) == char.ToUpperInvariant( text[ index - 1 ] ) )
				--index;
			if ( index > 0 ) {
				this.reader.Offset = offset;
				return false;
			}
		} else {
			int index = 0;
			while ( index < text.Length ) {
				if ( char.ToUpperInvariant( this.reader.Read() ) != char.ToUpperInvariant( text[ index++ ] ) ) {
					this.reader.Offset = offset;
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Fails up front when fewer chars remain than the text needs. Otherwise it compares char by
	/// char and restores the offset on the first mismatch.
	/// </summary>
	private bool MatchStringExact( string text ) {
		if ( text.Length > this.GetRemainingLength() )
			return false;
		int offset = this.reader.Offset;
		if ( this.rightToLeft ) {
			int index = text.Length;
			// In right-to-left mode the text is compared from its last char backwards.
			while ( index > 0 && this.reader.ReadReverse() == text[ index - 1 ] )
				--index;
			if ( index > 0 ) {
				this.reader.Offset = offset;
				return false;
			}
		} else {
			int index = 0;
			while ( index < text.Length ) {
				if ( this.reader.Read() != text[ index++ ] ) {
					this.reader.Offset = offset;
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// The out array is this instance's own captures array, not a copy, so the next Match call
	/// clears and overwrites it.
	/// </summary>
	internal MatchType Match( ITextBufferReader reader, out int[] captures ) {
		for ( int index = 0; index < this.captures.Length; ++index )
			this.captures[ index ] = -1;
		MatchType matchType = this.MatchCore(reader, true);
		captures = this.captures;
		return matchType;
	}

	private int PopStack() => this.stack[ --this.stackCount ];

	private int PopTrack() => this.track[ --this.trackCount ];

	/// <summary>
	/// Grows by doubling when full before writing.
	/// </summary>
	private void PushStack( int value ) {
		if ( this.stackCount >= this.stack.Length ) {
			this.GrowStack();
			this.stack[ this.stackCount++ ] = value;
		}
		else
			this.stack[ this.stackCount++ ] = value;
	}

	/// <summary>
	/// The check uses stackCount + 1 so that both values fit after a single doubling.
	/// </summary>
	private void PushStack( int value1, int value2 ) {
		if ( this.stackCount + 1 >= this.stack.Length ) {
			this.GrowStack();
			this.stack[ this.stackCount++ ] = value1;
			this.stack[ this.stackCount++ ] = value2;
		}
		else {
			this.stack[ this.stackCount++ ] = value1;
			this.stack[ this.stackCount++ ] = value2;
		}
	}

	/// <summary>
	/// Records only the current code position; on failure this reruns the same opcode with bit 64
	/// and no extra data.
	/// </summary>
	private void PushTrack() {
		if ( this.trackCount < this.track.Length )
			this.track[ this.trackCount++ ] = this.codePosition;
		else {
			this.GrowTrack();
			this.track[ this.trackCount++ ] = this.codePosition;
		}
	}

	/// <summary>
	/// Writes the value and then the code position, so after Run pops the position the handler pops
	/// the value.
	/// </summary>
	private void PushTrack( int value ) {
		if ( this.trackCount + 1 >= this.track.Length )
			this.GrowTrack();
		this.track[ this.trackCount++ ] = value;
		this.track[ this.trackCount++ ] = this.codePosition;
	}

	private void PushTrack( int value1, int value2 ) {
		if ( this.trackCount + 2 >= this.track.Length )
			this.GrowTrack();
		this.track[ this.trackCount++ ] = value1;
		this.track[ this.trackCount++ ] = value2;
		this.track[ this.trackCount++ ] = this.codePosition;
	}

	/// <summary>
	/// The negated code position makes the failure path rerun this opcode with bit 128 instead of
	/// 64.
	/// </summary>
	private void PushTrackBack( int value ) {
		if ( this.trackCount + 1 >= this.track.Length )
			this.GrowTrack();
		this.track[ this.trackCount++ ] = value;
		this.track[ this.trackCount++ ] = -this.codePosition;
	}

	private void PushTrackBack( int value1, int value2 ) {
		if ( this.trackCount + 2 >= this.track.Length )
			this.GrowTrack();
		this.track[ this.trackCount++ ] = value1;
		this.track[ this.trackCount++ ] = value2;
		this.track[ this.trackCount++ ] = -this.codePosition;
	}

	/// <summary>
	/// Doubles capacity, copying only the live stackCount entries.
	/// </summary>
	private void GrowStack() {
		int[] destinationArray = new int[ 2 * this.stack.Length ];
		Array.Copy(this.stack, 0, destinationArray, 0, this.stackCount);
		this.stack = destinationArray;
	}

	private void GrowTrack() {
		int[] destinationArray = new int[ 2 * this.track.Length ];
		Array.Copy(this.track, 0, destinationArray, 0, this.trackCount);
		this.track = destinationArray;
	}

	private void Advance( int count ) => this.Goto(this.codePosition + count);

	/// <summary>
	/// Consumes one char in the current direction.
	/// </summary>
	private void MoveNext() {
		if ( !this.rightToLeft )
			this.reader.Read();
		else
			this.reader.ReadReverse();
	}

	/// <summary>
	/// Returns the next char in the current direction without moving the reader.
	/// </summary>
	private char PeekChar() => this.rightToLeft ? this.reader.PeekReverse() : this.reader.Peek();

	/// <summary>
	/// Forward, it is the chars left before Length. Right-to-left, it is the reader's Offset plus
	/// its OffsetDelta.
	/// </summary>
	private int GetRemainingLength() => !this.rightToLeft ? this.reader.Length - this.reader.Offset : this.reader.Offset + this.reader.OffsetDelta;

	/// <summary>
	/// Reports whether the static SharedInstance field is unset.
	/// </summary>
	internal static bool IsSharedInstanceNull() => RegexInterpreter.SharedInstance == null;

	internal static RegexInterpreter? GetSharedInstance() => RegexInterpreter.SharedInstance;
}
