using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal
{
    /// <summary>
    /// A service cache that stores services by <see cref="Type"/> in a dictionary.
    /// </summary>
    /// <remarks>
    /// This type exists to help ensure that only one service of a specified type is returned to a caller.  For example, consider the <see cref="ITokenClassifier"/> service.  Since it's possible to have more than one token classifier in the chain, there are many place where a single instance is needed such as the <see cref="SyntaxEditor.Document"/>.
    /// <para>Only interfaces can be specified as the generic parameter.  The use of interfaces helps to ensure that multiple services or subservices that implement the same interface don't match up on the same <see cref="Type"/> in the dictionary.</para>
    /// </remarks>
    internal class MapBasedServiceCache
    {
        /// <summary>
        /// The language whose services are held in the caches; a different language on lookup
        /// clears every cache before anything is reused.
        /// </summary>
        private ISyntaxLanguage registeredLanguage = null;
        /// <summary>
        /// Document-service lists keyed by service interface type when no target view is given.
        /// </summary>
        private Dictionary<Type, System.Collections.IEnumerable> dictDocument;
        /// <summary>
        /// Per-view document-service lists, so a view's own services are listed only for that view.
        /// </summary>
        private Dictionary<ITextView, Dictionary<Type, System.Collections.IEnumerable>> dictViews;
        private SyntaxEditor owner;

        /// <summary>
        /// UI-service lists, kept apart from document services because only document lists are
        /// reordered.
        /// </summary>
        private Dictionary<Type, System.Collections.IEnumerable> dictUI;
        /// <summary>
        /// Per-view UI-service lists; like dictViews, entries are dropped when the view is
        /// deactivated.
        /// </summary>
        private Dictionary<ITextView, Dictionary<Type, System.Collections.IEnumerable>> dictViewsUI;

        /// <summary>
        /// Initializes a new instance of the <see cref="MapBasedServiceCache"/> class.
        /// </summary>
        /// <param name="control"> The owner.</param>
        /// <exception cref="ArgumentNullException"> A <c> null</c> value is passed for the control parameter.</exception>
        public MapBasedServiceCache(SyntaxEditor control)
        {
            // Check parameters
            if (control == null)
                throw new ArgumentNullException("control");

            // All four caches are created up front so lookups and resets never need null checks.
            this.dictDocument = new Dictionary<Type, System.Collections.IEnumerable>();
            this.dictViews = new Dictionary<ITextView, Dictionary<Type, System.Collections.IEnumerable>>();

            this.dictUI = new Dictionary<Type, System.Collections.IEnumerable>();
            this.dictViewsUI = new Dictionary<ITextView, Dictionary<Type, System.Collections.IEnumerable>>();

            this.owner = control;
        }

        /// <summary>
        /// Adds <see cref="ILanguageService"/> instances from the specified <see cref="IServiceLocator"/> to the specified list.
        /// </summary>
        /// <typeparam name="TService">
        /// The type of service to add.
        /// </typeparam>
        /// <param name="list">
        /// The list to add to.
        /// </param>
        /// <param name="serviceLocator">
        /// The <see cref="IServiceLocator"/> to use.
        /// </param>
        private static void AddServiceLocatorServicesToList<TService>(List<TService> list, ISyntaxLanguage serviceLocator) where TService : class
        {
            // A null language adds nothing, so a document without a language still yields session,
            // control and outlining services.
            if (serviceLocator != null) {
                // Get the root service first (usually the only service)
                TService service = serviceLocator.GetService<TService>();
                if (service != null)
                    list.Add(service);

                // Get any additional services
                lock (serviceLocator.SyncRoot) {
                    // The root service was added above, so its own type is skipped here; other
                    // registered types are included when they also implement TService, without
                    // duplicating an instance already in the list.
                    foreach (object serviceType in serviceLocator.GetAllServiceTypes()) {
                        if ((serviceType as Type) != typeof(TService)) {
                            service = serviceLocator.GetService(serviceType) as TService;
                            if ((service != null) && !list.Contains(service))
                                list.Add(service);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds services from all <see cref="SyntaxEditor.IntelliPrompt"/> sessions to the specified list.
        /// </summary>
        /// <typeparam name="TService">
        /// The type of service to add.
        /// </typeparam>
        /// <param name="list">
        /// The list to add to.
        /// </param>
        private void AddIntelliPromptSessionServicesToList<TService>(List<TService> list) where TService : class
        {
            // Add services from the control
            TService service = (object)owner.GetRootService() as TService;
            // The control's root service goes first in the unsorted list, ahead of session and
            // language services.
            if (service != null)
                list.Add(service);

            // Add services from any open session
            IIntelliPromptManager intelliPromptManager = owner.IntelliPrompt;
            if (intelliPromptManager != null) {
                var sessions = intelliPromptManager.Sessions;
                // Sessions are walked from the last index down, so the most recent (topmost)
                // session's services are added first.
                if (sessions != null) { 
                    // Iterate them in reverse since they relate to Z-order
                    for (int i = sessions.Count - 1; i >= 0; i--) {
                        var iPromptSession = sessions[i];
                        // Closed sessions contribute nothing even while still present in the
                        // collection.
                        if (iPromptSession != null && iPromptSession.IsOpen) {
                            service = iPromptSession.GetService<TService>();
                            if (service != null)
                                list.Add(service);

                            // Locking the session's SyncRoot keeps its service-type set from
                            // changing while it is enumerated, as is done for the language above.
                            lock (iPromptSession.SyncRoot) {
                                foreach (object serviceType in iPromptSession.GetAllServiceTypes()) {
                                    if ((serviceType as Type) != typeof(TService)) {
                                        service = iPromptSession.GetService(serviceType) as TService;
                                        if ((service != null) && !list.Contains(service))
                                            list.Add(service);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Add the outlining manager after all others
            IEditorDocument document = owner.Document;
            // The outlining manager is appended last so it ranks below all other services before
            // ordering.
            if (document != null) {
                service = document.OutliningManager as TService;
                if (service != null)
                    list.Add(service);
            }
        }

        /// <summary>
        /// Adds services from any views to the specified list.
        /// </summary>
        /// <typeparam name="TService">
        /// The type of service to add.
        /// </typeparam>
        /// <param name="list">
        /// The list to add to.
        /// </param>
        /// <param name="targetView">
        /// The <see cref="ITextView"/> of interest.
        /// </param>
        private static void AddViewServicesToList<TService>(List<TService> list, ITextView targetView) where TService : class
        {
            if (targetView != null) {
                // The view itself counts as a service only when it implements TService; no other
                // view services are gathered.
                TService service = targetView as TService;
                if (service != null)
                    list.Add(service);
            }
        }

        /// <summary>
        /// Handles the <see cref="IServiceLocator.ServiceAdded"/> and <see cref="IServiceLocator.ServiceRemoved"/> events.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A <see cref="CollectionChangeEventArgs&lt;object&gt;"/> that contains the event data.</param>
        private void OnServiceUpdated(object sender, CollectionChangeEventArgs<object> e)
        {
            // Any service added to or removed from the language invalidates every cached list,
            // including per-view lists, since cached entries would otherwise be stale.
            ResetCache();
        }

        /// <summary>
        /// Returns the specified list of orderable objects, ordered by their orderable properties, with inserted IntelliPrompt services.
        /// </summary>
        /// <typeparam name="TService">The type of the orderable objects in the list.</typeparam>
        /// <param name="list">The list of orderable objects to order.</param>
        /// <returns>
        /// The specified list of orderable objects, ordered by their orderable properties, with inserted IntelliPrompt services.
        /// </returns>
        private List<TService> CreateOrderedService<TService>(List<TService> list)
        {
            // Primary order: IntelliPrompt sessions ahead of all non-session services; items of
            // the same kind compare equal here and defer to comparisonEx.
            Comparison<TService> comparison = (left, right) => {
                IIntelliPromptSession leftSession = left as IIntelliPromptSession;
                IIntelliPromptSession rightSession = right as IIntelliPromptSession;
                if (leftSession != null) { 
                    if (rightSession == null)
                        return -1;
                    // Two sessions tie here; their relative order is settled by CompareSessions.
                    return 0;
                }
                else if (rightSession != null)
                    return 1;
                else 
                    return 0;
            };

            // Secondary order for sessions, by their position in the live session collection.
            Comparison<TService> comparisonEx = this.CompareSessions;

            // Order the specified list using keys and insert IntelliPrompt services accordingly
            list = new List<TService>(OrderableHelper.Sort(list, comparison, comparisonEx));

            // Return the ordered list
            return list;
        }

        private int CompareSessions<TService>(TService left, TService right) {
            var intelliPromptManager = owner.IntelliPrompt;
            if (intelliPromptManager != null) { 
                var sessions = intelliPromptManager.Sessions;
                // With no sessions left, everything ties and the sort's own ordering stands.
                if (sessions != null && sessions.Count > 0) { 
                    var s1 = left as IIntelliPromptSession;
                    var s2 = right as IIntelliPromptSession;

                    if (s1 != null && s2 != null) {
                        int s1Index = sessions.IndexOf(s1);
                        int s2Index =  sessions.IndexOf(s2);

                        // A session absent from the collection (index -1) ties with every other
                        // session instead of being placed.
                        if (s1Index != -1 && s2Index != -1)
                            return s2Index.CompareTo(s1Index);
                    }
                }
            }

            // Ties here leave the relative order to OrderableHelper.Sort.
            return 0;
        }

        #region State methods

        /// <summary>
        /// Initializes the cache.
        /// </summary>
        /// <param name="language">
        /// The <see cref="ISyntaxLanguage"/> that will be registered.
        /// </param>
        public void AttachLanguage(ISyntaxLanguage language)
        {
            // A null language only clears the cache; no handlers are attached.
            if (language != null) {
                language.ServiceAdded += OnServiceUpdated;
                language.ServiceRemoved += OnServiceUpdated;
            }

            // The cache is cleared even when handlers were attached, so lists built for a previous
            // language are not reused.
            ResetCache();
        }

        /// <summary>
        /// Detaches the <see cref="ISyntaxLanguage"/> from the cache.
        /// </summary>
        /// <param name="language">The <see cref="ISyntaxLanguage"/> that was registered.</param>
        public void DetachLanguage(ISyntaxLanguage language)
        {
            // Unsubscribing must pair with AttachLanguage; otherwise the language keeps this cache
            // alive and keeps clearing it.
            if (language != null) { 
                language.ServiceAdded -= OnServiceUpdated;
                language.ServiceRemoved -= OnServiceUpdated;
            }

            ResetCache();
        }

        /// <summary>
        /// Resets the cache to its original state.
        /// </summary>
        public void ResetCache()
        {
            // Clearing the language too makes the next lookup record whichever language is current
            // at that time.
            this.registeredLanguage = null;
            dictDocument.Clear();
            dictViews.Clear();

            dictUI.Clear();
            dictViewsUI.Clear();
        }

        /// <summary>
        /// Returns the available services for the specified service type.
        /// </summary>
        /// <typeparam name="TService">
        /// The type of service being queried for.
        /// </typeparam>
        /// <param name="documentService">
        /// true to get document services; false for UI services.
        /// </param>
        /// <param name="targetView">
        /// An optional <see cref="ITextView"/> that should be used specifically for an adornment layer.
        /// </param>
        /// <returns>
        /// A set of services for the specified service type.
        /// </returns>
        public IEnumerable<TService> GetAllServicesForType<TService>(bool documentService, ITextView targetView = null) where TService : class
        {
            // Track the current language
            ISyntaxLanguage newRegisteredLanguage = owner.Document != null ? owner.Document.Language : null;

            // Return the services
            return GetAllServicesForType<TService>(documentService, targetView, newRegisteredLanguage);
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Notifies the services of the specified language about each <see cref="EditorView"/> of the owner being attached.
        /// </summary>
        /// <param name="language">The <see cref="ISyntaxLanguage"/> whose services are notified.</param>
        public void OnLanguageAttached(ISyntaxLanguage language)
        {
            // Without a view host there are no views to notify, so nothing is done.
            var viewHost = owner.GetViewHost();
            if (viewHost != null) {
                // Services are looked up for the given language rather than the document's, which
                // can differ while a language is being swapped.
                var providers = this.GetAllServicesForType<IAdornmentManagerProvider>(true, null, language);
                var sinks = this.GetAllServicesForType<ITextViewLifecycleEventSink>(true, null, language);

                // Both service lists are fetched once and reused for every view.
                foreach (EditorView view in viewHost.GetViews()) {
                    // Notify adornment manager providers
                    foreach (var provider in providers)
                        provider.GetAdornmentManager(view);

                    // Notify general event sink
                    foreach (var sink in sinks)
                        sink.NotifyViewAttached(view);
                }
            }
        }

        /// <summary>
        /// Notifies the services of the specified language about each <see cref="EditorView"/> of the owner being detached.
        /// </summary>
        /// <param name="language">The <see cref="ISyntaxLanguage"/> whose services are notified.</param>
        public void OnLanguageDetached(ISyntaxLanguage language)
        {
            // Detach notification is sent to the lifecycle sinks only; adornment providers are not
            // told.
            var viewHost = owner.GetViewHost();
            if (viewHost != null) {
                // The given language is passed explicitly so the outgoing language's sinks are the
                // ones notified.
                var sinks = this.GetAllServicesForType<ITextViewLifecycleEventSink>(true, null, language);

                // Notify general event sink
                foreach (EditorView view in viewHost.GetViews()) {
                    foreach (var sink in sinks)
                        sink.NotifyViewDetached(view);
                }
            }
        }

        /// <summary>
        /// Indicates how to respond to a <see cref="ITextView"/> being activated.
        /// </summary>
        /// <param name="view">The view being acted upon.</param>
        public void OnViewActivated(ITextView view)
        {
            // Notifications depend on the view host existing, although the view itself is passed
            // in.
            if (owner.GetViewHost() != null) {
                // Notify adornment manager providers
                var providers = this.GetAllServicesForType<IAdornmentManagerProvider>(true);
                // GetAllServicesForType returns a cast of the cached value, so it can be null if a
                // list under this type key is not a List<TService>.
                if (providers != null) {
                    foreach (var provider in providers)
                        provider.GetAdornmentManager(view);
                }

                // Notify general event sink
                var sinks = this.GetAllServicesForType<ITextViewLifecycleEventSink>(true);
                // Sinks come from the document-level list, not a per-view one, because no target
                // view is passed.
                if (sinks != null) {
                    foreach (var sink in sinks)
                        sink.NotifyViewAttached(view);
                }
            }
        }

        /// <summary>
        /// Indicates how to respond to a <see cref="ITextView"/> being deactivated.
        /// </summary>
        /// <param name="view">The view being acted upon.</param>
        public void OnViewDeactivated(ITextView view)
        {
            // Drop the services cached for the view
            dictViews.Remove(view);
            // Per-view caches are removed before notifying so no list for a deactivated view
            // outlives it.
            dictViewsUI.Remove(view);

            // Cached entries are removed even when there is no view host; only the notifications
            // depend on it.
            if (owner.GetViewHost() != null) {
                // Notify general event sink
                var sinks = this.GetAllServicesForType<ITextViewLifecycleEventSink>(true);
                if (sinks != null) {
                    foreach (var sink in sinks)
                        sink.NotifyViewDetached(view);
                }
            }
        }

        #endregion

        #region GetAllServicesForType

        /// <summary>
        /// Returns the available services for the specified service type.
        /// </summary>
        /// <typeparam name="TService">
        /// The type of service being queried for.
        /// </typeparam>
        /// <param name="documentService">
        /// true to get document services; false for UI services.
        /// </param>
        /// <param name="targetView">
        /// An optional <see cref="ITextView"/> that should be used specifically for an adornment layer.
        /// </param>
        /// <param name="newRegisteredLanguage">
        /// The <see cref="ISyntaxLanguage"/> the cache should be registered for.
        /// </param>
        /// <returns>
        /// A set of services for the specified service type.
        /// </returns>
        private IEnumerable<TService> GetAllServicesForType<TService>(bool documentService, ITextView targetView, ISyntaxLanguage newRegisteredLanguage) where TService : class
        {
            // A language change clears every cache first; otherwise lists built for the old
            // language would be served.
            if (this.registeredLanguage != newRegisteredLanguage)
                ResetCache();

            // A null targetView uses the shared cache; a view gets its own dictionary, created on
            // first use.
            Dictionary<Type, System.Collections.IEnumerable> registeredLanguageCache = documentService ? this.dictDocument : this.dictUI;

            if (targetView != null) {
                if (documentService) { 
                    if (!dictViews.TryGetValue(targetView, out registeredLanguageCache)) {
                        registeredLanguageCache = new Dictionary<Type, System.Collections.IEnumerable>();
                        dictViews[targetView] = registeredLanguageCache;
                    }
                }
                else if (!dictViewsUI.TryGetValue(targetView, out registeredLanguageCache)) {
                    registeredLanguageCache = new Dictionary<Type, System.Collections.IEnumerable>();
                    dictViewsUI[targetView] = registeredLanguageCache;
                }
            }

            List<TService> list = null;

            Type targetType = typeof(TService);
            // A cache miss builds the list in order: sessions and outlining, then the view, then
            // language services.
            if (!registeredLanguageCache.TryGetValue(targetType, out System.Collections.IEnumerable cachedList)) {
                // The language is recorded only when a list is built, so a cache hit never changes
                // it.
                this.registeredLanguage = newRegisteredLanguage;
                list = new List<TService>();

                // IntelliPrompt sessions

                this.AddIntelliPromptSessionServicesToList(list);

                // View services

                if (targetView != null)
                    AddViewServicesToList(list, targetView);

                // First language

                AddServiceLocatorServicesToList(list, newRegisteredLanguage);

                // Ordered services

                if (documentService)
                    list = this.CreateOrderedService(list);

                // Cache the list

                registeredLanguageCache[targetType] = list;
            }
            else {
                // Holds the list cached for this exact TService, since the dictionary is keyed by
                // typeof(TService).
                list = cachedList as List<TService>;
            }

            return list;
        }
        #endregion
    }
}
