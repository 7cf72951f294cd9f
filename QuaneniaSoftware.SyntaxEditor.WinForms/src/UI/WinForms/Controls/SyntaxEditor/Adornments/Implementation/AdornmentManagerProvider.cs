namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;

using System;
using System.Globalization;
using System.Reflection;
using QuaneniaSoftware.Products.SyntaxEditor;
using QuaneniaSoftware.Text.Utility;

/// <summary>
/// Provides a <see cref="IAdornmentManagerProvider"/> that creates an adornment manager of a specific type.
/// </summary>
/// <typeparam name="TManager">The type of the adornment manager to provide.</typeparam>
public class AdornmentManagerProvider<TManager> : IAdornmentManagerProvider
	where TManager : IAdornmentManager
{
	/// <summary>
	/// A null key makes the provider build a new manager on every call; any other value keeps one
	/// manager per view under that key.
	/// </summary>
	private object singletonKey;

	/// <summary>
	/// Initializes a new instance of the <see cref="AdornmentManagerProvider{TManager}"/> class.
	/// </summary>
	public AdornmentManagerProvider()
		: this(null)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="AdornmentManagerProvider{TManager}"/> class.
	/// </summary>
	/// <param name="singletonKey">The object key that identifies the manager.</param>
	public AdornmentManagerProvider(object singletonKey)
	{
		this.singletonKey = singletonKey;
		// The constructor counts public constructors that take exactly one parameter of a view
		// type, and it fails at once if there are none, so a bad manager type is caught when the
		// provider is built instead of at first use.
		int viewConstructorCount = 0;
		try
		{
			ConstructorInfo[] constructors = typeof(TManager).GetConstructors(BindingFlags.Instance | BindingFlags.Public);
			if (constructors != null)
			{
				ConstructorInfo[] array = constructors;
				for (int i = 0; i < array.Length; i++)
				{
					ParameterInfo[] parameters = array[i].GetParameters();
					while (parameters != null)
					{
						if (parameters.Length != 1)
						{
							break;
						}
						if (typeof(ITextView).IsAssignableFrom(parameters[0].ParameterType))
						{
							viewConstructorCount++;
						}
						break;
					}
				}
			}
		}
		catch (Exception ex)
		{
			throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, SR.GetString(SRName.ExAdornmentManagerConstructorUnableToLoad), typeof(TManager).FullName), ex);
		}
		while (viewConstructorCount == 0)
		{
			throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, SR.GetString(SRName.ExAdornmentManagerConstructorNotFound), typeof(TManager).FullName));
		}
	}

	/// <summary>
	/// Gets an instance of the adornment manager.
	/// </summary>
	/// <param name="view">An object implementing <see cref="ITextView"/>.</param>
	/// <returns>
	/// An instance of the adornment manager.
	/// </returns>
	public IAdornmentManager GetAdornmentManager(ITextView view)
	{
		AdornmentManagerProvider<TManager>.ViewClosure viewClosure = new AdornmentManagerProvider<TManager>.ViewClosure();
		viewClosure.view = view;
		if (viewClosure.view != null)
		{
			ConstructorInfo[] constructors = typeof(TManager).GetConstructors(BindingFlags.Instance | BindingFlags.Public);
			if (constructors != null)
			{
				ConstructorInfo[] array = constructors;
				for (int i = 0; i < array.Length; i++)
				{
					AdornmentManagerProvider<TManager>.ConstructorClosure constructorClosure = new AdornmentManagerProvider<TManager>.ConstructorClosure();
					constructorClosure.viewClosure = viewClosure;
					constructorClosure.constructor = array[i];
					ParameterInfo[] parameters = constructorClosure.constructor.GetParameters();
					while (parameters != null)
					{
						if (parameters.Length != 1)
						{
							break;
						}
						// The view's actual runtime type must fit the parameter, so a constructor
						// that wants a narrower view is skipped for a view that does not match it.
						if (parameters[0].ParameterType.IsAssignableFrom(constructorClosure.viewClosure.view.GetType()))
						{
							if (this.singletonKey == null)
							{
								// The result of the first matching constructor in reflection order
								// is returned.
								return constructorClosure.constructor.Invoke(new object[] { constructorClosure.viewClosure.view }) as IAdornmentManager;
							}
							// The factory runs only when no manager is stored under the key yet.
							return constructorClosure.viewClosure.view.Properties.GetOrCreateSingleton<IAdornmentManager>(this.singletonKey, new PropertyDictionary.Creator<IAdornmentManager>(constructorClosure.CreateManager));
						}
						break;
					}
				}
			}
		}
		// A null view, or no constructor that fits the view, gives null instead of an exception.
		return null;
	}

	private sealed class ViewClosure
	{
		public ITextView view;
	}

	private sealed class ConstructorClosure
	{
		public ConstructorInfo constructor;
		public AdornmentManagerProvider<TManager>.ViewClosure viewClosure;

		internal IAdornmentManager CreateManager()
		{
			return this.constructor.Invoke(new object[] { this.viewClosure.view }) as IAdornmentManager;
		}
	}
}
