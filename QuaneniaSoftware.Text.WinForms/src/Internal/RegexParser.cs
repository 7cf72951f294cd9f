/*
 * Parses a regular-expression or replacement pattern string into a tree of PatternNode objects,
 * reading left to right through one shared cursor (pattern and position) that every helper
 * advances. ParseRoot resets that state and starts ParseExpression, which decodes escapes through
 * ReadChar and hands groups, character classes, quoted text, macro references and substitutions to
 * helpers that each consume their own closing delimiter before returning. Atoms enter the tree
 * through AppendNode, which first lets ParseQuantifier attach a trailing repeat and then places
 * the atom into the open alternation branch when there is one. The two internal entry points run
 * Reduce on the finished tree, one of them after ExpandMacros. Malformed constructs that are
 * detected throw InvalidRegexPatternException.
 */
using QuaneniaSoftware.Products.Text;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.RegularExpressions;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

#nullable disable
namespace QuaneniaSoftware.Internal
{
  internal class RegexParser
  {
    /// <summary>
    /// When true, '{' is a literal instead of starting a macro reference, and plain groups get type
    /// 18 rather than 19.
    /// </summary>
    private bool noMacros;
    /// <summary>
    /// Passed into literal and quoted-string nodes; in ParseCharClass it decides whether letters
    /// and ranges are added in both cases.
    /// </summary>
    private CaseSensitivity caseSensitivity;
    /// <summary>
    /// When true, ParseExpression treats every character except an unescaped '$' as a literal.
    /// </summary>
    private bool isReplacement;
    /// <summary>
    /// The text being parsed and the read cursor into it. ParseRoot sets both, and each helper
    /// advances position as it consumes, so a nested call continues exactly where the previous one
    /// stopped.
    /// </summary>
    private string pattern;
    private int position;
    private static RegexParser instance;

    /// <summary>
    /// Runs the node through ParseQuantifier first, so a trailing *, +, ? or {m,n} binds to it.
    /// When the parent's last child is an alternation, the node extends that alternation's last
    /// branch instead: for "a|bc" the branch 'b' is replaced by a new sequence holding 'b' and 'c',
    /// and any further atom is added to that sequence directly.
    /// </summary>
    private void AppendNode(PatternNode parent, PatternNode node)
    {
      if (parent.Children.Count > 0)
      {
        PatternNode lastNode = parent.Children[parent.Children.Count - 1];
        if (lastNode.Type == RegexNodeType.Alternation && lastNode.Children.Count > 0)
        {
          PatternNode lastChild = lastNode.Children[lastNode.Children.Count - 1];
          if (lastChild.Type != RegexNodeType.Concatenate)
          {
            PatternNode sequence = new PatternNode((byte) 17);
            sequence.Children.Add(lastChild);
            sequence.Children.Add(this.ParseQuantifier(node));
            lastNode.Children[lastNode.Children.Count - 1] = sequence;
            return;
          }
          lastChild.Children.Add(this.ParseQuantifier(node));
          return;
        }
      }
      parent.Children.Add(this.ParseQuantifier(node));
    }

    /// <summary>
    /// Numeric characters are parsed directly. Other characters are accepted when found, ignoring
    /// case, in resource string 7636, and are valued as 10 plus their distance from 'A' after
    /// upper-casing, so 'c' gives 67 - 65 + 10 = 12. Anything else throws. ParseOctal also uses
    /// this for its digit values.
    /// </summary>
    private static byte ParseHexDigit(char ch)
    {
      if (char.IsNumber(ch))
        return byte.Parse(ch.ToString(), CultureInfo.InvariantCulture);
      if (ResourceStrings.GetString(7636).IndexOf(ch.ToString(), StringComparison.OrdinalIgnoreCase) != -1)
        return (byte) (10 + (ch.ToString().ToUpperInvariant()[0] - 65));
      throw new InvalidRegexPatternException(SR.GetString(SRName.ExInvalidEncodedCharacter));
    }

