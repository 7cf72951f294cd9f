using System.CodeDom.Compiler;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation
{
	#region SourceElement
	
	/// <summary>
	/// Represents a source element.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "13.1.581.0")]
	public class SourceElement : AstNodeBase
	{
		
		/// <summary>
		/// Gets the ID.
		/// </summary>
		public override int Id
		{
			get
			{
				return 0x32E9;
			}
		}
	}
	
	#endregion
}
