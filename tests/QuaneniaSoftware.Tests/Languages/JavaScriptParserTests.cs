/*
 * Parses JavaScript and JSON in CodeDocuments whose languages register the matching lexer and
 * parser, then checks the typed AST, symbol table, errors, code-block ranges and outlining edges.
 * Show and ShowJson flatten trees into strings: operators print by enum name and nesting shows in
 * the parentheses. Objects and arrays print with their offsets, so one comparison checks
 * precedence, associativity and node positions at once. Nodes without a case print as their type
 * name. The JavaScript grammar is built once in a static field and shared by every parse, while
 * each JSON parse gets a new JsonGrammar.
 */
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Languages.JavaScript;
using QuaneniaSoftware.Text.Languages.JavaScript.Ast;
using QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation;
using QuaneniaSoftware.Text.Languages.JavaScript.Implementation;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining;
using Xunit;

namespace QuaneniaSoftware.Tests.Languages
{

	public class JavaScriptParserTests
	{

		private static readonly JavaScriptGrammar Grammar = new JavaScriptGrammar();

		private static IJavaScriptParseData Parse(string text)
		{
			var language = new SyntaxLanguage("JavaScript");
			language.RegisterService<ILexer>(new JavaScriptLexer());
			language.RegisterParser(new JavaScriptParser(Grammar));
			var document = new CodeDocument(text) { Language = language };
			return (IJavaScriptParseData)document.ParseData;
		}

		private static IJsonParseData ParseJson(string text)
		{
			var language = new SyntaxLanguage("JSON");
			language.RegisterService<ILexer>(new JsonLexer());
			language.RegisterParser(new JsonParser(new JsonGrammar()));
			return (IJsonParseData)new CodeDocument(text) { Language = language }.ParseData;
		}

		private static CompilationUnit ParseWithoutErrors(string text)
		{
			IJavaScriptParseData data = Parse(text);
			// The descriptions are compared rather than the error objects, so a failure shows the
			// messages.
			Assert.Empty(data.Errors.Select(e => e.Description));
			return (CompilationUnit)data.Ast;
		}

		/// <summary>
		/// Writes an expression as a parenthesized tree of its operators, such as "(a + (b * c))".
		/// </summary>
		private static string Show(IAstNode node)
		{
			switch (node)
			{
				case Identifier identifier: return identifier.Text;
				case LiteralExpression literal: return literal.StringValue;
				// Nesting shows grouping; for example, a + b * c prints as (a Addition (b
				// Multiplication c)).
				case BinaryOperatorExpression binary: return "(" + Show(binary.LeftExpression) + " " + binary.Operator + " " + Show(binary.RightExpression) + ")";
				case UnaryOperatorExpression unary: return "(" + unary.Operator + " " + Show(unary.ChildExpression) + ")";
				case AssignmentExpression assignment: return "(" + Show(assignment.LeftExpression) + " " + assignment.Operator + " " + Show(assignment.RightExpression) + ")";
				case ConditionalExpression conditional: return "(" + Show(conditional.ConditionExpression) + " ? " + Show(conditional.TrueExpression) + " : " + Show(conditional.FalseExpression) + ")";
				// Member access prints without parentheses, using '.' or '?.', so a computed
				// access such as d[e] prints the same as d.e.
				case MemberAccess member: return Show(member.TargetExpression) + (member.IsOptional ? "?." : ".") + Show(member.Name);
				case CallExpression call: return Show(call.Callee) + "(" + string.Join(", ", call.Arguments.Select(Show)) + ")";
				case ExpressionStatement statement: return Show(statement.Expression);
				// Nodes without a case, such as statements, print their type name, which is how
				// IfStatement and the like appear in expected lists.
				default: return node.GetType().Name;
			}
		}

		/// <summary>
		/// Writes a JSON AST as text, with the offsets of its objects and arrays, such as "{"a": [1]6-9}0-10".
		/// </summary>
		private static string ShowJson(IAstNode node)
		{
			switch (node)
			{
				case ObjectInitializerExpression value:
					// Each object and array is followed by StartOffset-EndOffset; properties and
					// scalar values are not.
					return "{" + string.Join(", ", value.Properties.Select(p => ShowJson(p.Name) + ": " + ShowJson(p.PropertyValue))) + "}" + value.StartOffset + "-" + value.EndOffset;
				case ArrayInitializerExpression value:
					return "[" + string.Join(", ", value.Initializers.Select(ShowJson)) + "]" + value.StartOffset + "-" + value.EndOffset;
				default:
					// A missing JSON value is left as a null node and prints as the word null.
					return (node == null) ? "null" : Show(node);
			}
		}

