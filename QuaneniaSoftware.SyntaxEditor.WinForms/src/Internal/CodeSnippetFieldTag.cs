/*
 * Marks a code snippet field in the text with its declaration, and picks the field's
 * classification from its active and dependent flags.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;

namespace QuaneniaSoftware.Internal {
	internal class CodeSnippetFieldTag : IClassificationTag {
		public IClassificationType ClassificationType {
			get {
				// A dependent field that is not active gets no classification at all; once active,
				// it gets the dependent-field type instead.
				if ((!IsActive) && (IsDependent)) return null;
				if (IsDependent) return DisplayItemClassificationTypes.CodeSnippetDependentField;
				return DisplayItemClassificationTypes.CodeSnippetField;
			}
		}

		public ICodeSnippetDeclaration Declaration { get; set; }

		public bool IsActive { get; set; }

		public bool IsDependent { get; set; }

		public bool IsSelected { get; set; }
	}
}
