#region Imports

using QuaneniaSoftware.Text.Parsing.Implementation;
using System.CodeDom.Compiler;
using System.Collections.Generic;

#endregion

namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {

	#region DoStatement

	/// <summary>
	/// Represents a do statement.
	/// </summary>
	///	<remarks>
	///	<para>This class can be derived from to extend the capabilities of the existing node type.  However, if additional semantic rules are added, they will not be considered during partial source parsing.</para>
	///	<para>More information on the structure and construction of this object can be found in <IntelliMark:InlineLink filter="Sugar" htmlPath="Documentation/LL_Parser/AST_Concepts_and_Information/SDH0008_-_DoStatement.htm" keywordF1="JavaScript.DoStatement">JavaScript.DoStatement</IntelliMark:InlineLink>.
	///	</para>
	///	<para>This class is not thread-safe.</para>
	///	</remarks>
	[GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class DoStatement : AstNodeBase, IStatement {

		#region Public Members

		/// <summary>
		/// Gets the node Id.
		/// </summary>
		public override int Id {
			get { return JavaScriptAstNodeId.DoStatement; }
		}

		#endregion

		#region ChildStatement

		private IStatement somf_ChildStatement;

		/// <summary>
		/// Gets or sets the <see cref="IStatement"/> node executed when the expression is <see langword="true"/>.
		/// </summary>
		public IStatement ChildStatement {
			get { return this.somf_ChildStatement; }
			set { this.somf_ChildStatement = value; }
		}

		#endregion

		#region ConditionExpression

		private IExpression somf_ConditionExpression;

		/// <summary>
		/// Gets or sets the <see cref="IExpression"/> node for the condition.
		/// </summary>
		public IExpression ConditionExpression {
			get { return this.somf_ConditionExpression; }
			set { this.somf_ConditionExpression = value; }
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

			if (this.ConditionExpression != null)
				yield return this.ConditionExpression;
			if (this.ChildStatement != null)
				yield return this.ChildStatement;
		}

		#endregion
	}

	#endregion
}
