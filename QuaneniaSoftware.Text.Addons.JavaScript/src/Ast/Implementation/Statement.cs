using System.CodeDom.Compiler;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation
{
	#region Statement
	
	/// <summary>
	/// Represents a statement.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "13.1.581.0")]
	public class Statement : SourceElement
	{
		
		/// <summary>
		/// Gets the ID.
		/// </summary>
		public override int Id
		{
			get
			{
				return 0x32EA;
			}
		}
	}
	
	#endregion
}
