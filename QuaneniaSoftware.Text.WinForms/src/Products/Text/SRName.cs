/*
 * Names the entries of the text assembly's resource table. SR.GetString passes a member's
 * ToString() as the resource key, so each member name must match an entry exactly, and renaming a
 * member changes which string is found. The members' numeric values play no part in that lookup.
 */
namespace QuaneniaSoftware.Products.Text
{
	/// <summary>
	/// Names the strings of the text assembly that <see cref="SR"/> returns.
	/// </summary>
	public enum SRName
	{
		ExEnumerationEnded,
		ExEnumerationNotStarted,
		ExInvalidEncodedCharacter,
		ExInvalidRegexOpCode,
		ExInvalidUnicodeCategoryName,
		ExNoFindText,
		ExRegexParserEmptyQuotedString,
		ExRegexParserInvalidRangeCharacter,
		ExRegexParserInvalidSubstitutionGroupNumber,
		ExRegexParserNoLeftExpressionForBarOperand,
		ExRegexParserNoRangeMinimum,
		ExRegexParserNoRegularExpression,
		ExRegexParserOpenCurlyBraceExpected,
		ExRegexParserUnexpectedCharClassEnd,
		ExRegexParserUnexpectedGroupingConstructEnd,
		ExRegexParserUnexpectedLookBehindConstructEnd,
		ExRegexParserUnexpectedMacroReferenceEnd,
		ExRegexParserUnexpectedQuotedStringEnd,
		ExRegexParserUnexpectedRangeEnd,
		ExRegexParserUnknownGroupingConstruct,
		ExStartOffsetNotInSearchRange,
		ExTextChangeRequiresOneOperation,
		UISearchOperationTypeFindAll,
		UISearchOperationTypeFindNext,
		UISearchOperationTypeReplaceAll,
		UISearchOperationTypeReplaceNext,
		UISearchResultWrapped,
	}
}
