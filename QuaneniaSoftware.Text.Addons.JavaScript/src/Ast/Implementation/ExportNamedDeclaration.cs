#region Imports

using QuaneniaSoftware.Text.Parsing.Implementation;
using System.CodeDom.Compiler;
using System.Collections.Generic;

#endregion

namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {

	#region ExportNamedDeclaration

	/// <summary>
	/// Represents a export named declaration.
	/// </summary>
	///	<remarks>
	///	<para>This class can be derived from to extend the capabilities of the existing node type.  However, if additional semantic rules are added, they will not be considered during partial source parsing.</para>
	///	<para>More information on the structure and construction of this object can be found in <IntelliMark:InlineLink filter="Sugar" htmlPath="Documentation/LL_Parser/AST_Concepts_and_Information/SDH0008_-_ExportNamedDeclaration.htm" keywordF1="JavaScript.ExportNamedDeclaration">JavaScript.ExportNamedDeclaration</IntelliMark:InlineLink>.
	///	</para>
	///	<para>This class is not thread-safe.</para>
	///	</remarks>
	[GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class ExportNamedDeclaration : ModuleDeclaration {

		#region Public Members

		/// <summary>
		/// Gets the node Id.
		/// </summary>
		public override int Id {
			get { return JavaScriptAstNodeId.ExportNamedDeclaration; }
		}

		#endregion

		#region Declaration

		private QuaneniaSoftware.Text.Parsing.IAstNode somf_Declaration;

		/// <summary>
		/// Gets or sets the node following the optional export statement.
		/// </summary>
		public QuaneniaSoftware.Text.Parsing.IAstNode Declaration {
			get { return this.somf_Declaration; }
			set { this.somf_Declaration = value; }
		}

		#endregion

		#region Source

		private string somf_Source;

		/// <summary>
		/// Gets or sets the string from the optional <c>from</c> clause.
		/// </summary>
		public string Source {
			get { return this.somf_Source;  }
			set { this.somf_Source = value; }
		}

		#endregion

		#region Specifiers

		private System.Collections.Generic.IList<ExportSpecifier> somf_Specifiers;

		/// <summary>
		/// Gets the collection of <see cref="ExportSpecifier"/> nodes.
		/// </summary>
		public System.Collections.Generic.IList<ExportSpecifier> Specifiers {
			get {
				if (this.somf_Specifiers == null)
					this.somf_Specifiers = new System.Collections.Generic.List<ExportSpecifier>();
				return this.somf_Specifiers;
			}
		}

		/// <summary>
		/// Gets whether the <see cref="ExportNamedDeclaration.Specifiers"/> collection has items.
		/// </summary>
		public bool HasSpecifiers {
			get {
				if ((this.somf_Specifiers != null) && (this.somf_Specifiers.Count > 0))
					return true;
				return false;
			}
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

			if (this.somf_Specifiers != null) {
				foreach (QuaneniaSoftware.Text.Parsing.IAstNode item in this.somf_Specifiers) {
					if (item != null)
						yield return item;
				}
			}
		}

		#endregion
	}

	#endregion
}
