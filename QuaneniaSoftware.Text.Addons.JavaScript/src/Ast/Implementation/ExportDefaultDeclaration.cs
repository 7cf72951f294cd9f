#region Imports

using QuaneniaSoftware.Text.Parsing.Implementation;
using System.CodeDom.Compiler;
using System.Collections.Generic;

#endregion

namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {

	#region ExportDefaultDeclaration

	/// <summary>
	/// Represents a export default declaration.
	/// </summary>
	///	<remarks>
	///	<para>This class can be derived from to extend the capabilities of the existing node type.  However, if additional semantic rules are added, they will not be considered during partial source parsing.</para>
	///	<para>More information on the structure and construction of this object can be found in <IntelliMark:InlineLink filter="Sugar" htmlPath="Documentation/LL_Parser/AST_Concepts_and_Information/SDH0008_-_ExportDefaultDeclaration.htm" keywordF1="JavaScript.ExportDefaultDeclaration">JavaScript.ExportDefaultDeclaration</IntelliMark:InlineLink>.
	///	</para>
	///	<para>This class is not thread-safe.</para>
	///	</remarks>
	[GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class ExportDefaultDeclaration : ModuleDeclaration {

		#region Public Members

		/// <summary>
		/// Gets the node Id.
		/// </summary>
		public override int Id {
			get { return JavaScriptAstNodeId.ExportDefaultDeclaration; }
		}

		#endregion

		#region Declaration

		private QuaneniaSoftware.Text.Parsing.IAstNode somf_Declaration;

		/// <summary>
		/// Gets or sets the node following the <c>default</c> keyword.
		/// </summary>
		public QuaneniaSoftware.Text.Parsing.IAstNode Declaration {
			get { return this.somf_Declaration; }
			set { this.somf_Declaration = value; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns a child node enumerator.
		/// </summary>
		protected override System.Collections.Generic.IEnumerator<QuaneniaSoftware.Text.Parsing.IAstNode> GetChildrenEnumerator() {
			System.Collections.Generic.IEnumerator<QuaneniaSoftware.Text.Parsing.IAstNode> baseChildren = base.GetChildrenEnumerator();
			if (baseChildren != null) {
				while (baseChildren.MoveNext())
					yield return baseChildren.Current;
			}

			if (this.Declaration != null)
				yield return this.Declaration;
		}

		#endregion
	}

	#endregion
}