		/// <summary>
		/// Reads the edges of the outlining source that the outliner makes for the parsed document, as "Start key@offset".
		/// </summary>
		private static string[] Outline(IOutliner outliner, ILLParseData data)
		{
			IOutliningSource source = outliner.GetOutliningSource(data.Snapshot);
			var edges = new System.Collections.Generic.List<string>();
			// Offsets up to and including Length are probed, so an edge at the very end of the
			// text is found too.
			for (int offset = 0; offset <= data.Snapshot.Length; offset++)
			{
				// GetNodeAction takes the offset by ref and may write to it, so a copy is passed
				// and the loop offset stays the one recorded.
				int at = offset;
				OutliningNodeAction action = source.GetNodeAction(ref at, out IOutliningNodeDefinition definition);
				if (action != OutliningNodeAction.None)
					edges.Add(action + " " + definition.Key + "@" + offset);
			}
			return edges.ToArray();
		}

		/// <summary>
		/// Single throws unless the text parses to exactly one statement.
		/// </summary>
		private static string ShowExpression(string text) => Show(ParseWithoutErrors(text).Statements.Single());

		[Fact]
		public void JavaScriptTextParsesIntoAnAstWithASymbolTableAndErrors()
		{
			IJavaScriptParseData data = Parse("function add(a, b) {\n  return a + b;\n}\nvar sum = add(1, 2);\n");

			Assert.Empty(data.Errors);
			var unit = (CompilationUnit)data.Ast;
			var function = (FunctionDeclaration)unit.Statements[0];
			Assert.Equal("add", function.Name.Text);
			Assert.Equal(new[] { "a", "b" }, function.Parameters.Cast<Identifier>().Select(p => p.Text));
			Assert.Same(function, function.Body.Parent);
			Assert.Equal(0, function.StartOffset);
			// "function add(a, b) {\n  return a + b;\n}" is 20 + 1 + 15 + 1 + 1 = 38 characters,
			// so the declaration ends just past its '}'.
			Assert.Equal(38, function.EndOffset);
			var declarator = ((VariableDeclaration)unit.Statements[1]).Declarations.Single();
			Assert.Equal("add(1, 2)", Show(declarator.Initializer));
			// The counts include declarations: add is declared once and called once, a and b are
			// parameters used once each, and sum is only declared.
			Assert.Equal(new[] { "a:2", "add:2", "b:2", "sum:1" }, data.SymbolTable.Symbols.Select(s => s.Name + ":" + s.UsageCount).OrderBy(s => s));

			data = Parse("var = 5;\nz();");
			Assert.Equal(new[] { "Expected a variable name." }, data.Errors.Select(e => e.Description));
			// Column 4 is the '=' that stands where the variable name should be.
			Assert.Equal(new TextPosition(0, 4), data.Errors.Single().PositionRange.StartPosition);
			// The bad statement is skipped and parsing goes on with the next one.
			Assert.Equal("z()", Show(((CompilationUnit)data.Ast).Statements.Single()));
		}

		[Fact]
		public void OperatorsBindByPrecedenceAndAssociativity()
		{
			// ** groups to the right, so 2 ** 2 is taken first; * and / bind tighter than + and -,
			// which group to the left.
			Assert.Equal("(a Assignment ((1 Addition (2 Multiplication (3 Exponentiation (2 Exponentiation 2)))) Subtraction (4 Division 2)))",
				ShowExpression("a = 1 + 2 * 3 ** 2 ** 2 - 4 / 2;"));
			// && binds tighter than ||, and ?? takes the whole || expression as its left operand.
			Assert.Equal("((x ConditionalOr (y ConditionalAnd z)) NullishCoalescing w)", ShowExpression("x || y && z ?? w"));
			// Unary typeof and ! bind tighter than === and instanceof.
			Assert.Equal("(((TypeOf a) StrictEquality 'x') ConditionalAnd ((Negation b) InstanceOf C))", ShowExpression("typeof a === 'x' && !b instanceof C"));
			// Assignments group to the right. The conditional sits below them but above < and |,
			// and g++ is a postfix increment.
			Assert.Equal("(a AdditionAssignment (b Assignment ((c LessThan d) ? (e BitwiseOr f) : (PostIncrement g))))", ShowExpression("a += b = c < d ? e | f : g++"));
			Assert.Equal("((UnaryMinus a) Multiplication (PreIncrement b))", ShowExpression("-a * ++b"));
			Assert.Equal("a.b?.c(1, d.e).f", ShowExpression("a.b?.c(1, d[e]).f"));
		}

