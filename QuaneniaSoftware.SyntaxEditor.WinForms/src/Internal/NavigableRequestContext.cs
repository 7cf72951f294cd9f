using System;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;

namespace QuaneniaSoftware.Internal {

	/// <summary>Represents the request context for all navigation requests.</summary>
	/// <remarks>
	///   <para>This class represents <see cref="INavigableRequestContext" />.</para>
	/// </remarks>
	internal class NavigableRequestContext : INavigableRequestContext, IKeyedObject {

		private string key;

		/// <summary>Initializes a new instance of the <see cref="NavigableRequestContext" /> class.</summary>
		/// <param name="key">The key that uniquely identifies the navigable symbol provider that created this context.</param>
		/// <exception cref="ArgumentNullException">
		///   <para>The <paramref name="key" /> is a null reference.</para>
		/// </exception>
		public NavigableRequestContext(string key) {
			// Null is rejected; an empty key is accepted, unlike ParameterInfoProviderBase.
			if (key == null)
				throw new ArgumentNullException("key");

			// The key has a private setter, so it stays fixed for the life of the context.
			this.Key = key;
		}

		/// <summary>Gets the key that serves as a unique identifier of the object within a collection.</summary>
		/// <returns>The key that serves as a unique identifier of the object within a collection.</returns>
		public string Key {
			get => key;
			private set => key = value;
		}
	}
}
