/*
 * Loads code snippets from disk for one language. The `Snippet` helper builds XML in the Visual
 * Studio code snippet schema. The test writes three such files into a fresh temporary folder tree,
 * then loads that tree for CSharp. It checks which subfolders and items survive, how shortcut
 * lookup behaves with either flag value, and what a fully reloaded snippet holds. The tree is
 * deleted in `finally`, so a failed assertion still leaves nothing behind.
 */
using System;
using System.IO;
using System.Linq;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using Xunit;

namespace QuaneniaSoftware.Tests.SyntaxEditor
{

	public class CodeSnippetTests
	{

		/// <summary>
		/// `types` is raw XML placed inside the Header, or empty for none. Every snippet built here
		/// declares one literal and one non-editable object, imports System.Linq, and has the same
		/// code text.
		/// </summary>
		private static string Snippet(string shortcut, string language, string kind, string types)
		{
			return "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n"
				+ "<CodeSnippets xmlns=\"http://schemas.microsoft.com/VisualStudio/2005/CodeSnippet\">\n"
				+ "  <CodeSnippet Format=\"1.0.0\">\n"
				+ "    <Header><Title>" + shortcut + " snippet</Title><Shortcut>" + shortcut + "</Shortcut><Author>Tester</Author>" + types + "</Header>\n"
				+ "    <Snippet>\n"
				+ "      <Declarations>\n"
				+ "        <Literal><ID>name</ID><Default>value</Default><ToolTip>The name</ToolTip></Literal>\n"
				+ "        <Object Editable=\"false\"><ID>list</ID><Type>System.Collections.IList</Type><Default>items</Default></Object>\n"
				+ "      </Declarations>\n"
				+ "      <Imports><Import><Namespace>System.Linq</Namespace></Import></Imports>\n"
				+ "      <Code Language=\"" + language + "\" Kind=\"" + kind + "\"><![CDATA[int $name$ = $list$.Count;$end$]]></Code>\n"
				+ "    </Snippet>\n"
				+ "  </CodeSnippet>\n"
				+ "</CodeSnippets>\n";
		}

		[Fact]
		public void FolderLoadsTheSnippetsOfALanguageAndFindsOneByShortcut()
		{
			// A new Guid in the folder name keeps repeated or parallel runs from sharing files.
			string root = Path.Combine(Path.GetTempPath(), "QuaneniaSnippets" + Guid.NewGuid().ToString("N"));
			try
			{
				Directory.CreateDirectory(Path.Combine(root, "Loops"));
				Directory.CreateDirectory(Path.Combine(root, "VisualBasicOnly"));
				File.WriteAllText(Path.Combine(root, "count.snippet"), Snippet("count", "CSharp", "method body", ""));
				// The Loops file gives its language as "csharp" and is still loaded for "CSharp",
				// so the language match ignores case.
				File.WriteAllText(Path.Combine(root, "Loops", "each.snippet"), Snippet("each", "csharp", "type decl",
					"<SnippetTypes><SnippetType>SurroundsWith</SnippetType></SnippetTypes>"));
				File.WriteAllText(Path.Combine(root, "VisualBasicOnly", "vb.snippet"), Snippet("vbcount", "VB", "method body", ""));

				ICodeSnippetFolder folder = CodeSnippetFolder.LoadFrom(root, "CSharp");

				// The Visual Basic folder holds nothing in the language, so it is left out.
				Assert.Equal(new[] { "Loops" }, folder.Folders.Select(x => x.Name));
				// Only `count` sits in the root itself; `each` is reached through the Loops
				// subfolder.
				Assert.Single(folder.Items);
				Assert.Null(folder.FindItemByShortcut("vbcount", false));
				ICodeSnippetMetadata each = folder.FindItemByShortcut("EACH", false);
				Assert.Equal("each snippet", each.Title);
				Assert.Equal(CodeSnippetTypes.SurroundsWith, each.SnippetTypes);
				Assert.Equal(CodeSnippetKind.TypeDeclaration, each.CodeKind);
				// With the flag true, "EACH" finds nothing here, while "count" is found at the
				// root with the same flag.
				Assert.Null(folder.FindItemByShortcut("EACH", true));

				// The metadata reloads the whole snippet from its file.
				ICodeSnippet count = folder.FindItemByShortcut("count", true).GetCodeSnippet();
				Assert.Equal("int $name$ = $list$.Count;$end$", count.CodeText);
				// `count` lists no SnippetTypes element and loads as Expansion plus SurroundsWith.
				// Its "method body" kind maps to MemberBody, as "type decl" mapped to
				// TypeDeclaration.
				Assert.Equal(CodeSnippetTypes.Expansion | CodeSnippetTypes.SurroundsWith, count.SnippetTypes);
				Assert.Equal(CodeSnippetKind.MemberBody, count.CodeKind);
				Assert.Equal("Tester", count.Author);
				Assert.Equal(new[] { "System.Linq" }, count.ImportedNamespaces);
				// Declarations keep their file order: the literal first, then the object.
				var literal = Assert.IsAssignableFrom<ICodeSnippetLiteralDeclaration>(count.Declarations[0]);
				Assert.Equal("value", literal.DefaultText);
				var list = Assert.IsAssignableFrom<ICodeSnippetObjectDeclaration>(count.Declarations[1]);
				Assert.Equal("System.Collections.IList", list.Type);
				Assert.False(list.IsEditable);
			}
			finally
			{
				Directory.Delete(root, true);
			}
		}

	}

}
