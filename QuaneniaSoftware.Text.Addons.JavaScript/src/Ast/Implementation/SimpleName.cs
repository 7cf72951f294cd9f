using System.CodeDom.Compiler;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation
{
	#region SimpleName
	
	/// <summary>
	/// Represents a simple name.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "13.1.581.0")]
	public class SimpleName : Expression
	{
		// Fields
		private string text;
		
		/// <summary>
		/// Initializes a new instance of the <c>SimpleName</c> class.
		/// </summary>
		public SimpleName()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <c>SimpleName</c> class.
		/// </summary>
		/// <param name="text">The text.</param>
		public SimpleName(string text) : this()
		{
			this.Text = text;
		}

		/// <summary>
		/// Gets the ID.
		/// </summary>
		public override int Id
		{
			get
			{
				return 0x32E8;
			}
		}

		/// <summary>
		/// Gets or sets the text associated with the literal.
		/// </summary>
		/// <value>The text.</value>
		public string Text
		{
			get { return this.text; }
			set { this.text = value; }
		}
	}
	
	#endregion
}
