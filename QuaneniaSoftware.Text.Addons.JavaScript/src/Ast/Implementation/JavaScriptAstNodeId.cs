using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Linq;

#pragma warning disable 1591

namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {
	/// <summary>
	/// Provides IDs for the <see cref="JavaScriptAstNode"/> types.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class JavaScriptAstNodeId : QuaneniaSoftware.Text.Parsing.Implementation.AstNodeIdProviderBase {
	
		// Runtime required constants
		[Description("Compilation unit")] public const int CompilationUnit = 13000;
		
		// Child symbol constants
		[Description("Array initializer expression")] public const int ArrayInitializerExpression = 13001;
		[Description("Array pattern")] public const int ArrayPattern = 13002;
		[Description("Arrow function expression")] public const int ArrowFunctionExpression = 13003;
		[Description("Assignment expression")] public const int AssignmentExpression = 13004;
		[Description("Assignment pattern")] public const int AssignmentPattern = 13005;
		[Description("Assignment property")] public const int AssignmentProperty = 13006;
		[Description("Await expression")] public const int AwaitExpression = 13007;
		[Description("Binary operator expression")] public const int BinaryOperatorExpression = 13008;
		[Description("Block statement")] public const int BlockStatement = 13009;
		[Description("Break statement")] public const int BreakStatement = 13010;
		[Description("Call expression")] public const int CallExpression = 13011;
		[Description("Catch clause")] public const int CatchClause = 13012;
		[Description("Class body")] public const int ClassBody = 13013;
		[Description("Class declaration")] public const int ClassDeclaration = 13014;
		[Description("Class expression")] public const int ClassExpression = 13015;
		[Description("Conditional expression")] public const int ConditionalExpression = 13016;
		[Description("Continue statement")] public const int ContinueStatement = 13017;
		[Description("Debugger statement")] public const int DebuggerStatement = 13018;
		[Description("Do statement")] public const int DoStatement = 13019;
		[Description("Export all declaration")] public const int ExportAllDeclaration = 13020;
		[Description("Export default declaration")] public const int ExportDefaultDeclaration = 13021;
		[Description("Export named declaration")] public const int ExportNamedDeclaration = 13022;
		[Description("Export specifier")] public const int ExportSpecifier = 13023;
		[Description("Expression statement")] public const int ExpressionStatement = 13024;
		[Description("For in statement")] public const int ForInStatement = 13025;
		[Description("For of statement")] public const int ForOfStatement = 13026;
		[Description("For statement")] public const int ForStatement = 13027;
		[Description("Function body")] public const int FunctionBody = 13028;
		[Description("Function declaration")] public const int FunctionDeclaration = 13029;
		[Description("Function expression")] public const int FunctionExpression = 13030;
		[Description("Declaration")] public const int IDeclaration = 13031;
		[Description("Identifier")] public const int Identifier = 13032;
		[Description("Expression")] public const int IExpression = 13033;
		[Description("If statement")] public const int IfStatement = 13034;
		[Description("Function")] public const int IFunction = 13035;
		[Description("Import expression")] public const int ImportExpression = 13036;
		[Description("Import declaration")] public const int ImportDeclaration = 13037;
		[Description("Import default specifier")] public const int ImportDefaultSpecifier = 13038;
		[Description("Import namespace specifier")] public const int ImportNamespaceSpecifier = 13039;
		[Description("Import specifier")] public const int ImportSpecifier = 13040;
		[Description("Import specifier base")] public const int ImportSpecifierBase = 13041;
		[Description("Instance expression")] public const int InstanceExpression = 13042;
		[Description("Pattern")] public const int IPattern = 13043;
		[Description("Statement")] public const int IStatement = 13044;
		[Description("Labeled statement")] public const int LabeledStatement = 13045;
		[Description("Literal expression")] public const int LiteralExpression = 13046;
		[Description("Member access")] public const int MemberAccess = 13047;
		[Description("Method definition")] public const int MethodDefinition = 13048;
		[Description("Module declaration")] public const int ModuleDeclaration = 13049;
		[Description("Module specifier")] public const int ModuleSpecifier = 13050;
		[Description("Object creation expression")] public const int ObjectCreationExpression = 13051;
		[Description("Object initializer expression")] public const int ObjectInitializerExpression = 13052;
		[Description("Object pattern")] public const int ObjectPattern = 13053;
		[Description("Parenthesized expression")] public const int ParenthesizedExpression = 13054;
		[Description("Property")] public const int Property = 13055;
		[Description("Rest element")] public const int RestElement = 13056;
		[Description("Return statement")] public const int ReturnStatement = 13057;
		[Description("Sequence expression")] public const int SequenceExpression = 13058;
		[Description("Super expression")] public const int SuperExpression = 13059;
		[Description("Switch section")] public const int SwitchSection = 13060;
		[Description("Switch statement")] public const int SwitchStatement = 13061;
		[Description("Tagged template expression")] public const int TaggedTemplateExpression = 13062;
		[Description("Throw statement")] public const int ThrowStatement = 13063;
		[Description("Try statement")] public const int TryStatement = 13064;
		[Description("Unary operator expression")] public const int UnaryOperatorExpression = 13065;
		[Description("Variable declaration")] public const int VariableDeclaration = 13066;
		[Description("Variable declarator")] public const int VariableDeclarator = 13067;
		[Description("While statement")] public const int WhileStatement = 13068;
		[Description("With statement")] public const int WithStatement = 13069;
		[Description("Yield expression")] public const int YieldExpression = 13070;
	
		/// <summary>
		/// Gets the minimum AST node ID.
		/// </summary>
		public override int MinId {
			get { return JavaScriptAstNodeId.CompilationUnit; }
		}
	
		/// <summary>
		/// Gets the maximum AST node ID.
		/// </summary>
		public override int MaxId {
			get { return JavaScriptAstNodeId.YieldExpression; }
		}
	
		/// <summary>
		/// Returns whether the node id is contained by the range.
		/// </summary>
		/// <param name="id">The node ID to check.</param>
		public override bool ContainsId(int id) {
			return ((id >= this.MinId) && (id <= this.MaxId));
		}
	
		/// <summary>
		/// Gets the description for the specified AST node id.
		/// </summary>
		/// <param name="id">The node ID to get.</param>
		/// <returns>A description string or null.</returns>
		public override string GetDescription(int id) {
			foreach (var field in typeof(JavaScriptAstNodeId).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)) {
				if (id.Equals(field.GetValue(null))) {
					var descriptionAttributes = field.GetCustomAttributes(typeof(DescriptionAttribute), false);
					var descriptionAttribute = descriptionAttributes.FirstOrDefault();
					return ((descriptionAttribute != null) ? ((DescriptionAttribute)descriptionAttribute).Description : field.Name);
				}
			}
			return null;
		}
	
		/// <summary>
		/// Gets the key for the specified AST node id.
		/// </summary>
		/// <param name="id">The node ID to get.</param>
		/// <returns>A key string or null.</returns>
		public override string GetKey(int id) {
			foreach (var field in typeof(JavaScriptAstNodeId).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)) {
				if (id.Equals(field.GetValue(null))) {
					return field.Name;
				}
			}
			return null;
		}
	
	}
}
