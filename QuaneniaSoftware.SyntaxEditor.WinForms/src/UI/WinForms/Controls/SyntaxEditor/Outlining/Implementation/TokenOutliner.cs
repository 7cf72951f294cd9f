using System;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining.Implementation {
	/// <summary>
	/// Represents an outliner that uses tokens to produce the outlining nodes.
	/// </summary>
	/// <typeparam name="TOutliningSource">The type of <see cref="TokenOutliningSourceBase"/> to use.</typeparam>
	/// <remarks>To use this type of outliner you will need to create a <see cref="TokenOutliningSourceBase"/>
	/// derivative that implements the <see cref="TokenOutliningSourceBase.GetNodeActionForToken"/> method define
	/// below.
	/// </remarks>
	public class TokenOutliner<TOutliningSource> : IOutliner where TOutliningSource : TokenOutliningSourceBase {
		/// <summary>
		/// Initializes a new instance of the <see cref="TokenOutliner&lt;TOutliningSource&gt;"/> class.
		/// </summary>
		public TokenOutliner() {
			// This will throw an exception if the type specified by TOutliningSource does not have the expected
			//	constructor of signature (ITextSnapshot)
			int constructorCount = 0;
			try {

				// Fails fast at construction: TOutliningSource needs a public instance constructor
				// with one parameter whose type is ITextSnapshot or assignable to it. Otherwise an
				// ArgumentException naming the type is thrown here instead of in
				// GetOutliningSource.
				System.Reflection.ConstructorInfo[] constructorList = typeof(TOutliningSource).GetConstructors(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
				if (constructorList != null) {
					for (int i = 0; i < constructorList.Length; i++) {

						// Check the constructor arguments for one ITextSnapshot argument
						System.Reflection.ParameterInfo[] parameterList = constructorList[i].GetParameters();
						if ((parameterList != null) && (parameterList.Length == 1)) {
							if (typeof(QuaneniaSoftware.Text.ITextSnapshot).IsAssignableFrom(parameterList[0].ParameterType))
								constructorCount++;
						}
					}
				}
			}
			catch (Exception ex) {
				// Reflection failures are wrapped so callers see ArgumentException with the
				// original as inner exception.
				throw new ArgumentException(String.Format(System.Globalization.CultureInfo.CurrentCulture, Products.SyntaxEditor.SR.GetString(Products.SyntaxEditor.SRName.ExOutliningSourceConstructorNotFound), typeof(TOutliningSource).FullName), ex);
			}

			if (constructorCount == 0)
				throw new ArgumentException(String.Format(System.Globalization.CultureInfo.CurrentCulture, Products.SyntaxEditor.SR.GetString(Products.SyntaxEditor.SRName.ExOutliningSourceConstructorUnableToLoad), typeof(TOutliningSource).FullName));
		}

		#region IOutliner Members

		/// <summary>
		/// Gets the outlining source for the specified text version.
		/// </summary>
		/// <param name="snapshot">The source snapshot.</param>
		/// <returns>
		/// The outlining source for the current text version.
		/// </returns>
		public IOutliningSource GetOutliningSource(QuaneniaSoftware.Text.ITextSnapshot snapshot) {
			// Repeats the constructor scan and invokes the first match with the snapshot. A new
			// source instance is created on every call.
			System.Reflection.ConstructorInfo[] constructorList = typeof(TOutliningSource).GetConstructors(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
			if (constructorList != null) {
				for (int i = 0; i < constructorList.Length; i++) {

					// Check the constructor arguments for one ITextSnapshot argument
					System.Reflection.ParameterInfo[] parameterList = constructorList[i].GetParameters();
					if ((parameterList != null) && (parameterList.Length == 1)) {
						if (typeof(QuaneniaSoftware.Text.ITextSnapshot).IsAssignableFrom(parameterList[0].ParameterType))
							return (constructorList[i].Invoke(new object[] { snapshot }) as IOutliningSource);
					}
				}
			}

			// Reached only if no one-parameter snapshot constructor exists, which the constructor
			// check rejects for this type.
			return null;
		}

		/// <summary>
		/// Gets the event that triggers automatic outlining to be performed.
		/// </summary>
		/// <value>The event that triggers automatic outlining to be performed.</value>
		public AutomaticOutliningUpdateTrigger UpdateTrigger {
			get {
				// Always TextChanged; this outliner offers no other trigger.
				return AutomaticOutliningUpdateTrigger.TextChanged;
			}
		}

		#endregion
	}
}
