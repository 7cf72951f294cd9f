#region Imports

using QuaneniaSoftware.Text.Parsing.Implementation;
using System.CodeDom.Compiler;
using System.Collections.Generic;

#endregion

namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {

	#region ContinueStatement

	/// <summary>
	/// Represents a continue statement.
	/// </summary>
	///	<remarks>
	///	<para>This class can be derived from to extend the capabilities of the existing node type.  However, if additional semantic rules are added, they will not be considered during partial source parsing.</para>
	///	<para>More information on the structure and construction of this object can be found in <IntelliMark:InlineLink filter="Sugar" htmlPath="Documentation/LL_Parser/AST_Concepts_and_Information/SDH0008_-_ContinueStatement.htm" keywordF1="JavaScript.ContinueStatement">JavaScript.ContinueStatement</IntelliMark:InlineLink>.
	///	</para>
	///	<para>This class is not thread-safe.</para>
	///	</remarks>
	[GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class ContinueStatement : AstNodeBase, IStatement {

		#region Public Members

		/// <summary>
		/// Gets the node Id.
		/// </summary>
		public override int Id {
			get { return JavaScriptAstNodeId.ContinueStatement; }
		}

		#endregion

		#region Label

		private Identifier somf_Label;

		/// <summary>
		/// Gets or sets the optional <see cref="Identifier"/> expression node following the <c>continue</c> keyword.
		/// </summary>
		public Identifier Label {
			get { return this.somf_Label; }
			set { this.somf_Label = value; }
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

			if (this.Label != null)
				yield return this.Label;
		}

		#endregion
	}

	#endregion
}
