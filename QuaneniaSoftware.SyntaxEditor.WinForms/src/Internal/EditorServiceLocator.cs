using System;
using System.Collections;
using System.Collections.Generic;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Locates and caches services for a syntax editor.
/// </summary>
internal class EditorServiceLocator
{
	private ISyntaxLanguage? cachedLanguage;

	/// <summary>
	/// Keyed by service type; each value is the List&lt;TService&gt; built for that type, so a
	/// lookup casts it back to that list type.
	/// </summary>
	private Dictionary<Type, IEnumerable> cachedServices;

	/// <summary>
	/// Per-view lists are kept apart from the editor-wide ones because a view can itself be one of
	/// the services found.
	/// </summary>
	private Dictionary<ITextView, Dictionary<Type, IEnumerable>> cachedViewServices;

	private SyntaxEditor syntaxEditor;

	/// <summary>
	/// Unlike the cached lists, these lists are stored unsorted, in discovery order.
	/// </summary>
	private Dictionary<Type, IEnumerable> uncachedServices;

	private Dictionary<ITextView, Dictionary<Type, IEnumerable>> uncachedViewServices;

	private static EditorServiceLocator? instance;

	/// <summary>
	/// Initializes a new instance of the <see cref="T:QuaneniaSoftware.Internal.EditorServiceLocator" /> class.
	/// </summary>
	/// <param name="syntaxEditor">The syntax editor.</param>
	/// <exception cref="T:System.ArgumentNullException">The syntax editor.</exception>
	public EditorServiceLocator(SyntaxEditor syntaxEditor)
	{
		RuntimeInitializer.Initialize();
		cachedServices = new Dictionary<Type, IEnumerable>();
		cachedViewServices = new Dictionary<ITextView, Dictionary<Type, IEnumerable>>();
		uncachedServices = new Dictionary<Type, IEnumerable>();
		uncachedViewServices = new Dictionary<ITextView, Dictionary<Type, IEnumerable>>();
		if (syntaxEditor == null)
		{
			// The editor is stored only after the dictionaries exist, so a null argument throws
			// before any field refers to it.
			throw new ArgumentNullException(EncodedStrings.Get(27710));
		}
		this.syntaxEditor = syntaxEditor;
	}

	/// <summary>
	/// Tries to locate a service sequentially by querying the language and all of its service types.
	/// </summary>
	/// <typeparam name="TService">The service type.</typeparam>
	/// <param name="services">The located services.</param>
	/// <param name="language">The source language.</param>
	private static void AddLanguageServices<TService>(List<TService> services, ISyntaxLanguage? language) where TService : class
	{
		if (language != null)
		{
			// The direct lookup goes first so the service registered under TService leads the
			// list; the loop below skips that type and avoids duplicates.
			TService service = language.GetService<TService>();
			if (service != null)
			{
				services.Add(service);
			}
			// The service type set is enumerated under the language's sync root so it cannot
			// change during the loop.
			lock (language.SyncRoot)
			{
				foreach (object allServiceType in language.GetAllServiceTypes())
				{
					if ((allServiceType as Type) != typeof(TService))
					{
						service = language.GetService(allServiceType) as TService;
						if (service != null && !services.Contains(service))
						{
							services.Add(service);
						}
					}
				}
				return;
			}
		}
	}