		[Fact]
		public void RegularExpressionsAndDivisionsParseWhereTheyStand()
		{
			Assert.Equal("((a Division b) Division c)", ShowExpression("a / b / c"));
			Assert.Equal("/b+/g.test(s)", ShowExpression("/b+/g.test(s)"));
			// After ')' the '/' divides; after '+' an operand is expected, so /=/ is a regular
			// expression whose body is '='.
			Assert.Equal("(x Assignment ((f(1) Division 2) Addition /=/.source))", ShowExpression("x = f(1) / 2 + /=/.source"));
		}

		[Fact]
		public void SemicolonsMayBeLeftOutOnlyAtLineBreaksBlockEndsAndTheEnd()
		{
			CompilationUnit unit = ParseWithoutErrors("a = 1\nb()\nif (a) { c() }\nreturn");
			// A line break, a closing '}' and the end of the text each stand in for a missing ';'.
			Assert.Equal(new[] { "(a Assignment 1)", "b()", "IfStatement", "ReturnStatement" }, unit.Statements.Select(Show));

			// A line break ends a return before its value, and a ++ on the next line is a prefix of what follows.
			unit = ParseWithoutErrors("function f() { return\na }\nx\n++y");
			Assert.Null(((ReturnStatement)((FunctionDeclaration)unit.Statements[0]).Body.Statements[0]).Expression);
			Assert.Equal(new[] { "FunctionDeclaration", "x", "(PreIncrement y)" }, unit.Statements.Select(Show));

			IJavaScriptParseData data = Parse("a = 1 b = 2;");
			Assert.Equal(new[] { "Expected ';'." }, data.Errors.Select(e => e.Description));
			// Column 6 is where 'b' starts; the error is reported there, yet both statements are
			// kept.
			Assert.Equal(new TextPosition(0, 6), data.Errors.Single().PositionRange.StartPosition);
			Assert.Equal(2, ((CompilationUnit)data.Ast).Statements.Count);
		}

		[Fact]
		public void StatementsBuildTheirNodes()
		{
			CompilationUnit unit = ParseWithoutErrors(
				"for (let i = 0; i < n; i++) ;\nfor await (const k of o) {}\nfor (k in o) {}\nwhile (a) with (b) c();\n" +
				"do x(); while (y)\nlbl: switch (s) { case 1: break lbl; default: }\ntry {} catch (e) {} finally {}\n" +
				"class A extends B { static m(x) { return new A(x); } get v() { return this.w; } [Symbol.iterator]() {} }\n" +
				"var f = (a, b = 1) => a * b, o = { p: 1, 'q': [1, , 2], [k]: v, m() {}, s };");

			Assert.Equal(new[] { "ForStatement", "ForOfStatement", "ForInStatement", "WhileStatement", "DoStatement", "LabeledStatement", "TryStatement", "ClassDeclaration", "VariableDeclaration" },
				unit.Statements.Select(s => s.GetType().Name));
			var forOf = (ForOfStatement)unit.Statements[1];
			Assert.Equal(VariableDeclarationKind.Const, ((VariableDeclaration)forOf.Element).Kind);
			// The first line is 29 characters plus its line break, so for-of starts at 30, on
			// 'for' rather than 'await'.
			Assert.Equal(30, forOf.StartOffset);
			Assert.True(forOf.IsAwait);
			Assert.IsType<WithStatement>(((WhileStatement)unit.Statements[3]).ChildStatement);
			var sections = ((SwitchStatement)((LabeledStatement)unit.Statements[5]).ChildStatement).Sections;
			// 'case 1' has one label, and 'default' is a section with no labels.
			Assert.Equal(new[] { 1, 0 }, sections.Select(s => s.Labels.Count));
			var methods = ((ClassDeclaration)unit.Statements[7]).Body.Definitions;
			// Each member shows its name, kind and static flag; the computed name
			// [Symbol.iterator] prints through Show as a member access.
			Assert.Equal(new[] { "m:Method:True", "v:PropertyGetter:False", "Symbol.iterator:Method:False" }, methods.Select(d => Show(d.Name) + ":" + d.Kind + ":" + d.IsStatic));
			var declarators = ((VariableDeclaration)unit.Statements[8]).Declarations;
			var arrow = (ArrowFunctionExpression)declarators[0].Initializer;
			Assert.Equal(new[] { "Identifier", "AssignmentPattern" }, arrow.Parameters.Select(p => p.GetType().Name));
			Assert.Equal("(a Multiplication b)", Show(((ReturnStatement)arrow.Body.Statements.Single()).Expression));
			var properties = ((ObjectInitializerExpression)declarators[1].Initializer).Properties;
			// The values are 1, the array, v under the computed key [k], the method m as a
			// FunctionExpression, and shorthand s, whose value is the identifier s.
			Assert.Equal(new[] { "1", "ArrayInitializerExpression", "v", "FunctionExpression", "s" }, properties.Select(p => Show(p.PropertyValue)));
			// The hole in [1, , 2] is not stored, which leaves two initializers.
			Assert.Equal(2, ((ArrayInitializerExpression)properties[1].PropertyValue).Initializers.Count);
		}

