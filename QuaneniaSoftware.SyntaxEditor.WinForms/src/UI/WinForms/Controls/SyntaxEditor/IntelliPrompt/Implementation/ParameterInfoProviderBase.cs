using System;
using System.Collections.Generic;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation {

	/// <summary>Provides the base implementation of the <see cref="IParameterInfoProvider" /> interface.</summary>
	public abstract class ParameterInfoProviderBase : IParameterInfoProvider, IOrderable, IKeyedObject {
		
		/// <summary>
		/// Derived classes supply RequestSession; the key is fixed at construction.
		/// </summary>
		private string key;
		private IEnumerable<Ordering> orderings;

		/// <summary>Returns a value indicating whether a session is requested based on the current editor view's state.</summary>
		/// <param name="view">The current <see cref="IEditorView" /> object on which to operate.</param>
		/// <returns>True if a session should occur as a result of the current editor view's state; otherwise, false.</returns>
		public abstract bool RequestSession(IEditorView view);
		
		/// <summary>Initializes a new instance of the <see cref="ParameterInfoProviderBase" /> class.</summary>
		/// <param name="key">The key that uniquely identifies this provider in the <see cref="IParameterInfoProviderCollection" />.</param>
		/// <exception cref="ArgumentNullException">
		///   <para>The <paramref name="key" /> is a null reference.</para>
		/// </exception>
		protected ParameterInfoProviderBase(string key)
			: this(key, null) {
		}

		/// <summary>Initializes a new instance of the <see cref="ParameterInfoProviderBase" /> class.</summary>
		/// <param name="key">The key that uniquely identifies this provider in the <see cref="IParameterInfoProviderCollection" />.</param>
		/// <param name="orderings">An optional collection of <see cref="Ordering" />(s) that indicate how this instance should be ordered relative to other instances.</param>
		/// <exception cref="ArgumentNullException">
		///   <para>The <paramref name="key" /> is a null reference.</para>
		/// </exception>
		protected ParameterInfoProviderBase(string key, params Ordering[] orderings) {
			// An empty key is also rejected, reported with the same ArgumentNullException.
			if (string.IsNullOrEmpty(key))
				throw new ArgumentNullException("key");

			this.Key = key;
			// The params array is stored as given, not copied. Orderings is null when the
			// one-argument constructor is used, so readers must allow for null.
			this.Orderings = orderings;
		}
		
		#region Key

		/// <summary>Gets the key that serves as a unique identifier of the object within a collection.</summary>
		/// <returns>The key that serves as a unique identifier of the object within a collection.</returns>
		public string Key {
			get => key;
			private set => key = value;
		}
		
		#endregion
		#region Orderings

		/// <summary>Gets a collection of <see cref="Ordering" /> objects that indicate how this instance should be ordered relative to other instances.</summary>
		/// <returns>A collection of <see cref="Ordering" /> objects that indicate how this instance should be ordered relative to other instances.</returns>
		public IEnumerable<Ordering> Orderings {
			get => orderings;
			private set => orderings = value;
		}
		
		#endregion

	}

}
