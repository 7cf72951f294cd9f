using System;
using System.ComponentModel;
using System.Linq;
using QuaneniaSoftware.Text.Lexing.Implementation;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Implementation {
  /// <summary>
  /// Represents a token ID provider.
  /// </summary>
  [System.CodeDom.Compiler.GeneratedCode("LanguageDesigner", "22.1.0.0")]
  public class JavaScriptTokenId : TokenIdProviderBase {
    public const int Whitespace = 13000;
    public const int LineTerminator = 13001;
    public const int LineContinuation = 13002;
    public const int OpenCurlyBrace = 13003;
    public const int CloseCurlyBrace = 13004;
    public const int OpenSquareBrace = 13005;
    public const int CloseSquareBrace = 13006;
    public const int OpenParenthesis = 13007;
    public const int CloseParenthesis = 13008;
    public const int Dot = 13009;
    public const int OptionalChaining = 13010;
    public const int TripleDot = 13011;
    public const int Comma = 13012;
    public const int Colon = 13013;
    public const int SemiColon = 13014;
    public const int QuestionMark = 13015;
    public const int Arrow = 13016;
    public const int Backslash = 13017;
    public const int CommentSingleLine = 13018;
    public const int CommentMultiLine = 13019;
    public const int JsonPropertyNameDoubleQuoteString = 13020;
    public const int LiteralBinaryInteger = 13021;
    public const int LiteralBinaryBigInteger = 13022;
    public const int LiteralDecimalInteger = 13023;
    public const int LiteralDecimalBigInteger = 13024;
    public const int LiteralDoubleQuoteString = 13025;
    public const int LiteralHexadecimalInteger = 13026;
    public const int LiteralHexadecimalBigInteger = 13027;
    public const int LiteralOctalInteger = 13028;
    public const int LiteralOctalBigInteger = 13029;
    public const int LiteralReal = 13030;
    public const int LiteralRegularExpression = 13031;
    public const int LiteralSingleQuoteString = 13032;
    public const int LiteralTemplate = 13033;
    public const int Identifier = 13034;
    [Description("Await")]
    public const int KeywordAwait = 13035;
    [Description("Break")]
    public const int KeywordBreak = 13036;
    [Description("Case")]
    public const int KeywordCase = 13037;
    [Description("Catch")]
    public const int KeywordCatch = 13038;
    [Description("Class")]
    public const int KeywordClass = 13039;
    [Description("Const")]
    public const int KeywordConst = 13040;
    [Description("Continue")]
    public const int KeywordContinue = 13041;
    [Description("Debugger")]
    public const int KeywordDebugger = 13042;
    [Description("Default")]
    public const int KeywordDefault = 13043;
    [Description("Delete")]
    public const int KeywordDelete = 13044;
    [Description("Do")]
    public const int KeywordDo = 13045;
    [Description("Else")]
    public const int KeywordElse = 13046;
    [Description("Export")]
    public const int KeywordExport = 13047;
    [Description("Extends")]
    public const int KeywordExtends = 13048;
    [Description("False")]
    public const int KeywordFalse = 13049;
    [Description("Finally")]
    public const int KeywordFinally = 13050;
    [Description("For")]
    public const int KeywordFor = 13051;
    [Description("Function")]
    public const int KeywordFunction = 13052;
    [Description("If")]
    public const int KeywordIf = 13053;
    [Description("Import")]
    public const int KeywordImport = 13054;
    [Description("In")]
    public const int KeywordIn = 13055;
    [Description("InstanceOf")]
    public const int KeywordInstanceOf = 13056;
    [Description("Let")]
    public const int KeywordLet = 13057;
    [Description("New")]
    public const int KeywordNew = 13058;
    [Description("Null")]
    public const int KeywordNull = 13059;
    [Description("Return")]
    public const int KeywordReturn = 13060;
    [Description("Static")]
    public const int KeywordStatic = 13061;
    [Description("Super")]
    public const int KeywordSuper = 13062;
    [Description("Switch")]
    public const int KeywordSwitch = 13063;
    [Description("This")]
    public const int KeywordThis = 13064;
    [Description("Throw")]
    public const int KeywordThrow = 13065;
    [Description("True")]
    public const int KeywordTrue = 13066;
    [Description("Try")]
    public const int KeywordTry = 13067;
    [Description("TypeOf")]
    public const int KeywordTypeOf = 13068;
    [Description("Var")]
    public const int KeywordVar = 13069;
    [Description("Void")]
    public const int KeywordVoid = 13070;
    [Description("While")]
    public const int KeywordWhile = 13071;
    [Description("With")]
    public const int KeywordWith = 13072;
    [Description("Yield")]
    public const int KeywordYield = 13073;
    [Description("Enum")]
    public const int ReservedKeywordEnum = 13074;
    [Description("Implements")]
    public const int ReservedKeywordImplements = 13075;
    [Description("Interface")]
    public const int ReservedKeywordInterface = 13076;
    [Description("Package")]
    public const int ReservedKeywordPackage = 13077;
    [Description("Private")]
    public const int ReservedKeywordPrivate = 13078;
    [Description("Protected")]
    public const int ReservedKeywordProtected = 13079;
    [Description("Public")]
    public const int ReservedKeywordPublic = 13080;
    public const int OperatorLessThan = 13081;
    public const int OperatorGreaterThan = 13082;
    public const int OperatorLessThanOrEqual = 13083;
    public const int OperatorGreaterThanOrEqual = 13084;
    public const int OperatorEquality = 13085;
    public const int OperatorInequality = 13086;
    public const int OperatorStrictEquality = 13087;
    public const int OperatorStrictInequality = 13088;
    public const int OperatorAddition = 13089;
    public const int OperatorSubtraction = 13090;
    public const int OperatorMultiplication = 13091;
    public const int OperatorDivision = 13092;
    public const int OperatorModulus = 13093;
    public const int OperatorExponentiation = 13094;
    public const int OperatorIncrement = 13095;
    public const int OperatorDecrement = 13096;
    public const int OperatorLeftShift = 13097;
    public const int OperatorRightShift = 13098;
    public const int OperatorZeroFillRightShift = 13099;
    public const int OperatorBitwiseAnd = 13100;
    public const int OperatorBitwiseOr = 13101;
    public const int OperatorExclusiveOr = 13102;
    public const int OperatorNegation = 13103;
    public const int OperatorOnesComplement = 13104;
    public const int OperatorConditionalAnd = 13105;
    public const int OperatorConditionalOr = 13106;
    public const int OperatorNullishCoalescing = 13107;
    public const int OperatorAssignment = 13108;
    public const int OperatorAdditionAssignment = 13109;
    public const int OperatorSubtractionAssignment = 13110;
    public const int OperatorMultiplicationAssignment = 13111;
    public const int OperatorDivisionAssignment = 13112;
    public const int OperatorModulusAssignment = 13113;
    public const int OperatorExponentiationAssignment = 13114;
    public const int OperatorLeftShiftAssignment = 13115;
    public const int OperatorRightShiftAssignment = 13116;
    public const int OperatorZeroFillRightShiftAssignment = 13117;
    public const int OperatorBitwiseAndAssignment = 13118;
    public const int OperatorBitwiseOrAssignment = 13119;
    public const int OperatorExclusiveOrAssignment = 13120;
    public const int OperatorConditionalAndAssignment = 13121;
    public const int OperatorConditionalOrAssignment = 13122;
    public const int OperatorNullishCoalescingAssignment = 13123;

    /// <summary>
    /// Gets the minimum token ID value.
    /// </summary>
    public override int MinId => JavaScriptTokenId.Whitespace;

    /// <summary>
    /// Gets the maximum token ID value.
    /// </summary>
    public override int MaxId => JavaScriptTokenId.OperatorNullishCoalescingAssignment;

    /// <summary>
    /// When overridden, determines whether the specified token ID exists.
    /// </summary>
    /// <param name="id">An integer value that represents the token ID to search for.</param>
    /// <returns>
    /// <c>true</c> if the token ID exists; otherwise, <c>false</c>.
    /// </returns>
    public override bool ContainsId(int id) {
      return ((id >= this.MinId) && (id <= this.MaxId));
    }
    
    /// <summary>
    /// Returns the fields.
    /// </summary>
    /// <returns>The fields.</returns>
    private static System.Reflection.FieldInfo[] GetFields() {
      return typeof(JavaScriptTokenId).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
    }

    /// <summary>
    /// Gets the description for the specified token ID.
    /// </summary>
    /// <param name="id">An integer value that represents the token ID.</param>
    /// <returns>A description of the lexical token type.</returns>
    public override string GetDescription(int id) {
      var fields = GetFields();
      for ( var index = 0 ; index < fields.Length ; index++ ) {
        var field = fields[index];
        if (Object.Equals(id, field.GetValue(null))) {
          var attribute = fields[index].GetCustomAttributes(typeof(DescriptionAttribute), false).FirstOrDefault();
          return attribute == null ? field.Name : ((DescriptionAttribute)attribute).Description;
        }
      }
      return null;
    }
    
    /// <summary>
    /// Gets the canonical key for the <see cref="IToken"/> exposed by the <see cref="ILexer"/>.
    /// </summary>
    /// <param name="id">An integer value that represents the token ID.</param>
    /// <returns>The canonical key for the <see cref="IToken"/> exposed by the <see cref="ILexer"/>.</returns>
    public override string GetKey(int id) {
      var fields = GetFields();
      for ( var index = 0 ; index < fields.Length ; index++ ) {
        var field = fields[index];
        if (Object.Equals(id, field.GetValue(null)))
          return field.Name;
      }
      return null;
    }

    /// <summary>
    /// Determines whether the specified identifier is a comment type.
    /// </summary>
    /// <param name="id">An integer value that represents the token ID to evaluate.</param>
    /// <returns>
    /// <c>true</c> if the token ID is a comment type; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsCommentClassificationType(int id) => ((id >= JavaScriptTokenId.CommentSingleLine) && (id <= JavaScriptTokenId.CommentMultiLine));

    /// <summary>
    /// Determines whether the specified identifier is an identifier type.
    /// </summary>
    /// <param name="id">An integer value that represents the token ID to evaluate.</param>
    /// <returns>
    /// <c>true</c> if the token ID is an identifier type; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsIdentifierClassificationType(int id) => (id == JavaScriptTokenId.Identifier);

    /// <summary>
    /// Determines whether the specified identifier is a JSON property name type.
    /// </summary>
    /// <param name="id">An integer value that represents the token ID to evaluate.</param>
    /// <returns>
    /// <c>true</c> if the token ID is a JSON property name type; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsJsonPropertyNameClassificationType(int id) => (id == JavaScriptTokenId.JsonPropertyNameDoubleQuoteString);

    /// <summary>
    /// Determines whether the specified identifier is a keyword type.
    /// </summary>
    /// <param name="id">An integer value that represents the token ID to evaluate.</param>
    /// <returns>
    /// <c>true</c> if the token ID is a keyword type; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsKeywordClassificationType(int id) => ((id >= JavaScriptTokenId.KeywordAwait) && (id <= JavaScriptTokenId.ReservedKeywordPublic));

    /// <summary>
    /// Determines whether the specified identifier is a number type.
    /// </summary>
    /// <param name="id">An integer value that represents the token ID to evaluate.</param>
    /// <returns>
    /// <c>true</c> if the token ID is a number type; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsNumberClassificationType(int id) => (((id >= JavaScriptTokenId.LiteralBinaryInteger) && (id <= JavaScriptTokenId.LiteralDecimalBigInteger)) || ((id >= JavaScriptTokenId.LiteralHexadecimalInteger) && (id <= JavaScriptTokenId.LiteralReal)));

    /// <summary>
    /// Determines whether the specified identifier is an operator type.
    /// </summary>
    /// <param name="id">An integer value that represents the token ID to evaluate.</param>
    /// <returns>
    /// <c>true</c> if the token ID is an operator type; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsOperatorClassificationType(int id) => ((id >= JavaScriptTokenId.OperatorLessThan) && (id <= JavaScriptTokenId.OperatorNullishCoalescingAssignment));

    /// <summary>
    /// Determines whether the specified identifier is a punctuation type.
    /// </summary>
    /// <param name="id">An integer value that represents the token ID to evaluate.</param>
    /// <returns>
    /// <c>true</c> if the token ID is a punctuation type; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsPunctuationClassificationType(int id) => ((id == JavaScriptTokenId.Dot) || (id == JavaScriptTokenId.Comma) || (id == JavaScriptTokenId.Colon) || (id == JavaScriptTokenId.SemiColon));

    /// <summary>
    /// Determines whether the specified identifier is a string type.
    /// </summary>
    /// <param name="id">An integer value that represents the token ID to evaluate.</param>
    /// <returns>
    /// <c>true</c> if the token ID is a string type; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsStringClassificationType(int id) => ((id == JavaScriptTokenId.LiteralDoubleQuoteString) || (id >= JavaScriptTokenId.LiteralRegularExpression) && (id <= JavaScriptTokenId.LiteralTemplate));
  }
}
