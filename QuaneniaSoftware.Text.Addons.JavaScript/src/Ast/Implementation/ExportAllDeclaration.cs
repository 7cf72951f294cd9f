#region Imports

using QuaneniaSoftware.Text.Parsing.Implementation;
using System.CodeDom.Compiler;
using System.Collections.Generic;

#endregion

namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {

	#region ExportAllDeclaration

	/// <summary>
	/// Represents a wildcard export declaration.
	/// </summary>
	///	<remarks>
	///	<para>This class can be derived from to extend the capabilities of the existing node type.  However, if additional semantic rules are added, they will not be considered during partial source parsing.</para>
	///	<para>More information on the structure and construction of this object can be found in <IntelliMark:InlineLink filter="Sugar" htmlPath="Documentation/LL_Parser/AST_Concepts_and_Information/SDH0008_-_ExportAllDeclaration.htm" keywordF1="JavaScript.ExportAllDeclaration">JavaScript.ExportAllDeclaration</IntelliMark:InlineLink>.
	///	</para>
	///	<para>This class is not thread-safe.</para>
	///	</remarks>
	[GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class ExportAllDeclaration : ModuleDeclaration {

		#region Public Members

		/// <summary>
		/// Gets the node Id.
		/// </summary>
		public override int Id {
			get { return JavaScriptAstNodeId.ExportAllDeclaration; }
		}

		#endregion

		#region Exported

		private Identifier somf_Exported;

		/// <summary>
		/// Gets or sets the optional <see cref="Identifier"/> expression node following the <c>as</c> keyword.
		/// </summary>
		public Identifier Exported {
			get { return this.somf_Exported;  }
			set { this.somf_Exported = value; }
		}

		#endregion

		#region Source

		private string somf_Source;

		/// <summary>
		/// Gets or sets the string from the <c>from</c> clause.
		/// </summary>
		public string Source {
			get { return this.somf_Source;  }
			set { this.somf_Source = value; }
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

			if (this.Exported != null)
				yield return this.Exported;
		}

		#endregion
	}

	#endregion
}
