/*
 * Holds designer type names as string constants in two forms: assembly-qualified names, and plain
 * names made of namespace and type only.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace QuaneniaSoftware.Products.SyntaxEditor {
	public static class DesignerTypeNames
	{
		/// <summary>
		/// Each value names the type, then its assembly with version, culture and public key token,
		/// so it can be resolved to that exact assembly.
		/// </summary>
		public static class AssemblyQualified
		{
			public const string DocumentTextEditor = "QuaneniaSoftware.Products.SyntaxEditor.Design.Editors.DocumentTextEditor, QuaneniaSoftware.SyntaxEditor.WinForms.DesignTools.Server, Version=25.1.1.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763";

			public const string SyntaxEditorDesigner = "QuaneniaSoftware.Products.SyntaxEditor.Design.Designers.SyntaxEditorDesigner, QuaneniaSoftware.SyntaxEditor.WinForms.DesignTools.Server, Version=25.1.1.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763";
		}

		/// <summary>
		/// Same types as the nested class, without the assembly part.
		/// </summary>
		public const string DocumentTextEditor = "QuaneniaSoftware.Products.SyntaxEditor.Design.Editors.DocumentTextEditor";

		public const string SyntaxEditorDesigner = "QuaneniaSoftware.Products.SyntaxEditor.Design.Designers.SyntaxEditorDesigner";
	}
}
