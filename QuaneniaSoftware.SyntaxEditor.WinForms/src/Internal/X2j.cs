/*
 * Gathers and caches, per requested service type, the objects that can serve the editor: the
 * object from d1c, open IntelliPrompt sessions' services, the document's outlining manager, an
 * optional view, and the syntax language's services. Lists are kept in separate transient and
 * persistent caches, each also split per view, and transient lists also go through SortServices.
 * Every cache is emptied when another language is requested, when a subscribed language adds or
 * removes a service, and through yNv, FNm and WNP. The remaining methods use transient lists to
 * attach adornment managers and send view attach and detach notices.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

namespace QuaneniaSoftware.Internal
{
	internal class X2j
	{
		/// <summary>
		/// The language the cached lists were built for; asking for any other language empties
		/// every cache first.
		/// </summary>
		private ISyntaxLanguage cachedLanguage;

		/// <summary>
		/// Service lists by type for calls without a view; each value is the List&lt;TService&gt;
		/// built for that type, and persistentServices works the same way.
		/// </summary>
		private Dictionary<Type, IEnumerable> transientServices;

		/// <summary>
		/// Per-view caches, created on first use for a view and dropped by PNB.
		/// </summary>
		private Dictionary<ITextView, Dictionary<Type, IEnumerable>> transientViewServices;

		private SyntaxEditor editor;

		private Dictionary<Type, IEnumerable> persistentServices;

		private Dictionary<ITextView, Dictionary<Type, IEnumerable>> persistentViewServices;

		/// <summary>
		/// Throws ArgumentNullException for a null editor; the dictionaries are created before the
		/// check.
		/// </summary>
		public X2j(SyntaxEditor syntaxEditor)
		{
			transientServices = new Dictionary<Type, IEnumerable>();
			transientViewServices = new Dictionary<ITextView, Dictionary<Type, IEnumerable>>();
			persistentServices = new Dictionary<Type, IEnumerable>();
			persistentViewServices = new Dictionary<ITextView, Dictionary<Type, IEnumerable>>();
			if (syntaxEditor == null)
			{
				throw new ArgumentNullException("syntaxEditor");
			}
			editor = syntaxEditor;
		}

		/// <summary>
		/// Adds the language's direct TService first, then, under the language's SyncRoot, every
		/// other registered service that casts to TService and isn't already listed.
		/// </summary>
		private static void AddLanguageServices<TService>(List<TService> services, ISyntaxLanguage syntaxLanguage) where TService : class
		{
			if (syntaxLanguage != null)
			{
				TService val = syntaxLanguage.GetService<TService>();
				if (val != null)
				{
					services.Add(val);
				}
				lock (syntaxLanguage.SyncRoot)
				{
					foreach (object allServiceType in syntaxLanguage.GetAllServiceTypes())
					{
						if (allServiceType as Type != typeof(TService))
						{
							val = syntaxLanguage.GetService(allServiceType) as TService;
							if (val != null && !services.Contains(val))
							{
								services.Add(val);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Order: the object from d1c, then open sessions' services, then the document's outlining
		/// manager; each is added only if it casts to TService.
		/// </summary>
		private void AddEditorServices<TService>(List<TService> services) where TService : class
		{
			TService val = editor.d1c() as TService;
			if (val != null)
			{
				services.Add(val);
			}
			IIntelliPromptManager intelliPrompt = editor.IntelliPrompt;
			if (intelliPrompt != null)
			{
				IIntelliPromptSessionCollection sessions = intelliPrompt.Sessions;
				if (sessions != null)
				{
					// Walking from the last session backward makes later sessions contribute
					// before earlier ones.
					for (int num = sessions.Count - 1; num >= 0; num--)
					{
						IIntelliPromptSession intelliPromptSession = sessions[num];
						if (intelliPromptSession != null && intelliPromptSession.IsOpen)
						{
							val = intelliPromptSession.GetService<TService>();
							if (val != null)
							{
								services.Add(val);
							}
							lock (intelliPromptSession.SyncRoot)
							{
								foreach (object allServiceType in intelliPromptSession.GetAllServiceTypes())
								{
									if (allServiceType as Type != typeof(TService))
									{
										val = intelliPromptSession.GetService(allServiceType) as TService;
										if (val != null && !services.Contains(val))
										{
											services.Add(val);
										}
									}
								}
							}
						}
					}
				}
			}
			ICodeDocument document = editor.Document;
			if (document != null)
			{
				val = document.OutliningManager as TService;
				if (val != null)
				{
					services.Add(val);
				}
			}
		}

		private static void AddViewService<TService>(List<TService> services, ITextView view) where TService : class
		{
			if (view != null)
			{
				TService val = view as TService;
				if (val != null)
				{
					services.Add(val);
				}
			}
		}

		/// <summary>
		/// On a cache miss, builds the list from editor, view and language sources in that order,
		/// sorts it when transient, and stores it; later calls return that same list.
		/// </summary>
		private IEnumerable<TService> GetServicesCore<TService>(bool transient, ITextView view, ISyntaxLanguage syntaxLanguage) where TService : class
		{
			if (cachedLanguage != syntaxLanguage)
			{
				WNP();
			}
			// A view switches to that view's own dictionary, so editor-wide and per-view lists
			// never mix.
			Dictionary<Type, IEnumerable> value = (transient ? transientServices : persistentServices);
			if (view != null)
			{
				if (transient)
				{
					if (!transientViewServices.TryGetValue(view, out value))
					{
						value = new Dictionary<Type, IEnumerable>();
						transientViewServices[view] = value;
					}
				}
				else if (!persistentViewServices.TryGetValue(view, out value))
				{
					value = new Dictionary<Type, IEnumerable>();
					persistentViewServices[view] = value;
				}
			}
			List<TService> list = null;
			Type typeFromHandle = typeof(TService);
			IEnumerable value2;
			if (!value.TryGetValue(typeFromHandle, out value2))
			{
				cachedLanguage = syntaxLanguage;
				list = new List<TService>();
				AddEditorServices(list);
				if (view != null)
				{
					AddViewService(list, view);
				}
				AddLanguageServices(list, syntaxLanguage);
				if (transient)
				{
					list = SortServices(list);
				}
				value[typeFromHandle] = list;
			}
			else
			{
				list = value2 as List<TService>;
			}
			return list;
		}

		private void OnLanguageServicesChanged(object sender, CollectionChangeEventArgs<object> e)
		{
			WNP();
		}

		/// <summary>
		/// Hands OrderableHelper.Sort two comparisons: one ranks IIntelliPromptSession objects
		/// before other services, the other orders two sessions by CompareSessionOrder.
		/// </summary>
		private List<TService> SortServices<TService>(List<TService> services)
		{
			Comparison<TService> comparison = (left, right) =>
			{
				IIntelliPromptSession leftSession = left as IIntelliPromptSession;
				IIntelliPromptSession rightSession = right as IIntelliPromptSession;
				if (leftSession != null)
				{
					// A session before a non-session returns -1, the reverse 1, and any other pair
					// 0.
					return (rightSession == null) ? (-1) : 0;
				}
				return (rightSession != null) ? 1 : 0;
			};
			Comparison<TService> comparison2 = CompareSessionOrder;
			List<TService> result = new List<TService>(OrderableHelper.Sort(services, comparison, comparison2));
			return result;
		}

		/// <summary>
		/// Subscribes to the language's ServiceAdded and ServiceRemoved so any change there empties
		/// the caches, then empties them now.
		/// </summary>
		public void yNv(ISyntaxLanguage syntaxLanguage)
		{
			if (syntaxLanguage != null)
			{
				(syntaxLanguage as IServiceLocator).ServiceAdded += OnLanguageServicesChanged;
				(syntaxLanguage as IServiceLocator).ServiceRemoved += OnLanguageServicesChanged;
			}
			WNP();
		}

		/// <summary>
		/// Undoes the subscriptions made by yNv and empties the caches.
		/// </summary>
		public void FNm(ISyntaxLanguage syntaxLanguage)
		{
			if (syntaxLanguage != null)
			{
				(syntaxLanguage as IServiceLocator).ServiceAdded -= OnLanguageServicesChanged;
				(syntaxLanguage as IServiceLocator).ServiceRemoved -= OnLanguageServicesChanged;
			}
			WNP();
		}

		/// <summary>
		/// Resets every cache and the cached language, so the next request rebuilds its list.
		/// </summary>
		public void WNP()
		{
			cachedLanguage = null;
			transientServices.Clear();
			transientViewServices.Clear();
			persistentServices.Clear();
			persistentViewServices.Clear();
		}

		/// <summary>
		/// Uses the document's language, or null when there is no document.
		/// </summary>
		public IEnumerable<TService> TNr<TService>(bool transient, ITextView view = null) where TService : class
		{
			ISyntaxLanguage language = ((editor.Document != null) ? editor.Document.Language : null);
			return GetServicesCore<TService>(transient, view, language);
		}

		/// <summary>
		/// Uses the given language rather than the document's, so each view of vaL gets adornment
		/// managers and attach notices from that language's services.
		/// </summary>
		public void gNM(ISyntaxLanguage syntaxLanguage)
		{
			THz editorViewCollection = editor.vaL();
			if (editorViewCollection != null)
			{
				IEnumerable<IAdornmentManagerProvider> enumerable = GetServicesCore<IAdornmentManagerProvider>(transient: true, null, syntaxLanguage);
				IEnumerable<ITextViewLifecycleEventSink> enumerable2 = GetServicesCore<ITextViewLifecycleEventSink>(transient: true, null, syntaxLanguage);
				foreach (EditorView item in editorViewCollection.mVV())
				{
					foreach (IAdornmentManagerProvider item2 in enumerable)
					{
						item2.GetAdornmentManager(item);
					}
					foreach (ITextViewLifecycleEventSink item3 in enumerable2)
					{
						item3.NotifyViewAttached(item);
					}
				}
			}
		}

		/// <summary>
		/// Sends detach notices for every view, using services gathered for the given language.
		/// </summary>
		public void ENh(ISyntaxLanguage syntaxLanguage)
		{
			THz editorViewCollection = editor.vaL();
			if (editorViewCollection != null)
			{
				IEnumerable<ITextViewLifecycleEventSink> enumerable = GetServicesCore<ITextViewLifecycleEventSink>(transient: true, null, syntaxLanguage);
				foreach (EditorView item in editorViewCollection.mVV())
				{
					foreach (ITextViewLifecycleEventSink item2 in enumerable)
					{
						item2.NotifyViewDetached(item);
					}
				}
			}
		}

		/// <summary>
		/// Services come from the editor-wide cache, not the one for this view.
		/// </summary>
		public void ANy(ITextView view)
		{
			if (editor.vaL() == null)
			{
				return;
			}
			IEnumerable<IAdornmentManagerProvider> enumerable = TNr<IAdornmentManagerProvider>(transient: true);
			if (enumerable != null)
			{
				foreach (IAdornmentManagerProvider item in enumerable)
				{
					item.GetAdornmentManager(view);
				}
			}
			IEnumerable<ITextViewLifecycleEventSink> enumerable2 = TNr<ITextViewLifecycleEventSink>(transient: true);
			if (enumerable2 != null)
			{
				foreach (ITextViewLifecycleEventSink item2 in enumerable2)
				{
					item2.NotifyViewAttached(view);
				}
			}
		}

		public void PNB(ITextView view)
		{
			// Drops the view's cached lists before notifying, so any later request for this view
			// rebuilds them.
			transientViewServices.Remove(view);
			persistentViewServices.Remove(view);
			if (editor.vaL() != null)
			{
				IEnumerable<ITextViewLifecycleEventSink> enumerable = TNr<ITextViewLifecycleEventSink>(transient: true);
				if (enumerable != null)
				{
					foreach (ITextViewLifecycleEventSink item in enumerable)
					{
						item.NotifyViewDetached(view);
					}
				}
			}
		}

		/// <summary>
		/// Orders two sessions by falling index in the session collection: indexes 3 and 1 give
		/// 1.CompareTo(3) = -1, so the later session comes first; non-sessions or sessions not
		/// found give 0.
		/// </summary>
		private int CompareSessionOrder<TService>(TService left, TService right)
		{
			IIntelliPromptManager intelliPrompt = editor.IntelliPrompt;
			if (intelliPrompt != null)
			{
				IIntelliPromptSessionCollection sessions = intelliPrompt.Sessions;
				if (sessions != null && sessions.Count > 0)
				{
					IIntelliPromptSession intelliPromptSession = left as IIntelliPromptSession;
					IIntelliPromptSession intelliPromptSession2 = right as IIntelliPromptSession;
					if (intelliPromptSession != null && intelliPromptSession2 != null)
					{
						int num = sessions.IndexOf(intelliPromptSession);
						int num2 = sessions.IndexOf(intelliPromptSession2);
						if (num != -1 && num2 != -1)
						{
							return num2.CompareTo(num);
						}
					}
				}
			}
			return 0;
		}
	}
}