    private void ReadChar(out char ch, out bool escaped)
    {
      ch = this.ReadNext();
      if (ch != '\\' || this.IsAtEnd)
      {
        escaped = false;
        return;
      }
      escaped = true;
      switch (this.Peek())
      {
        case 'a':
          ch = Convert.ToChar(7);
          this.ReadNext();
          return;
        case 'e':
          ch = Convert.ToChar(27);
          this.ReadNext();
          return;
        case 'f':
          ch = Convert.ToChar(12);
          this.ReadNext();
          return;
        case 'n':
          ch = Convert.ToChar(10);
          this.ReadNext();
          return;
        case 'r':
          ch = Convert.ToChar(13);
          this.ReadNext();
          return;
        case 't':
          ch = Convert.ToChar(9);
          this.ReadNext();
          return;
        case 'v':
          ch = Convert.ToChar(11);
          this.ReadNext();
          return;
        // Exactly two hex digits are read, the first shifted 4 bits: "\x41" gives 4 << 4 | 1 =
        // 0x41.
        case 'x':
          int hexValue = 0;
          this.ReadNext();
          for (int index = 0; index < 2; ++index)
            hexValue |= RegexParser.ParseHexDigit(this.ReadNext()) << (1 - index) * 4;
          ch = Convert.ToChar(hexValue);
          // A coded letter or digit is a plain character, not a letter escape such as "\A".
          escaped = !char.IsLetterOrDigit(ch);
          return;
        // Four hex digits are read, most significant first, each shifted by a multiple of 4 bits.
        case 'u':
          int unicodeValue = 0;
          this.ReadNext();
          for (int index = 0; index < 4; ++index)
            unicodeValue |= RegexParser.ParseHexDigit(this.ReadNext()) << (3 - index) * 4;
          ch = Convert.ToChar(unicodeValue);
          escaped = !char.IsLetterOrDigit(ch);
          return;
      }
      // Octal is tried only when three characters remain. If ParseOctal rejects them, the next
      // character is returned as an escaped literal, with escaped still true.
      string octal = this.PeekString(3);
      if (octal.Length == 3)
      {
        int octalValue = RegexParser.ParseOctal(octal);
        if (octalValue != -1)
        {
          ch = Convert.ToChar(octalValue);
          // PeekString did not move the cursor, so the three octal digits are consumed here.
          this.Skip(3);
          return;
        }
      }
      ch = this.ReadNext();
    }

    private bool IsAtEnd => this.position >= this.pattern.Length;

    /// <summary>
    /// Builds a value from base-8 digits, most significant first, shifting each by 3 bits: "101"
    /// gives 1 &lt;&lt; 6 | 0 &lt;&lt; 3 | 1 = 65. Returns -1 as soon as a character is absent from
    /// resource string 7652, which sends ReadChar to its plain-escape fallback.
    /// </summary>
    private static int ParseOctal(string text)
    {
      int value = 0;
      for (int index = 0; index < text.Length; ++index)
      {
        if (ResourceStrings.GetString(7652).IndexOf(text[index]) == -1)
          return -1;
        value |= RegexParser.ParseHexDigit(text[index]) << (text.Length - 1 - index) * 3;
      }
      return value;
    }

    /// <summary>
    /// Each parse overwrites the shared fields, so one call must finish before another starts on
    /// the same instance.
    /// </summary>
    internal PatternNode ParsePattern(string pattern, bool noMacros, bool isReplacement, CaseSensitivity caseSensitivity) => this.ParseRoot(pattern, noMacros, isReplacement, caseSensitivity).Reduce();

    /// <summary>
    /// Like ParsePattern, but macro references in the raw tree are expanded from the given
    /// collection before reduction.
    /// </summary>
    internal PatternNode ParsePatternWithTransform(string pattern, bool noMacros, bool isReplacement, IDynamicLexicalMacroCollectionMarker macros, CaseSensitivity caseSensitivity) => this.ParseRoot(pattern, noMacros, isReplacement, caseSensitivity).ExpandMacros(macros).Reduce();