		[Fact]
		public void ModulesPatternsAndAsyncFunctionsBuildTheirNodes()
		{
			CompilationUnit unit = ParseWithoutErrors(
				"import def, { a, b as c } from \"m\";\nimport * as ns from './n';\nexport const { p, q: [r] = [] } = o;\nexport { a as b };\nexport default 1;\n" +
				"async function f([a, b], { c }, ...rest) { await g(...rest); }\nconst h = async (x) => x, k = ({ a }) => a;\n" +
				"o = { get v() { return 1; }, ...p };\nt = tag`a${b}`;");

			var import1 = (ImportDeclaration)unit.Statements[0];
			Assert.Equal("m", import1.Source);
			// Default, plain and renamed imports get different specifier types; Local is the local
			// binding, so 'b as c' shows c.
			Assert.Equal(new[] { "ImportDefaultSpecifier:def", "ImportSpecifier:a", "ImportSpecifier:c" }, import1.Specifiers.Select(s => s.GetType().Name + ":" + s.Local.Text));
			Assert.IsType<ImportNamespaceSpecifier>(((ImportDeclaration)unit.Statements[1]).Specifiers.Single());
			var pattern = (ObjectPattern)((VariableDeclaration)((ExportNamedDeclaration)unit.Statements[2]).Declaration).Declarations.Single().Name;
			// p is shorthand and gives an Identifier; q: [r] = [] has a default and gives an
			// AssignmentPattern.
			Assert.Equal(new[] { "Identifier", "AssignmentPattern" }, pattern.Properties.Select(p => p.PropertyValue.GetType().Name));
			Assert.Equal("b", ((ExportNamedDeclaration)unit.Statements[3]).Specifiers.Single().Exported.Text);
			Assert.IsType<ExportDefaultDeclaration>(unit.Statements[4]);
			var function = (FunctionDeclaration)unit.Statements[5];
			Assert.True(function.IsAsync);
			Assert.Equal(new[] { "ArrayPattern", "ObjectPattern", "RestElement" }, function.Parameters.Select(p => p.GetType().Name));
			var arrows = ((VariableDeclaration)unit.Statements[6]).Declarations.Select(d => (ArrowFunctionExpression)d.Initializer).ToList();
			// Only the first arrow is marked async.
			Assert.Equal(new[] { true, false }, arrows.Select(a => a.IsAsync));
			Assert.IsType<ObjectPattern>(arrows[1].Parameters.Single());
			var properties = ((ObjectInitializerExpression)((AssignmentExpression)((ExpressionStatement)unit.Statements[7]).Expression).RightExpression).Properties;
			// The spread ...p is reported with PropertyKind.Initialized, like a plain property.
			Assert.Equal(new[] { PropertyKind.Getter, PropertyKind.Initialized }, properties.Select(p => p.Kind).ToArray());
			var template = (TaggedTemplateExpression)((AssignmentExpression)((ExpressionStatement)unit.Statements[8]).Expression).RightExpression;
			Assert.Equal("tag", Show(template.ChildExpression));
			// The tag is kept apart from the template text, which keeps its backquotes and ${} as
			// written.
			Assert.Equal("`a${b}`", template.TemplateText);
		}

