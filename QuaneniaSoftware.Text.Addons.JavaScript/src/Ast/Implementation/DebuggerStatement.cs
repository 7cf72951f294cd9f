#region Imports

using QuaneniaSoftware.Text.Parsing.Implementation;
using System.CodeDom.Compiler;

#endregion

namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {

	#region DebuggerStatement

	/// <summary>
	/// Represents a debugger statement.
	/// </summary>
	///	<remarks>
	///	<para>This class can be derived from to extend the capabilities of the existing node type.  However, if additional semantic rules are added, they will not be considered during partial source parsing.</para>
	///	<para>More information on the structure and construction of this object can be found in <IntelliMark:InlineLink filter="Sugar" htmlPath="Documentation/LL_Parser/AST_Concepts_and_Information/SDH0008_-_DebuggerStatement.htm" keywordF1="JavaScript.DebuggerStatement">JavaScript.DebuggerStatement</IntelliMark:InlineLink>.
	///	</para>
	///	<para>This class is not thread-safe.</para>
	///	</remarks>
	[GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class DebuggerStatement : AstNodeBase, IStatement {

		#region Public Members

		/// <summary>
		/// Gets the node Id.
		/// </summary>
		public override int Id {
			get { return JavaScriptAstNodeId.DebuggerStatement; }
		}

		#endregion
	}

	#endregion
}
