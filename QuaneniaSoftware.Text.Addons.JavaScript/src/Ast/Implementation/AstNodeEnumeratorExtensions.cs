using System.Collections.Generic;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {
	/// <summary>
	/// Lets a node's generated <c>GetChildrenEnumerator</c> code read the base node's child enumerator with <c>foreach</c>.
	/// </summary>
	internal static class AstNodeEnumeratorExtensions {
		/// <summary>
		/// Returns the enumerator itself, so that <c>foreach</c> walks it.
		/// </summary>
		/// <param name="enumerator">The enumerator to walk.</param>
		/// <returns>The same enumerator.</returns>
		public static IEnumerator<T> GetEnumerator<T>(this IEnumerator<T> enumerator) => enumerator;
	}
}