	/// <summary>
	/// Tries to locate a service sequentially by querying the editor, open intellisense sessions, and the editor document's outlining manager.
	/// </summary>
	/// <typeparam name="TService">The type of the service to locate.</typeparam>
	/// <param name="services">The located services.</param>
	private void AddEditorServices<TService>(List<TService> services) where TService : class
	{
		// The editor itself is the first service, so with no sorting it comes before session, view
		// and language services.
		TService service = syntaxEditor as TService;
		if (service != null)
		{
			services.Add(service);
		}
		IIntelliPromptManager intelliPrompt = syntaxEditor.IntelliPrompt;
		if (intelliPrompt != null)
		{
			IIntelliPromptSessionCollection sessions = intelliPrompt.Sessions;
			if (sessions != null)
			{
				// Sessions are walked from last to first, so the most recently added open session
				// contributes first.
				for (int index = ((ICollection<IIntelliPromptSession>)sessions).Count - 1; index >= 0; index--)
				{
					IIntelliPromptSession session = ((IList<IIntelliPromptSession>)sessions)[index];
					if (session == null || !session.IsOpen)
					{
						continue;
					}
					service = session.GetService<TService>();
					if (service != null)
					{
						services.Add(service);
					}
					lock (session.SyncRoot)
					{
						foreach (object allServiceType in session.GetAllServiceTypes())
						{
							if ((allServiceType as Type) != typeof(TService))
							{
								service = session.GetService(allServiceType) as TService;
								if (service != null && !services.Contains(service))
								{
									services.Add(service);
								}
							}
						}
						continue;
					}
				}
			}
		}
		IEditorDocument document = syntaxEditor.Document;
		if (document != null)
		{
			service = document.OutliningManager as TService;
			if (service != null)
			{
				services.Add(service);
			}
		}
	}

	/// <summary>
	/// Tries to locate a service by querying the view.
	/// </summary>
	/// <typeparam name="TService">The type of the service to locate.</typeparam>
	/// <param name="services">The located services.</param>
	/// <param name="view">The <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextView" />.</param>
	private static void AddViewServices<TService>(List<TService> services, ITextView? view) where TService : class
	{
		if (view != null)
		{
			TService service = view as TService;
			if (service != null)
			{
				services.Add(service);
			}
		}
	}

	/// <summary>
	/// Locates the specified service.
	/// </summary>
	/// <typeparam name="TService">The type of the service to locate.</typeparam>
	/// <param name="useCache">Whether to use a service cache, which is significantly faster than a lookup, but the cache needs to be synchronized with changes.</param>
	/// <param name="view">The <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextView" />.</param>
	/// <param name="language">The language.</param>
	/// <returns>The services that were located.</returns>
	private IEnumerable<TService> LocateServices<TService>(bool useCache, ITextView? view, ISyntaxLanguage? language) where TService : class
	{
		// Any change of language between calls drops every cached list, so no list from an earlier
		// language is handed out.
		if (cachedLanguage != language)
		{
			ResetCache();
		}
		// With a view, the editor-wide dictionary is replaced by that view's own dictionary,
		// created on first use.
		Dictionary<Type, IEnumerable> dictionary = (useCache ? cachedServices : uncachedServices);
		if (view != null)
		{
			if (useCache)
			{
				if (!cachedViewServices.TryGetValue(view, out dictionary))
				{
					dictionary = new Dictionary<Type, IEnumerable>();
					cachedViewServices[view] = dictionary;
				}
			}
			else if (!uncachedViewServices.TryGetValue(view, out dictionary))
			{
				dictionary = new Dictionary<Type, IEnumerable>();
				uncachedViewServices[view] = dictionary;
			}
		}
		List<TService> list = null;
		Type typeFromHandle = typeof(TService);
		if (!dictionary.TryGetValue(typeFromHandle, out var value))
		{
			// The language is recorded only when a list is built; a cache hit leaves it as it was.
			cachedLanguage = language;
			list = new List<TService>();
			AddEditorServices<TService>(list);
			if (view != null)
			{
				AddViewServices<TService>(list, view);
			}
			AddLanguageServices<TService>(list, language);
			if (useCache)
			{
				// Only cached lists are sorted, so the sorting cost is paid once per type.
				list = SortServices<TService>(list);
			}
			// An empty list is stored too, so a type with no services is not looked up again until
			// the cache is reset.
			dictionary[typeFromHandle] = list;
		}
		else
		{
			list = value as List<TService>;
		}
		return list;
	}

	/// <summary>
	/// Occurs when a cached service is added or removed.
	/// </summary>
	/// <param name="sender">The event sender.</param>
	/// <param name="e">An <see cref="T:QuaneniaSoftware.Text.Utility.CollectionChangeEventArgs`1" /> that initiated the event.</param>
	private void OnLanguageServiceChanged(object sender, CollectionChangeEventArgs<object> e)
	{
		// Any add or remove on the attached language clears everything, since any list may hold
		// the changed service.
		ResetCache();
	}

