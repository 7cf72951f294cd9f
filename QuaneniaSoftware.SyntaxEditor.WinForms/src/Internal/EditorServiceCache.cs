/*
 * Collects and caches the services of one type that an editor exposes, drawing them from the
 * editor itself, its open IntelliPrompt sessions, its document's outlining manager, an optional
 * view and a syntax language, and can sort them so sessions come ahead of other services. Results
 * are cached per service type, per ordered flag and per view. Every cache is dropped when the
 * language changes, when a language service is added or removed, or when a language is attached or
 * detached. The Notify methods use these lookups to tell adornment providers and lifecycle sinks
 * about views that are added or removed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Utility;
using N = QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal {
    internal class EditorServiceCache {
        /// <summary>
        /// Language the cached lists were built for. A lookup with a different language clears
        /// every cache before it builds anything, and ClearCache resets this to null.
        /// </summary>
        private ISyntaxLanguage cachedLanguage;
        /// <summary>
        /// Lists not tied to a view, keyed by service type; the value stored under typeof(TService)
        /// is always the List&lt;TService&gt; built for that type.
        /// </summary>
        private Dictionary<System.Type, IEnumerable> orderedServices = new Dictionary<System.Type, IEnumerable>();
        /// <summary>
        /// One cache per view, created on the first lookup for that view and removed in
        /// NotifyViewDetached.
        /// </summary>
        private Dictionary<N.ITextView, Dictionary<System.Type, IEnumerable>> 
          orderedViewServices = new Dictionary<N.ITextView, Dictionary<System.Type, IEnumerable>>();
        private N.SyntaxEditor editor;
        /// <summary>
        /// Same as orderedServices but for unsorted lookups; ordered and unordered lists for one
        /// type are kept apart because sorting changes their order.
        /// </summary>
        private Dictionary<System.Type, IEnumerable> unorderedServices = new Dictionary<System.Type, IEnumerable>();
        private Dictionary<N.ITextView, Dictionary<System.Type, IEnumerable>> 
          unorderedViewServices = new Dictionary<N.ITextView, Dictionary<System.Type, IEnumerable>>();
        public EditorServiceCache(N.SyntaxEditor editor) {
            this.editor = editor ?? throw new ArgumentNullException("editor");
        }
        /// <summary>
        /// Adds the language's directly registered TService first, then scans every other
        /// registered service type and adds each service that can also be cast to TService,
        /// skipping any already in the list. A null language adds nothing.
        /// </summary>
        private static void AddLanguageServices<TService>(List<TService> services, ISyntaxLanguage language) where TService : class {
            if (language != null) {
                TService service;
                if ((service = language.GetService<TService>()) != null) {
                    services.Add(service);
                }

                lock (language.SyncRoot) {
                    foreach (object serviceType in language.GetAllServiceTypes()) {
                        // The entry for TService itself is skipped because its service was added
                        // above; a non-Type entry compares unequal and is looked up like any
                        // other.
                        if (serviceType as System.Type != typeof(TService)) {
                            service = language.GetService(serviceType) as TService;
                            if ((service != null) && !services.Contains(service)) {
                                services.Add(service);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Gathers the editor-side candidates in a fixed order: the object returned by iZR() if it
        /// is a TService, then services from the open IntelliPrompt sessions, then the document's
        /// outlining manager if it is a TService. The unsorted result keeps this order.
        /// </summary>
        private void AddEditorServices<TService>(List<TService> services) where TService : class {
            TService service;
            if ((service = editor.iZR() as TService) != null) {
                services.Add(service);
            }

            IIntelliPromptManager intelliPrompt = editor.IntelliPrompt;
            if (intelliPrompt != null) {
                IIntelliPromptSessionCollection sessions = intelliPrompt.Sessions;
                if (sessions != null) {
                    // Walks sessions from the last index to the first, so with sessions at indexes
                    // 0 and 1 the services of session 1 are added first; null or closed sessions
                    // contribute nothing.
                    for (int index = sessions.Count - 1; index >= 0; index--) {
                        IIntelliPromptSession session = sessions[index];
                        if ((session != null) && session.IsOpen) {
                            if ((service = session.GetService<TService>()) != null) {
                                services.Add(service);
                            }

                            lock (session.SyncRoot) {
                                foreach (object serviceType in session.GetAllServiceTypes()) {
                                    if (serviceType as System.Type != typeof(TService)) {
                                        service = session.GetService(serviceType) as TService;
                                        // The duplicate check covers everything gathered so far,
                                        // including services from other sessions.
                                        if ((service != null) && !services.Contains(service)) {
                                            services.Add(service);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            QuaneniaSoftware.Text.IEditorDocument document = editor.Document;
            if (document != null) {
                service = document.OutliningManager as TService;
                if (service != null) {
                    services.Add(service);
                }
            }
        }
        /// <summary>
        /// The view itself counts as a service when it implements TService; nothing else is taken
        /// from it.
        /// </summary>
        private static void AddViewService<TService>(List<TService> services, N.ITextView view) where TService : class {
            if (view != null) {
                TService service;
                if ((service = view as TService) != null) {
                    services.Add(service);
                }
            }
        }
        /// <summary>
        /// Returns the cached list for TService from the cache chosen by ordered and view. On a
        /// miss it builds the list from editor, view and language services in that order, sorts it
        /// when ordered is true, and records language as cachedLanguage, so a later lookup with
        /// another language clears everything.
        /// </summary>
        private IEnumerable<TService> GetServicesCore<TService>(bool ordered, N.ITextView view,
          ISyntaxLanguage language) where TService : class {
            if (cachedLanguage != language) {
                ClearCache();
            }

            // Without a view the shared cache is used; with a view, that view's own cache replaces
            // it, so view-specific lists never mix with shared ones.
            Dictionary<System.Type, IEnumerable> cache = ordered ? orderedServices : unorderedServices;
            if (view != null) {
                if (ordered) {
                    if (!orderedViewServices.TryGetValue(view, out cache)) {
                        cache = new Dictionary<System.Type, IEnumerable>();
                        orderedViewServices[view] = cache;
                    }
                } else if (!unorderedViewServices.TryGetValue(view, out cache)) {
                    cache = new Dictionary<System.Type, IEnumerable>();
                    unorderedViewServices[view] = cache;
                }
            }

            List<TService> services = null;
            System.Type serviceType = typeof(TService);
            if (!cache.TryGetValue(serviceType, out IEnumerable cached)) {
                // Recording the language only here ties every cached list to the language it was
                // built from.
                cachedLanguage = language;
                services = new List<TService>();
                AddEditorServices(services);
                if (view != null) {
                    AddViewService(services, view);
                }

                AddLanguageServices(services, language);
                if (ordered) {
                    // Sorting yields a new list, and that list is the one cached.
                    services = SortServices(services);
                }

                cache[serviceType] = services;
            } else {
                // The cast matches because this key only ever stores a List<TService>.
                services = cached as List<TService>;
            }

            return services;
        }
        /// <summary>
        /// A service added to or removed from an attached language invalidates every cached list,
        /// since any of them may have included it.
        /// </summary>
        private void OnLanguageServicesChanged(object sender, CollectionChangeEventArgs<object> e) {
            ClearCache();
        }
        /// <summary>
        /// Passes OrderableHelper.Sort two comparisons, CompareSessionPriority to put sessions
        /// ahead of other services and CompareSessionOrder to order sessions by their position in
        /// the editor's session collection, then copies the result into a new list.
        /// </summary>
        private List<TService> SortServices<TService>(List<TService> services) {
            Comparison<TService> sessionsFirst = CompareSessionPriority<TService>;
            Comparison<TService> sessionOrder = CompareSessionOrder<TService>;
            services = new List<TService>(OrderableHelper.Sort(services, sessionsFirst, sessionOrder));
            return services;
        }
        /// <summary>
        /// Subscribes to the language's service changes so later additions or removals clear the
        /// cache, then clears it now so lists built for an earlier language are not reused. The
        /// language must implement IServiceLocator, or the cast throws.
        /// </summary>
        public void AttachLanguage(ISyntaxLanguage language) {
            if (language != null) {
                ((IServiceLocator) (language)).ServiceAdded += OnLanguageServicesChanged;
                ((IServiceLocator) (language)).ServiceRemoved += OnLanguageServicesChanged;
            }

            ClearCache();
        }
        /// <summary>
        /// Removes the handlers AttachLanguage added, so it needs the same language instance, and
        /// clears the cache.
        /// </summary>
        public void DetachLanguage(ISyntaxLanguage language) {
            if (language != null) {
                ((IServiceLocator) (language)).ServiceAdded -= OnLanguageServicesChanged;
                ((IServiceLocator) (language)).ServiceRemoved -= OnLanguageServicesChanged;
            }

            ClearCache();
        }
        /// <summary>
        /// Drops every cached list, ordered and unordered, shared and per view, and forgets the
        /// cached language.
        /// </summary>
        public void ClearCache() {
            cachedLanguage = null;
            orderedServices.Clear();
            orderedViewServices.Clear();
            unorderedServices.Clear();
            unorderedViewServices.Clear();
        }
        /// <summary>
        /// Uses the editor's current language, which is null when there is no document; the
        /// document must implement ICodeDocument for the cast to succeed.
        /// </summary>
        public IEnumerable<TService> GetServices<TService>(bool ordered, N.ITextView view = null)
        where TService : class {
            ISyntaxLanguage language = editor.Document != null
                ? ((ICodeDocument) (editor.Document)).Language
                : null;
            IEnumerable<TService> services = GetServicesCore<TService>(ordered, view, language);
            return services;
        }
        /// <summary>
        /// Looks services up for the given language rather than the document's, so passing a
        /// language other than the cached one clears every cache first. For each view, every
        /// adornment provider is asked for that view's manager before any lifecycle sink is told
        /// the view is attached.
        /// </summary>
        public void NotifyLanguageAttached(ISyntaxLanguage language) {
            yDz views = editor.fm0();
            if (views != null) {
                // The adornment managers returned are discarded; only the request to each provider
                // is made.
                IEnumerable<IAdornmentManagerProvider> adornmentProviders = GetServicesCore<N.Adornments.IAdornmentManagerProvider>(true,
                  null, language);
                IEnumerable<ITextViewLifecycleEventSink> lifecycleSinks = GetServicesCore<ITextViewLifecycleEventSink>(true, null, language);
                foreach (EditorView view in views.E5L()) {
                    foreach (N.Adornments.IAdornmentManagerProvider provider in adornmentProviders) {
                        provider.GetAdornmentManager(view);
                    }

                    foreach (ITextViewLifecycleEventSink sink in lifecycleSinks) {
                        sink.NotifyViewAttached(view);
                    }
                }
            }
        }
        /// <summary>
        /// Tells each lifecycle sink found for the given language that each view is detached;
        /// adornment providers are not involved here.
        /// </summary>
        public void NotifyLanguageDetached(ISyntaxLanguage language) {
            yDz views = editor.fm0();
            if (views != null) {
                IEnumerable<ITextViewLifecycleEventSink> lifecycleSinks = GetServicesCore<ITextViewLifecycleEventSink>(true, null, language);
                foreach (EditorView view in views.E5L()) {
                    foreach (ITextViewLifecycleEventSink sink in lifecycleSinks) {
                        sink.NotifyViewDetached(view);
                    }
                }
            }
        }
        /// <summary>
        /// Does nothing unless fm0() returns non-null. Lookups use the shared cache, not the view's
        /// own, so the view is not itself among the providers or sinks asked.
        /// </summary>
        public void NotifyViewAttached(N.ITextView view) {
            if (editor.fm0() != null) {
                IEnumerable<IAdornmentManagerProvider> adornmentProviders = GetServices<N.Adornments.IAdornmentManagerProvider>(true);
                if (adornmentProviders != null) {
                    foreach (IAdornmentManagerProvider provider in adornmentProviders) {
                        provider.GetAdornmentManager(view);
                    }
                }

                IEnumerable<ITextViewLifecycleEventSink> lifecycleSinks = GetServices<ITextViewLifecycleEventSink>(true);
                if (lifecycleSinks != null) {
                    foreach (ITextViewLifecycleEventSink sink in lifecycleSinks) {
                        sink.NotifyViewAttached(view);
                    }
                }
            }
        }
        /// <summary>
        /// The view's own caches are removed even when fm0() is null, so a view added again builds
        /// fresh lists; then the shared lifecycle sinks are told it is detached.
        /// </summary>
        public void NotifyViewDetached(N.ITextView view) {
            orderedViewServices.Remove(view);
            unorderedViewServices.Remove(view);
            if (editor.fm0() != null) {
                IEnumerable<ITextViewLifecycleEventSink> lifecycleSinks = GetServices<ITextViewLifecycleEventSink>(true);
                if (lifecycleSinks != null) {
                    foreach (ITextViewLifecycleEventSink sink in lifecycleSinks) {
                        sink.NotifyViewDetached(view);
                    }
                }
            }
        }
        /// <summary>
        /// Orders two sessions by descending index in the editor's session collection: with left at
        /// index 2 and right at index 0, 0.CompareTo(2) is -1, so left sorts first. Non-sessions,
        /// sessions missing from the collection, or an empty collection compare equal.
        /// </summary>
        private int CompareSessionOrder<TService>(TService left, TService right) {
            IIntelliPromptManager intelliPrompt = editor.IntelliPrompt;
            if (intelliPrompt != null) {
                IIntelliPromptSessionCollection sessions = intelliPrompt.Sessions;
                if ((sessions != null) && (sessions.Count > 0)) {
                    IIntelliPromptSession leftSession = left as IIntelliPromptSession;
                    IIntelliPromptSession rightSession = right as IIntelliPromptSession;
                    if ((leftSession != null) && (rightSession != null)) {
                        int leftIndex = sessions.IndexOf(leftSession);
                        int rightIndex = sessions.IndexOf(rightSession);
                        if ((leftIndex != -1) && (rightIndex != -1)) {
                            int result = rightIndex.CompareTo(leftIndex);
                            return result;
                        }
                    }
                }
            }

            return 0;
        }
        /// <summary>
        /// Puts sessions before other services: a session against a non-session gives -1, a
        /// non-session against a session gives 1, and two of the same kind give 0.
        /// </summary>
        private static int CompareSessionPriority<TService>(TService left, TService right) {
            IIntelliPromptSession leftSession = left as IIntelliPromptSession;
            IIntelliPromptSession rightSession = right as IIntelliPromptSession;
            if (leftSession != null) {
                return rightSession != null ? 0 : -1;
            }

            if (rightSession != null) {
                return 1;
            }

            return 0;
        }
    }
}
