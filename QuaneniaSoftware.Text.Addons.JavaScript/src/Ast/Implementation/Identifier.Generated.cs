namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {
	/// <summary>
	/// Represents the name of an identifier.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class Identifier: QuaneniaSoftware.Text.Parsing.Implementation.AstNodeBase, IExpression, QuaneniaSoftware.Text.Parsing.IAstNode, IPattern {

		private string text;

		/// <summary>
		/// Returns the ID associated with this class.
		/// </summary>
		/// <value>
		/// The ID associated with this class.
		/// </value>
		public override int Id {
			get {
				return JavaScriptAstNodeId.Identifier;
			}
		}

		/// <summary>
		/// Gets or sets the Text member.
		/// </summary>
		public string Text {
			get {
				return this.text;
			}
			set {
				this.text = value;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Identifier"/> class.
		/// </summary>
		public Identifier() {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Identifier"/> class.
		/// </summary>
		/// <param name="text"> The value to set the <see cref="Text"/> property to. </param>
		public Identifier(string text)
			: this() {
			this.Text = text;
		}
	}
}
