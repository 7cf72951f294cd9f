namespace QuaneniaSoftware.Text.Tagging.Implementation;

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Tagger")]

/// <summary>
/// Provides the base implementation for a custom tagger provider.
/// </summary>
public abstract class TaggerProviderBase<TTagger>
	where TTagger : class {
	/// <summary>
	/// Gets the <see cref="ITag"/> types that are able to be provided by the tagger.
	/// </summary>
	public IEnumerable<Type> TagTypes {
		get {
			List<Type> result = [];

			// Go through all interfaces looking for ITagger<T>
			foreach (Type interfaceType in typeof(TTagger).GetInterfaces()) {
				// The interface is matched by name and namespace. A tagger implementing ITagger
				// for two tag types yields both types.
				if (interfaceType.IsGenericType && (interfaceType.Name == "ITagger`1") && (interfaceType.Namespace == "QuaneniaSoftware.Text.Tagging")) {
					Type[]? arguments = interfaceType.GetGenericArguments();
					if ((arguments != null) && (arguments.Length == 1)) {
						Type t = arguments[0];
						if (typeof(ITag).IsAssignableFrom(t))
							result.Add(t);
					}
				}
			}

			// A new list is built on each call. It is empty when TTagger implements no matching
			// interface.
			return result;
		}
	}
}