		[Fact]
		public void CodeBlocksSkipANestedLogicalNotAndTheOperandsOfAConditional()
		{
			var language = new SyntaxLanguage("JavaScript");
			language.RegisterService<ILexer>(new JavaScriptLexer());
			language.RegisterParser(new JavaScriptParser(Grammar));
			var document = new CodeDocument("x = !!a ? b : c;") { Language = language };
			var finder = new JavaScriptCodeBlockFinder();

			// From "a" the first block is "!!a", not "!a"; from "b" it is the whole conditional.
			Assert.Equal(new TextRange(4, 7), finder.FindContaining(new TextSnapshotRange(document.CurrentSnapshot, 6, 7)).TextRange);
			// "x = " takes offsets 0 to 3, so the conditional runs from 4 up to the ';' at 15,
			// which it excludes.
			Assert.Equal(new TextRange(4, 15), finder.FindContaining(new TextSnapshotRange(document.CurrentSnapshot, 10, 11)).TextRange);
		}

		[Fact]
		public void OutlinersFoldObjectsArraysClassesAndFunctions()
		{
			// Starts are at the opening bracket and ends at the offset of the closing one: the
			// array runs 6 to 12, the inner object 21 to 28, and the outer object ends at its '}'
			// at 29.
			Assert.Equal(new[] { "Start Document@0", "Start Implementation@6", "End Implementation@12", "Start Document@21", "End Document@28", "End Document@29" },
				Outline(new JsonOutliner(), ParseJson("{\"a\": [1,\n 2],\n \"b\": {\"c\": 3}}")));

			// A body on the next line folds from the end of the line before it.
			Assert.Equal(new[] { "Start class@8", "Start function()@15", "End function()@18", "End class@20", "Start function@34", "Start function()@52", "End function()@55", "End function@59" },
				Outline(new JavaScriptOutliner(), Parse("class A {\n m() {\n }\n}\nfunction f()\n{\n g(function () {\n });\n}")));
		}

		[Fact]
		public void JsonTextParsesIntoObjectArrayAndLiteralNodes()
		{
			IJsonParseData data = ParseJson("{\"a\": [1, -2.5, true, null], \"b\": {\"c\": \"d\"}, \"e\": []}");

			Assert.Empty(data.Errors);
			// Here EndOffset is just past the closing bracket: [1, -2.5, true, null] starts at 6
			// and is 21 characters long, so it ends at 27.
			Assert.Equal("{\"a\": [1, -2.5, true, null]6-27, \"b\": {\"c\": \"d\"}34-44, \"e\": []51-53}0-54", ShowJson(data.Ast));
			var array = (ArrayInitializerExpression)((ObjectInitializerExpression)data.Ast).Properties[0].PropertyValue;
			// -2.5 is a single Number literal in the AST, even though the JSON lexer gives '-' a
			// token of its own.
			Assert.Equal(new[] { "Number", "Number", "Boolean", "Null" }, array.Initializers.Cast<LiteralExpression>().Select(l => l.Kind.ToString()));
			// The array sits two levels below the root, under the property that holds it.
			Assert.Same(data.Ast, array.Parent.Parent);
		}

		[Fact]
		public void BadJsonIsReportedAndTheRestStillParses()
		{
			IJsonParseData data = ParseJson("{\"a\": , \"b\" 2, \"c\": [1, {\"x\": }, 3],\n \"d\": 4");

			Assert.Equal(new[] { "(0,6) Expected a value.", "(0,12) Expected ':'.", "(0,30) Expected a value.", "(1,7) Expected '}'." },
				data.Errors.Select(e => e.PositionRange.StartPosition + " " + e.Description));
			// Missing values come back as null nodes and the missing ':' is passed over, so every
			// property and both nested offsets survive.
			Assert.Equal("{\"a\": null, \"b\": 2, \"c\": [1, {\"x\": null}24-31, 3]20-35, \"d\": 4}0-44", ShowJson(data.Ast));
			// The second top-level value raises one error at 10, where "[4]" starts; the trailing
			// space adds no error.
			Assert.Equal("(0,10) Parsing completed before the end of the input was reached.",
				ParseJson("[1, 2, 3] [4] ").Errors.Select(e => e.PositionRange.StartPosition + " " + e.Description).Single());
		}

	}

}
