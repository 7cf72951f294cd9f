/*
 * Names the keys of the strings held in the assembly's resources, one member per string. No member
 * sets an explicit value, so each member's number is its zero-based position in declaration order.
 */
namespace QuaneniaSoftware.Products.Text.LLParser
{
	/// <summary>
	/// Specifies the keys of the strings in the resources of the assembly.
	/// </summary>
	public enum SRName
	{
		/// <summary>
		/// Being first, this member has the value zero, which is also the value of a default
		/// SRName.
		/// </summary>
		ExDuplicateLabel,
		ExEbnfAlternationNoProductions,
		ExEbnfAlternationNullProduction,
		ExEbnfConcatenationNoTerms,
		ExEbnfConcatenationNullTerm,
		ExEbnfNonTerminalNoNonTerminal,
		ExEbnfProductionNoTreeConstructorList,
		ExEbnfQuantifierInvalidMaximum,
		ExEbnfQuantifierInvalidMinimum,
		ExEbnfTerminalNoTerminal,
		ExGrammarNoRootNonTerminal,
		ExGrammarNodeAlreadyCompiled,
		ExGrammarNodeCannotSetPropertyWhenCompiled,
		ExGrammarNodeInvalid,
		ExGrammarNodeMultipleUse,
		ExGrammarNodeNoPropertyValue,
		ExGrammarNonTerminalMultipleChoices,
		ExILLParserNoParserState,
		ExILLParserNoTokenReader,
		ExKeyedGrammarNodeNoPropertyValue,
		ExLabelNotFound,
		ExNonTerminalAllowsLeftRecursion,
		ExParserInvalidOpCode,
		ExPropertyConstructionNodeInvalidExplicitValueType,
		ExPropertyConstructionNodeInvalidPropertyType,
		ExPropertyConstructionNodeNoPublicPropertyGetter,
		ExPropertyConstructionNodeNoPublicPropertySetter,
		ExPropertyConstructionNodeNotMemberExpression,
		ExPropertyConstructionNodeNotProperty,
		/// <summary>
		/// Inserting or reordering members above this point shifts the number of every later
		/// member.
		/// </summary>
		ParseErrorCompletedParsingBeforeEof,
		ParseErrorNonTerminalExpected,
		ParseErrorTerminalExpected,
	}
}