    /// <summary>
    /// Resets the cursor to 0 and stores the options the helpers read, then parses the whole text
    /// as one expression.
    /// </summary>
    private PatternNode ParseRoot(string pattern, bool noMacros, bool isReplacement, CaseSensitivity caseSensitivity)
    {
      this.pattern = pattern;
      this.noMacros = noMacros;
      this.isReplacement = isReplacement;
      this.position = 0;
      this.caseSensitivity = caseSensitivity;
      return this.ParseExpression(0, false);
    }

    private char Peek() => this.pattern[this.position];

    /// <summary>
    /// Returns up to length characters from the cursor without advancing it. Near the end the
    /// result is shorter, which is why ReadChar checks for exactly three.
    /// </summary>
    private string PeekString(int length)
    {
      string text = string.Empty;
      for (int index = 0; index < length && this.position + index < this.pattern.Length; ++index)
        text += this.pattern[this.position + index].ToString();
      return text;
    }

    private char ReadNext() => this.pattern[this.position++];

    /// <summary>
    /// Called after "(?" is consumed; the next character selects the construct. End of input and
    /// unknown selectors throw.
    /// </summary>
    private PatternNode ParseGroupConstruct()
    {
      string comment = string.Empty;
      bool escaped;
      if (this.IsAtEnd)
        throw new InvalidRegexPatternException(SR.GetString(SRName.ExRegexParserUnexpectedGroupingConstructEnd));
      char ch = this.ReadNext();
      switch (ch)
      {
        // Comment group: characters read through ReadChar are collected until one decodes to ')',
        // and the text becomes a type 20 node. Running out of input first throws.
        case '#':
          this.ReadNext();
          while (true)
          {
            if (this.IsAtEnd)
              throw new InvalidRegexPatternException(SR.GetString(SRName.ExRegexParserUnexpectedGroupingConstructEnd));
            this.ReadChar(out ch, out escaped);
            if (ch == ')')
              break;
            comment += ch.ToString();
          }
          return new PatternNode((byte) 20, comment);
        // '=' gives type 21 and '!' gives type 22. The body is parsed by ParseExpression from the
        // current cursor, which consumes the closing ')'.
        case '!':
        case '=':
          return new PatternNode(ch == '=' ? (byte) 21 : (byte) 22, this.ParseExpression(this.position, false));
        // The character after '<' picks the type: '=' gives 23 and any other character gives 24.
        // The body is parsed as in the forms above.
        case '<':
          if (this.IsAtEnd)
            throw new InvalidRegexPatternException(SR.GetString(SRName.ExRegexParserUnexpectedLookBehindConstructEnd));
          this.ReadChar(out ch, out escaped);
          return new PatternNode(ch == '=' ? (byte) 23 : (byte) 24, this.ParseExpression(this.position, false));
        default:
          throw new InvalidRegexPatternException(SR.GetString(SRName.ExRegexParserUnknownGroupingConstruct));
      }
    }

    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    private PatternNode ParseCharClass()
    {
      bool negated = false;
      CharClass charClass = new CharClass();
      if (this.IsAtEnd)
        throw new InvalidRegexPatternException(SR.GetString(SRName.ExRegexParserUnexpectedCharClassEnd));
      if (this.Peek() == '^')
      {
        this.ReadNext();
        negated = true;
      }
      while (true)
      {
        if (this.IsAtEnd)
          throw new InvalidRegexPatternException(SR.GetString(SRName.ExRegexParserUnexpectedCharClassEnd));
        char ch;
        bool escaped;
        this.ReadChar(out ch, out escaped);
        if (!escaped && ch == ']')
          return new PatternNode(charClass, negated);
        if (escaped)
        {
          switch (ch)
          {
            case 'd':
              charClass.AddRange(CharClass.Digit);
              continue;
            case 'D':
              charClass.AddRange(CharClass.NonDigit);
              continue;
            case 's':
              charClass.AddRange(CharClass.LineTerminatorWhitespace);
              continue;
            case 'S':
              charClass.AddRange(CharClass.NonLineTerminatorWhitespace);
              continue;
            case 'w':
              charClass.AddRange(CharClass.Word);
              continue;
            case 'W':
              charClass.AddRange(CharClass.NonWord);
              continue;
            // AddCategory signals a bad name with ArgumentException, which is rethrown as an
            // invalid-category error.
            case 'p':
              try
              {
                charClass.AddCategory(this.ParseCategoryName(), false);
              }
              catch (ArgumentException)
              {
                throw new InvalidRegexPatternException(SR.GetString(SRName.ExInvalidUnicodeCategoryName));
              }
              continue;
            case 'P':
              try
              {
                charClass.AddCategory(this.ParseCategoryName(), true);
              }
              catch (ArgumentException)
              {
                throw new InvalidRegexPatternException(SR.GetString(SRName.ExInvalidUnicodeCategoryName));
              }
              continue;
          }
        }
        // A '-' followed by ']' is literal. For "[a-]" the '-' is added here and 'a' further down,
        // and the next pass reads ']'. Otherwise the character after '-' ends a range.
        if (!this.IsAtEnd && this.Peek() == '-')
        {
          this.ReadNext();
          if (this.Peek() != ']')
          {
            char rangeEnd;
            this.ReadChar(out rangeEnd, out escaped);
            charClass.Add(ch, rangeEnd);
            if (this.caseSensitivity != CaseSensitivity.Sensitive)
            {
              for (char current = ch; current <= rangeEnd && current < '\uFFFF'; ++current)
              {
                char other;
                if (char.IsLower(current))
                  other = char.ToUpperInvariant(current);
                else if (char.IsUpper(current))
                  other = char.ToLowerInvariant(current);
                else
                  continue;
                if (!charClass.Contains(other))
                  charClass.Add(other);
              }
            }
            continue;
          }
          charClass.Add('-');
        }
        // A single letter is added in both cases unless matching is case-sensitive. Non-letters
        // are added as they are.
        if (this.caseSensitivity == CaseSensitivity.Sensitive || !char.IsLetter(ch))
        {
          charClass.Add(ch);
        }
        else
        {
          charClass.Add(char.ToUpperInvariant(ch));
          charClass.Add(char.ToLowerInvariant(ch));
        }
      }
    }

