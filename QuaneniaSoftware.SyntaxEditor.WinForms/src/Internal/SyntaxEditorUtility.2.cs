/*
 * Gathers, for a requested service type, every object that implements it from the editor, its open
 * IntelliPrompt sessions, the document's outlining manager, an optional view and the document
 * language, and caches each list by type. GetCachedServices is the central path: it picks one of
 * two cache families, each with an editor-wide dictionary and per-view dictionaries, builds the
 * list on a miss and stores it. A change of language, a language ServiceAdded or ServiceRemoved
 * event, or adding or removing handlers clears every cache. The Notify methods use these lists to
 * send attach and detach calls to each view.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;
using System;
using System.Collections;
using System.Collections.Generic;

#nullable enable
namespace QuaneniaSoftware.Internal;

/// <summary>Represents a cache for syntax editor services and providers.</summary>
internal class SyntaxEditorUtility
{
	private SyntaxEditor editor;
	/// <summary>
	/// Lists cached when useGlobalCache is true, which are reordered so sessions come first; this
	/// dictionary holds the editor-wide ones and the next holds per-view ones.
	/// </summary>
	private Dictionary<Type, IEnumerable>? globalViewProviderCache;
	private Dictionary<ITextView, Dictionary<Type, IEnumerable>?>? viewProviderCacheByView;
	/// <summary>
	/// Counterpart caches for useGlobalCache false, whose lists keep the order they were built in.
	/// </summary>
	private Dictionary<Type, IEnumerable>? otherGlobalViewProviderCache;
	private Dictionary<ITextView, Dictionary<Type, IEnumerable>?>? otherViewProviderCacheByView;
	/// <summary>
	/// Language whose services are in the caches; a lookup with a different language clears
	/// everything first.
	/// </summary>
	private ISyntaxLanguage? currentLanguage;

	/// <summary>Initializes a new instance of the SyntaxEditorUtility class.</summary>
	/// <param name="editor">A SyntaxEditor control.</param>
	public SyntaxEditorUtility(SyntaxEditor editor)
	{
		globalViewProviderCache = new Dictionary<Type, IEnumerable>();
		viewProviderCacheByView = new Dictionary<ITextView, Dictionary<Type, IEnumerable>?>();
		otherGlobalViewProviderCache = new Dictionary<Type, IEnumerable>();
		otherViewProviderCacheByView = new Dictionary<ITextView, Dictionary<Type, IEnumerable>?>();
		// The caches are allocated before this check, so a null editor still throws
		// ArgumentNullException.
		if (editor != null)
		{
			this.editor = editor;
			return;
		}
		throw new ArgumentNullException("editor");
	}

	/// <summary>
	/// Adds the language's service registered under TService first, then scans every other
	/// registered type and adds services castable to TService that are not in the list yet; a null
	/// language adds nothing.
	/// </summary>
	private void AddServices<TService>(List<TService?>? returnValue, ISyntaxLanguage? language) where TService : class
	{
		if (language != null)
		{
			var service = language.GetService<TService>();
			if (service != null)
			{
				returnValue!.Add(service);
			}
			lock (language.SyncRoot)
			{
				foreach (var type in language.GetAllServiceTypes())
				{
					if (type as Type != typeof(TService))
					{
						service = language.GetService(type) as TService;
						if (service != null && !returnValue!.Contains(service))
						{
							returnValue!.Add(service);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Adds, in order, the editor's extended base object, services from each open session, and the
	/// document's outlining manager, each only when it implements TService.
	/// </summary>
	private void AddProvidersServices<TService>(List<TService?>? returnValue) where TService : class
	{
		var editorService = editor.GetServiceExtendedBase() as TService;
		if (editorService != null)
		{
			returnValue!.Add(editorService);
		}
		var intelliPrompt = editor.IntelliPrompt;
		if (intelliPrompt != null)
		{
			var sessions = intelliPrompt.Sessions;
			if (sessions != null)
			{
				// Walks the sessions backwards, so the last session in the list contributes first;
				// closed or null sessions are skipped.
				for (var index = ((ICollection<IIntelliPromptSession>)sessions).Count - 1; index >= 0; index--)
				{
					var session = ((IList<IIntelliPromptSession>)sessions)[index];
					if (session != null && session.IsOpen)
					{
						var sessionService = session.GetService<TService>();
						if (sessionService != null)
						{
							returnValue!.Add(sessionService);
						}
						lock (session.SyncRoot)
						{
							foreach (var type in session.GetAllServiceTypes())
							{
								if (type as Type != typeof(TService))
								{
									sessionService = session.GetService(type) as TService;
									if (sessionService != null && !returnValue!.Contains(sessionService))
									{
										returnValue!.Add(sessionService);
									}
								}
							}
						}
					}
				}
			}
		}
		var document = editor.Document;
		if (document != null)
		{
			var outliningManager = document.OutliningManager as TService;
			if (outliningManager != null)
			{
				returnValue!.Add(outliningManager);
			}
		}
	}

	/// <summary>
	/// Adds the view itself when it implements TService; a null view adds nothing.
	/// </summary>
	private void AddViewProviders<TService>(List<TService?>? returnValue, ITextView? exclusiveView) where TService : class
	{
		if (exclusiveView != null)
		{
			var viewService = exclusiveView as TService;
			if (viewService != null)
			{
				returnValue!.Add(viewService);
			}
		}
	}

	private IEnumerable<TService>? GetCachedServices<TService>(bool useGlobalCache, ITextView? view, ISyntaxLanguage? language) where TService : class
	{
		// Cached lists include language services, so a different language invalidates all caches,
		// per-view ones included.
		if (currentLanguage != language)
		{
			ClearCaches();
		}
		var dictionary = useGlobalCache ? globalViewProviderCache : otherGlobalViewProviderCache;
		// With a view, that view's dictionary replaces the editor-wide one, created empty on first
		// use.
		if (view != null)
		{
			if (useGlobalCache)
			{
				if (!viewProviderCacheByView!.TryGetValue(view, out dictionary))
				{
					dictionary = new Dictionary<Type, IEnumerable>();
					viewProviderCacheByView[view] = dictionary;
				}
			}
			else if (!otherViewProviderCacheByView!.TryGetValue(view, out dictionary))
			{
				dictionary = new Dictionary<Type, IEnumerable>();
				otherViewProviderCacheByView[view] = dictionary;
			}
		}
		List<TService?>? returnValue = null;
		var key = typeof(TService);
		// On a miss the list is built as editor and sessions, then view, then language, and stored
		// under typeof(TService). For example, two calls for ITextViewLifecycleEventSink with the
		// same language return the same list object, while a call with another language clears and
		// rebuilds it.
		if (!(dictionary!.TryGetValue(key, out var value)))
		{
			// Recorded only on a miss, which is guaranteed right after a clear because every
			// dictionary is then empty.
			currentLanguage = language;
			returnValue = new List<TService?>();
			AddProvidersServices<TService>(returnValue);
			if (view != null)
			{
				AddViewProviders<TService>(returnValue, view);
			}
			AddServices<TService>(returnValue, language);
			if (useGlobalCache)
			{
				returnValue = ReorderList<TService?>(returnValue);
			}
			dictionary![key] = returnValue;
		}
		else
		{
			// Entries under this key are always List<TService?> instances built above, so the cast
			// matches.
			returnValue = value as List<TService?>;
		}
		return returnValue!;
	}

	/// <summary>Handles the ServiceAdded and ServiceRemoved events of the language.</summary>
	/// <param name="sender">The object that raised the event.</param>
	/// <param name="e">An instance of CollectionChangeEventArgs that contains the event data.</param>
	private void Language_ServiceChanged(object? sender, CollectionChangeEventArgs<object> e)
	{
		// Any added or removed language service may change what a list should hold, so all caches
		// are dropped.
		ClearCaches();
	}

	private List<TService> ReorderList<TService>(List<TService> returnValue)
	{
		// The first comparison ranks sessions ahead of other entries; the second orders two
		// sessions by their position in the editor's session list.
		returnValue = new List<TService>(OrderableHelper.Sort<TService>(returnValue, (TService left, TService right) => (object?)left as IIntelliPromptSession == null ? (((object?)right as IIntelliPromptSession != null) ? 1 : 0) : (((object?)right as IIntelliPromptSession != null) ? 0 : (-1)), (TService tempContainer, TService otherTempContainer) => CompareIntelliPromptTempContainers(tempContainer, otherTempContainer)));
		return returnValue;
	}

	/// <summary>Adds event handlers for the language.</summary>
	/// <param name="language">An ISyntaxLanguage object or null.</param>
	public void AddEventHandlersForLanguage(ISyntaxLanguage? language)
	{
		if (language != null)
		{
			language.ServiceAdded += Language_ServiceChanged;
			language.ServiceRemoved += Language_ServiceChanged;
		}
		// Caches are cleared even for a null language, so the next lookup rebuilds against the
		// current state.
		ClearCaches();
	}

	/// <summary>Removes event handlers for the language.</summary>
	/// <param name="language">An ISyntaxLanguage object or null.</param>
	public void RemoveEventHandlersForLanguage(ISyntaxLanguage? language)
	{
		if (language != null)
		{
			language.ServiceAdded -= Language_ServiceChanged;
			language.ServiceRemoved -= Language_ServiceChanged;
		}
		ClearCaches();
	}

	/// <summary>Clears the provider caches.</summary>
	public void ClearCaches()
	{
		// Resetting the language ensures the next lookup records whichever language it is given.
		currentLanguage = null;
		globalViewProviderCache!.Clear();
		viewProviderCacheByView!.Clear();
		otherGlobalViewProviderCache!.Clear();
		otherViewProviderCacheByView!.Clear();
	}

	/// <summary>Returns the services/providers associated with the specified view.</summary>
	/// <param name="useGlobalCache">Determines if the global service cache can be used.</param>
	/// <param name="view">A view or null.</param>
	/// <returns>The services/providers for the view.</returns>
	public IEnumerable<TService>? GetViewServices<TService>(bool useGlobalCache, ITextView? view = null) where TService : class
	{
		// With no document the language is null, so only editor, session, outlining and view
		// providers are found.
		var language = (editor.Document != null) ? ((ICodeDocument)editor.Document).Language : null;
		return GetCachedServices<TService>(useGlobalCache, view, language);
	}

	/// <summary>Notifies the view lifecycle event sinks that the view has been has attached.</summary>
	/// <param name="language">An optional language to assume for the view.</param>
	public void NotifyViewsAttached(ISyntaxLanguage? language)
	{
		// The given language may differ from the document's, in which case the first lookup below
		// clears the caches; the second lookup then finds the language already recorded.
		var viewContainer = editor.GetViewContainer();
		if (viewContainer == null)
		{
			return;
		}
		var adornmentManagerProviders = GetCachedServices<IAdornmentManagerProvider>(true, null, language);
		var viewLifecycleEventSinks = GetCachedServices<ITextViewLifecycleEventSink>(true, null, language);
		// For each view, adornment manager providers are asked for that view's manager before
		// lifecycle sinks are told it attached.
		foreach (var textView in viewContainer.GetViews())
		{
			foreach (var current in adornmentManagerProviders!)
			{
				current.GetAdornmentManager(textView);
			}
			foreach (var current2 in viewLifecycleEventSinks!)
			{
				current2.NotifyViewAttached(textView);
			}
		}
	}

	/// <summary>Notifies the view lifecycle event sinks that the view has been has detached.</summary>
	/// <param name="language">An optional language to assume for the view.</param>
	public void NotifyViewsDetached(ISyntaxLanguage? language)
	{
		// Only lifecycle sinks are notified here; adornment providers are not consulted on detach.
		var viewContainer = editor.GetViewContainer();
		if (viewContainer == null)
		{
			return;
		}
		var viewLifecycleEventSinks = GetCachedServices<ITextViewLifecycleEventSink>(true, null, language);
		foreach (var textView in viewContainer.GetViews())
		{
			foreach (var current in viewLifecycleEventSinks!)
			{
				current.NotifyViewDetached(textView);
			}
		}
	}

	/// <summary>Notifies the view lifecycle event sinks that the view has been have attached.</summary>
	/// <param name="view">An ITextView for a view that has been attached.</param>
	public void NotifyViewAttached(ITextView view)
	{
		// Uses the document's language and the editor-wide list, not a per-view one, even though a
		// specific view is passed.
		if (editor.GetViewContainer() == null)
		{
			return;
		}
		var adornmentManagerProviders = GetViewServices<IAdornmentManagerProvider>(true);
		if (adornmentManagerProviders != null)
		{
			foreach (var current in adornmentManagerProviders)
			{
				current.GetAdornmentManager(view);
			}
		}
		var viewServices = GetViewServices<ITextViewLifecycleEventSink>(true);
		if (viewServices != null)
		{
			foreach (var current2 in viewServices)
			{
				current2.NotifyViewAttached(view);
			}
		}
	}

	/// <summary>Clears the service cache for the specified view.</summary>
	/// <param name="view">An ITextView for a view that needs to have its cache cleared.</param>
	public void ClearCacheForView(ITextView view)
	{
		// Drops the view's cached lists in both families before sending detach calls from the
		// editor-wide list.
		viewProviderCacheByView!.Remove(view);
		otherViewProviderCacheByView!.Remove(view);
		if (editor.GetViewContainer() != null)
		{
			var viewServices = GetViewServices<ITextViewLifecycleEventSink>(true);
			if (viewServices != null)
			{
				foreach (var current in viewServices)
				{
					current.NotifyViewDetached(view);
				}
			}
		}
	}

	/// <summary>
	/// Returns 0 unless both values are sessions found in the session list. For example, indexes 0
	/// and 2 give 2.CompareTo(0) = 1, so the session at index 2 sorts first, matching the backward
	/// walk in AddProvidersServices.
	/// </summary>
	private int CompareIntelliPromptTempContainers<TService>(TService tempContainer, TService other)
	{
		var intelliPromptManager = editor.IntelliPrompt;
		if (intelliPromptManager != null)
		{
			var sessions = intelliPromptManager.Sessions;
			if (sessions != null && ((ICollection<IIntelliPromptSession>)sessions).Count > 0)
			{
				var session = (object?)tempContainer as IIntelliPromptSession;
				var otherSession = (object?)other as IIntelliPromptSession;
				if (session != null && otherSession != null)
				{
					var index = ((IList<IIntelliPromptSession>)sessions).IndexOf(session);
					var otherIndex = ((IList<IIntelliPromptSession>)sessions).IndexOf(otherSession);
					if (index != -1 && otherIndex != -1)
					{
						return otherIndex.CompareTo(index);
					}
				}
			}
		}
		return 0;
	}
}