	/// <summary>
	/// Sorts the specified list of services based on their order.
	/// </summary>
	/// <typeparam name="TService">The service type.</typeparam>
	/// <param name="services">A list of services.</param>
	/// <returns>An ordered list of services.</returns>
	private List<TService> SortServices<TService>(List<TService> services)
	{
		// Puts IntelliPrompt sessions ahead of all other services and treats any two non-sessions
		// as equal.
		Comparison<TService> comparison = delegate(TService left, TService right)
		{
			if (left is IIntelliPromptSession)
			{
				return (!(right is IIntelliPromptSession)) ? (-1) : 0;
			}
			return (right is IIntelliPromptSession) ? 1 : 0;
		};
		// Second comparison, used to order sessions among themselves; see CompareSessions.
		Comparison<TService> sessionComparison = CompareSessions;
		return new List<TService>(OrderableHelper.Sort<TService>(services, comparison, sessionComparison));
	}

	/// <summary>
	/// Attaches to the service change events of the language and resets the cache.
	/// </summary>
	/// <param name="language">The language.</param>
	public void AttachLanguage(ISyntaxLanguage? language)
	{
		// Each attach adds one more handler; a matching DetachLanguage removes it.
		if (language != null)
		{
			((IServiceLocator)language).ServiceAdded += OnLanguageServiceChanged;
			((IServiceLocator)language).ServiceRemoved += OnLanguageServiceChanged;
		}
		// The cache is reset even for a null language, so later lookups run against the new state.
		ResetCache();
	}

	/// <summary>
	/// Detaches from the service change events of the language and resets the cache.
	/// </summary>
	/// <param name="language">The language.</param>
	public void DetachLanguage(ISyntaxLanguage? language)
	{
		if (language == null)
		{
			ResetCache();
			return;
		}
		((IServiceLocator)language).ServiceAdded -= OnLanguageServiceChanged;
		((IServiceLocator)language).ServiceRemoved -= OnLanguageServiceChanged;
		ResetCache();
	}

	/// <summary>
	/// Resets the cache of provided services.
	/// </summary>
	public void ResetCache()
	{
		cachedLanguage = null;
		cachedServices.Clear();
		// All four stores are cleared together, so no per-view list outlives the editor-wide ones.
		uncachedViewServices.Clear();
		cachedViewServices.Clear();
		uncachedServices.Clear();
	}

	/// <summary>
	/// Locates the specified service.
	/// </summary>
	/// <typeparam name="TService">The type of the service to locate.</typeparam>
	/// <param name="useCache">Whether to use a service cache, which is significantly faster than a lookup, but the cache needs to be synchronized with changes.</param>
	/// <param name="view">The optional <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextView" />.</param>
	/// <returns>The services that were located.</returns>
	public IEnumerable<TService> GetServices<TService>(bool useCache, ITextView? view = null) where TService : class
	{
		// The language always comes from the current document, so swapping the document language
		// leads to a cache reset on the next call.
		ISyntaxLanguage? language = ((syntaxEditor.Document != null) ? syntaxEditor.Document.Language : null);
		return LocateServices<TService>(useCache, view, language);
	}

	/// <summary>
	/// Notifies all views that the language has been attached.
	/// </summary>
	/// <param name="language">The language.</param>
	public void NotifyLanguageAttached(ISyntaxLanguage? language)
	{
		// With no document there are no views to notify, and no services are looked up.
		IEditorDocument document = syntaxEditor.Document;
		if (document == null)
		{
			return;
		}
		// The language is passed explicitly rather than read from the document, so the lookup can
		// use a language that is not yet current.
		IEnumerable<IAdornmentManagerProvider> adornmentManagerProviders = LocateServices<IAdornmentManagerProvider>(useCache: true, null, language);
		IEnumerable<ITextViewLifecycleEventSink> lifecycleEventSinks = LocateServices<ITextViewLifecycleEventSink>(useCache: true, null, language);
		foreach (EditorView editorView in document.EditorViews)
		{
			foreach (IAdornmentManagerProvider provider in adornmentManagerProviders)
			{
				// The return value is ignored; the call is made so each view has an adornment
				// manager.
				provider.GetAdornmentManager(editorView);
			}
			foreach (ITextViewLifecycleEventSink sink in lifecycleEventSinks)
			{
				sink.NotifyViewAttached(editorView);
			}
		}
	}

