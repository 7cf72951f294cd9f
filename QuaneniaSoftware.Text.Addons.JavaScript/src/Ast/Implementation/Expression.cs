using System.CodeDom.Compiler;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation
{
	#region Expression
	
	/// <summary>
	/// Represents an expression.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "13.1.581.0")]
	public class Expression : AstNodeBase
	{
		
		/// <summary>
		/// Gets the ID.
		/// </summary>
		public override int Id
		{
			get
			{
				return 0x32D4;
			}
		}
	}
	
	#endregion
}