    /// <summary>
    /// Called after '{'. Collects the name up to an unescaped '}' and returns a type 25 node that
    /// ExpandMacros can later replace. End of input before '}' throws.
    /// </summary>
    private PatternNode ParseMacroReference()
    {
      string name = string.Empty;
      while (true)
      {
        if (this.IsAtEnd)
          throw new InvalidRegexPatternException(SR.GetString(SRName.ExRegexParserUnexpectedMacroReferenceEnd));
        char ch;
        bool escaped;
        this.ReadChar(out ch, out escaped);
        if (!escaped && ch == '}')
          return new PatternNode((byte) 25, name);
        name += ch.ToString();
      }
    }

    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    private PatternNode ParseExpression(int startPosition, bool singleTerm)
    {
      PatternNode sequence = new PatternNode((byte) 17);
      this.position = startPosition;
      bool done = singleTerm;
      while (!this.IsAtEnd)
      {
        char ch;
        bool escaped;
        this.ReadChar(out ch, out escaped);
        // In replacement text, nodes are added directly rather than through AppendNode. No
        // quantifiers, alternation or whitespace skipping apply, and ')' is an ordinary character.
        if (this.isReplacement)
        {
          if (ch == '$' && !escaped)
            sequence.Children.Add(this.ParseSubstitution());
          else
            sequence.Children.Add(new PatternNode((byte) 1, ch, this.caseSensitivity));
        }
        else if (escaped)
        {
          // Escaped letters map to anchors and shorthand classes. Every other escaped character,
          // including decoded controls and punctuation such as "\(", becomes a literal, so an
          // escape never acts as an operator.
          switch (ch)
          {
            case 'A':
              this.AppendNode(sequence, new PatternNode((byte) 5));
              break;
            case 'B':
              this.AppendNode(sequence, new PatternNode((byte) 10));
              break;
            case 'D':
              this.AppendNode(sequence, new PatternNode((byte) 39));
              break;
            case 'P':
              CharClass negatedCategory = new CharClass();
              try
              {
                negatedCategory.AddCategory(this.ParseCategoryName(), true);
              }
              catch (ArgumentException)
              {
                throw new InvalidRegexPatternException(SR.GetString(SRName.ExInvalidUnicodeCategoryName));
              }
              this.AppendNode(sequence, new PatternNode(negatedCategory, false));
              break;
            case 'S':
              this.AppendNode(sequence, new PatternNode((byte) 47));
              break;
            case 'W':
              this.AppendNode(sequence, new PatternNode((byte) 33));
              break;
            case 'b':
              this.AppendNode(sequence, new PatternNode((byte) 9));
              break;
            case 'd':
              this.AppendNode(sequence, new PatternNode((byte) 38));
              break;
            case 'p':
              CharClass category = new CharClass();
              try
              {
                category.AddCategory(this.ParseCategoryName(), false);
              }
              catch (ArgumentException)
              {
                throw new InvalidRegexPatternException(SR.GetString(SRName.ExInvalidUnicodeCategoryName));
              }
              this.AppendNode(sequence, new PatternNode(category, false));
              break;
            case 's':
              this.AppendNode(sequence, new PatternNode((byte) 46));
              break;
            case 'w':
              this.AppendNode(sequence, new PatternNode((byte) 32));
              break;
            case 'z':
              this.AppendNode(sequence, new PatternNode((byte) 6));
              break;
            default:
              this.AppendNode(sequence, new PatternNode((byte) 1, ch, this.caseSensitivity));
              break;
          }
        }
        else
        {
          // Unescaped whitespace is skipped, so a literal space must be written escaped. The
          // listed operators have special meaning and all other characters are literals.
          switch (ch)
          {
            case '\t':
            case '\n':
            case '\r':
            case ' ':
              continue;
            case '"':
              this.AppendNode(sequence, this.ParseQuotedString());
              break;
            case '$':
              this.AppendNode(sequence, new PatternNode((byte) 8));
              break;
            // A group body is parsed by a nested ParseExpression, which returns after consuming
            // the matching ')' and leaves the cursor after it.
            case '(':
              if (!this.IsAtEnd && this.Peek() == '?')
              {
                this.ReadNext();
                this.AppendNode(sequence, this.ParseGroupConstruct());
              }
              else
              {
                PatternNode group = new PatternNode(this.noMacros ? (byte) 18 : (byte) 19);
                group.Children.Add(this.ParseExpression(this.position, false));
                this.AppendNode(sequence, group);
              }
              break;
            // Ends this expression, which is how a nested call for a group returns.
            case ')':
              done = true;
              break;
            case '.':
              this.AppendNode(sequence, new PatternNode((byte) 2, '\n', CaseSensitivity.Sensitive));
              break;
            case '[':
              this.AppendNode(sequence, this.ParseCharClass());
              break;
            case '^':
              this.AppendNode(sequence, new PatternNode((byte) 7));
              break;
            // A '{' right after an atom is consumed by ParseQuantifier before it reaches this
            // point. This case therefore sees '{' only where nothing was just appended, such as at
            // the start or after whitespace: "a {x}" is a macro reference, while "a{x}" throws as
            // a bad range.
            case '{':
              if (this.noMacros)
                this.AppendNode(sequence, new PatternNode((byte) 1, '{', this.caseSensitivity));
              else
                this.AppendNode(sequence, this.ParseMacroReference());
              break;
            // The left operand is everything after the last alternation in this sequence, or all
            // of it, moved into leftSequence. The right operand is one atom parsed with
            // singleTerm, and later atoms join it through AppendNode. For "a|b|c" the second '|'
            // finds the alternation as the last node and adds 'c' as a third branch.
            case '|':
              if (sequence.Children.Count == 0)
                throw new InvalidRegexPatternException(SR.GetString(SRName.ExRegexParserNoLeftExpressionForBarOperand));
              PatternNode lastNode = sequence.Children[sequence.Children.Count - 1];
              if (lastNode.Type == RegexNodeType.Alternation)
              {
                lastNode.Children.Add(this.ParseExpression(this.position, true));
                break;
              }
              int alternationIndex = sequence.Children.Count - 1;
              while (alternationIndex >= 0 && sequence.Children[alternationIndex].Type != RegexNodeType.Alternation)
                --alternationIndex;
              PatternNode leftSequence = new PatternNode((byte) 17);
              for (int index = alternationIndex + 1; index < sequence.Children.Count; ++index)
                leftSequence.Children.Add(sequence.Children[index]);
              sequence.Children.RemoveRange(alternationIndex + 1, sequence.Children.Count - (alternationIndex + 1));
              PatternNode alternation = new PatternNode((byte) 16);
              alternation.Children.Add(leftSequence);
              alternation.Children.Add(this.ParseExpression(this.position, true));
              sequence.Children.Add(alternation);
              break;
            default:
              this.AppendNode(sequence, new PatternNode((byte) 1, ch, this.caseSensitivity));
              break;
          }
        }
        if (done)
          break;
      }
      // An empty result throws, for example for "()" or for a pattern of only spaces.
      if (sequence.Children.Count == 0)
        throw new InvalidRegexPatternException(SR.GetString(SRName.ExRegexParserNoRegularExpression));
      if (sequence.Type == RegexNodeType.Concatenate && sequence.Children.Count == 1)
        return sequence.Children[0];
      return sequence;
    }

    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    private PatternNode ParseQuantifier(PatternNode node)
    {
      if (this.IsAtEnd)
        return node;
      char ch = this.Peek();
      switch (ch)
      {
        case '*':
          this.ReadNext();
          return node.Repeat(0, int.MaxValue);
        case '+':
          this.ReadNext();
          return node.Repeat(1, int.MaxValue);
        case '?':
          this.ReadNext();
          return node.Repeat(0, 1);
        case '{':
          break;
        default:
          return node;
      }
      // Braced form: digits before a comma form the minimum and digits after it the maximum, and
      // any character other than a digit, ',' or '}' throws. "{3}" gives 3..3, "{3,}" gives
      // 3..int.MaxValue, "{2,5}" gives 2..5, and "{,5}" throws because it has no minimum.
      this.ReadNext();
      string minimum = string.Empty;
      string maximum = string.Empty;
      bool hasComma = false;
      while (true)
      {
        if (this.IsAtEnd)
          throw new InvalidRegexPatternException(SR.GetString(SRName.ExRegexParserUnexpectedRangeEnd));
        ch = this.ReadNext();
        if (ch == ',')
          hasComma = true;
        else if (ch >= '0' && ch <= '9')
        {
          if (!hasComma)
            minimum += ch.ToString();
          else
            maximum += ch.ToString();
        }
        else if (ch == '}')
          break;
        else
          throw new InvalidRegexPatternException(string.Format((IFormatProvider) CultureInfo.CurrentCulture, SR.GetString(SRName.ExRegexParserInvalidRangeCharacter), (object) ch));
      }
      if (minimum.Length == 0)
        throw new InvalidRegexPatternException(SR.GetString(SRName.ExRegexParserNoRangeMinimum));
      if (maximum.Length != 0)
        return node.Repeat(int.Parse(minimum, CultureInfo.InvariantCulture), int.Parse(maximum, CultureInfo.InvariantCulture));
      if (hasComma)
        return node.Repeat(int.Parse(minimum, CultureInfo.InvariantCulture), int.MaxValue);
      return node.Repeat(int.Parse(minimum, CultureInfo.InvariantCulture), int.Parse(minimum, CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Called after '"'. Reads characters up to an unescaped '"' as literal text, so operators
    /// inside lose their meaning and "\"" adds a quote. An empty string or a missing closing quote
    /// throws; the text becomes one type 4 node.
    /// </summary>
    private PatternNode ParseQuotedString()
    {
      string text = string.Empty;
      while (true)
      {
        if (this.IsAtEnd)
          throw new InvalidRegexPatternException(SR.GetString(SRName.ExRegexParserUnexpectedQuotedStringEnd));
        char ch;
        bool escaped;
        this.ReadChar(out ch, out escaped);
        if (!escaped && ch == '"')
        {
          if (text.Length == 0)
            throw new InvalidRegexPatternException(SR.GetString(SRName.ExRegexParserEmptyQuotedString));
          return new PatternNode((byte) 4, text, this.caseSensitivity);
        }
        text += ch.ToString();
      }
    }

    /// <summary>
    /// Called after an unescaped '$' in replacement text. "$$" gives a literal '$', and "$&amp;"
    /// and "$0" give a type 26 node named by resource string 6578. Digits 1 to 9 are collected as a
    /// group number, ending at a 0 or any non-digit, so "$12x" yields "12" and leaves 'x' for
    /// ParseExpression. Any other form throws.
    /// </summary>
    private PatternNode ParseSubstitution()
    {
      string groupNumber = string.Empty;
      while (!this.IsAtEnd)
      {
        char ch = this.Peek();
        if (ch == '0' || !char.IsDigit(ch))
        {
          if (groupNumber.Length == 0)
          {
            switch (ch)
            {
              case '$':
                this.ReadNext();
                return new PatternNode((byte) 1, '$', CaseSensitivity.Sensitive);
              case '&':
              case '0':
                this.ReadNext();
                return new PatternNode((byte) 26, ResourceStrings.GetString(6578));
            }
          }
          break;
        }
        this.ReadNext();
        groupNumber += ch.ToString();
      }
      if (groupNumber.Length == 0)
        throw new InvalidRegexPatternException(SR.GetString(SRName.ExRegexParserInvalidSubstitutionGroupNumber));
      return new PatternNode((byte) 26, groupNumber);
    }

    /// <summary>
    /// Reads the {Name} after \p or \P. The first character must be '{' and the rest letters up to
    /// '}', so "\p{Lu}" returns "Lu". The name itself is not checked here; callers turn an
    /// ArgumentException from AddCategory into an invalid-category error.
    /// </summary>
    private string ParseCategoryName()
    {
      string name = string.Empty;
      if (this.IsAtEnd)
        throw new InvalidRegexPatternException(SR.GetString(SRName.ExRegexParserOpenCurlyBraceExpected));
      if (this.ReadNext() != '{')
        throw new InvalidRegexPatternException(SR.GetString(SRName.ExRegexParserOpenCurlyBraceExpected));
      while (!this.IsAtEnd)
      {
        char ch = this.ReadNext();
        if (ch == '}')
          return name;
        if (!char.IsLetter(ch))
          throw new InvalidRegexPatternException(SR.GetString(SRName.ExInvalidUnicodeCategoryName));
        name += ch.ToString();
      }
      return name;
    }

    /// <summary>
    /// Clamped to the pattern length, so IsAtEnd holds after a skip past the end.
    /// </summary>
    private void Skip(int count) => this.position = Math.Min(this.pattern.Length, this.position + count);

    /// <summary>
    /// Reports whether the static instance field is null; GetInstance returns that field as it is.
    /// </summary>
    internal static bool HasNoInstance() => RegexParser.instance == null;

    internal static RegexParser GetInstance() => RegexParser.instance;
  }
}