	/// <summary>
	/// Notifies that the language has been removed.
	/// </summary>
	/// <param name="language">The language.</param>
	public void NotifyLanguageDetached(ISyntaxLanguage? language)
	{
		IEditorDocument document = syntaxEditor.Document;
		if (document == null)
		{
			return;
		}
		// Uses the language that is going away, so its sinks hear about each view being detached.
		IEnumerable<ITextViewLifecycleEventSink> lifecycleEventSinks = LocateServices<ITextViewLifecycleEventSink>(useCache: true, null, language);
		foreach (EditorView editorView in document.EditorViews)
		{
			foreach (ITextViewLifecycleEventSink sink in lifecycleEventSinks)
			{
				sink.NotifyViewDetached(editorView);
			}
		}
	}

	/// <summary>
	/// Notifies that a view has been attached.
	/// </summary>
	/// <param name="view">The text view.</param>
	public void NotifyViewAttached(ITextView view)
	{
		if (syntaxEditor.Document == null)
		{
			return;
		}
		foreach (IAdornmentManagerProvider provider in GetServices<IAdornmentManagerProvider>(useCache: true))
		{
			provider.GetAdornmentManager(view);
		}
		foreach (ITextViewLifecycleEventSink sink in GetServices<ITextViewLifecycleEventSink>(useCache: true))
		{
			sink.NotifyViewAttached(view);
		}
	}

	/// <summary>
	/// Notifies that a view has been detached.
	/// </summary>
	/// <param name="view">The text view.</param>
	public void NotifyViewDetached(ITextView view)
	{
		// The view's lists are removed before the early return, so they are dropped even when
		// there is no document.
		cachedViewServices.Remove(view);
		uncachedViewServices.Remove(view);
		if (syntaxEditor.Document == null)
		{
			return;
		}
		foreach (ITextViewLifecycleEventSink item in GetServices<ITextViewLifecycleEventSink>(useCache: true))
		{
			item.NotifyViewDetached(view);
		}
	}

	/// <summary>
	/// Compares two <typeparamref name="TService" /> instances in order to sort them.
	/// </summary>
	/// <typeparam name="TService">The service type.</typeparam>
	/// <param name="left">The left instance.</param>
	/// <param name="right">The right instance.</param>
	/// <returns>
	/// The comparison of the session indexes of the right and left instances, so that later sessions come first;
	/// <b>0</b> if either instance is not an open session.
	/// </returns>
	private int CompareSessions<TService>(TService left, TService right)
	{
		IIntelliPromptManager intelliPrompt = syntaxEditor.IntelliPrompt;
		if (intelliPrompt != null)
		{
			IIntelliPromptSessionCollection sessions = intelliPrompt.Sessions;
			if (sessions != null && ((ICollection<IIntelliPromptSession>)sessions).Count > 0)
			{
				IIntelliPromptSession leftSession = left as IIntelliPromptSession;
				IIntelliPromptSession rightSession = right as IIntelliPromptSession;
				if (leftSession != null && rightSession != null)
				{
					int leftIndex = ((IList<IIntelliPromptSession>)sessions).IndexOf(leftSession);
					int rightIndex = ((IList<IIntelliPromptSession>)sessions).IndexOf(rightSession);
					if (leftIndex != -1 && rightIndex != -1)
					{
						// Arguments are swapped, so a session at a higher index sorts first; for
						// example indexes 0 and 2 give 2 first.
						return rightIndex.CompareTo(leftIndex);
					}
				}
			}
		}
		// Non-sessions, or sessions not in the collection, compare equal and keep their relative
		// order.
		return 0;
	}

	internal static bool HasNoInstance()
	{
		return instance == null;
	}

	internal static EditorServiceLocator GetInstance()
	{
		return instance;
	}
}
