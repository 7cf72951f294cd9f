/*
 * Gives an editor document its bookmark, breakpoint and current-statement indicators, each stored
 * as tags in a tagger of its own. IndicatorManager looks up each tagger in the document's property
 * store, keyed by the tagger's type, and only creates one through the document's language when an
 * add or toggle asks for it. The small per-kind managers take the IndicatorManager they are built
 * with and route their calls through it, with the tagger and tag types fixed. Lookups, counts and
 * removals on a kind that has no tagger yet give null, zero, false or an empty sequence rather
 * than creating a tagger.
 */
namespace QuaneniaSoftware.Internal
{
    /// <summary>
    /// Bookmark indicators on whole lines; beyond the inherited line operations it adds a switch
    /// for a bookmark's enabled flag.
    /// </summary>
    internal class BookmarkIndicatorManager : LineIndicatorManager<QuaneniaSoftware.Text.Tagging.Implementation.BookmarkIndicatorTagger,
                             QuaneniaSoftware.Text.Tagging.Implementation.BookmarkIndicatorTag>, 
                         QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators.IBookmarkIndicatorManager, 
                         QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators.ILineIndicatorManager<QuaneniaSoftware.Text.Tagging.Implementation.BookmarkIndicatorTagger, 
                                                                                                            QuaneniaSoftware.Text.Tagging.Implementation.BookmarkIndicatorTag>
    {
        public BookmarkIndicatorManager(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators.IIndicatorManager iIndicatorManager)
          : base(iIndicatorManager)
        {
        }

        /// <summary>
        /// Returns true only when the document exists, a bookmark tagger is already in the
        /// document's properties and that tagger tracks this exact tag; in every other case nothing
        /// changes and the result is false.
        /// </summary>
        public bool ToggleEnabledState(QuaneniaSoftware.Text.Tagging.Implementation.BookmarkIndicatorTag bookmarkIndicatorTag)
        {
            if (bookmarkIndicatorTag is null)
                throw new System.ArgumentNullException(EncodedStrings.Get(219000));

            QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorDocument _document = this.IndicatorManager.Document;
            // The tagger is read straight from the document properties instead of through
            // GetTagger, so toggling the flag never creates a tagger; a tag that the tagger does
            // not hold fails the pattern match and falls through to false.
            if (_document != null &&
                _document.Properties.TryGetValue<QuaneniaSoftware.Text.Tagging.Implementation.BookmarkIndicatorTagger>(typeof(QuaneniaSoftware.Text.Tagging.Implementation.BookmarkIndicatorTagger), 
                                                                                                                            out QuaneniaSoftware.Text.Tagging.Implementation.BookmarkIndicatorTagger _tagger) &&
                _tagger[bookmarkIndicatorTag] is QuaneniaSoftware.Text.Tagging.TagVersionRange<QuaneniaSoftware.Text.Tagging.Implementation.BookmarkIndicatorTag> _tagVersionRange)
            {
                // The flag lives on the tag object itself, so the tag's stored range stays the
                // same and only the tag's state is inverted.
                _tagVersionRange.Tag.IsEnabled = !_tagVersionRange.Tag.IsEnabled;
                // The stored range is translated to the document's current snapshot before the
                // change is raised, so listeners get the span where the tag is now, not where it
                // was when it was added.
                _tagger.RaiseTagsChanged(new QuaneniaSoftware.Text.Tagging.TagsChangedEventArgs(_tagVersionRange.VersionRange.Translate(_document.CurrentSnapshot)));
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Breakpoint indicators built on the text-range base; its enabled-flag switch follows the same
    /// steps as the bookmark one.
    /// </summary>
    internal class BreakpointIndicatorManager : TextRangeIndicatorManager<QuaneniaSoftware.Text.Tagging.Implementation.BreakpointIndicatorTagger,
                              QuaneniaSoftware.Text.Tagging.Implementation.BreakpointIndicatorTag>, 
                          QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators.IBreakpointIndicatorManager, 
                          QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators.ITextRangeIndicatorManager<QuaneniaSoftware.Text.Tagging.Implementation.BreakpointIndicatorTagger, 
                                                                                                                  QuaneniaSoftware.Text.Tagging.Implementation.BreakpointIndicatorTag>
    {
        public BreakpointIndicatorManager(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators.IIndicatorManager iIndicatorManager)
          : base(iIndicatorManager)
        {
        }

        /// <summary>
        /// Same contract as the bookmark version: true only when an existing breakpoint tagger
        /// holds this tag, in which case IsEnabled is flipped and a tags-changed notification is
        /// raised for the tag's range in the current snapshot.
        /// </summary>
        public bool ToggleEnabledState(QuaneniaSoftware.Text.Tagging.Implementation.BreakpointIndicatorTag breakpointIndicatorTag)
        {
            if (breakpointIndicatorTag is null)
                throw new System.ArgumentNullException(EncodedStrings.Get(219000));

            QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorDocument _document = this.GetIndicatorManager().Document;
            if (_document != null &&
                _document.Properties.TryGetValue<QuaneniaSoftware.Text.Tagging.Implementation.BreakpointIndicatorTagger>(typeof(QuaneniaSoftware.Text.Tagging.Implementation.BreakpointIndicatorTagger),
                                                                                                                            out QuaneniaSoftware.Text.Tagging.Implementation.BreakpointIndicatorTagger _tagger) &&
                _tagger[breakpointIndicatorTag] is QuaneniaSoftware.Text.Tagging.TagVersionRange<QuaneniaSoftware.Text.Tagging.Implementation.BreakpointIndicatorTag> _tagVersionRange)
            {
                _tagVersionRange.Tag.IsEnabled = !_tagVersionRange.Tag.IsEnabled;
                // Without this notification, anything drawing breakpoints would keep showing the
                // old enabled state until some other change repainted the span.
                _tagger.RaiseTagsChanged(new QuaneniaSoftware.Text.Tagging.TagsChangedEventArgs(_tagVersionRange.VersionRange.Translate(_document.CurrentSnapshot)));
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Current-statement indicator on the single-text-range base; it adds no members of its own
    /// beyond passing the indicator manager to that base.
    /// </summary>
    internal class CurrentStatementIndicatorManager : SingleTextRangeIndicatorManager<QuaneniaSoftware.Text.Tagging.Implementation.CurrentStatementIndicatorTagger,
                             QuaneniaSoftware.Text.Tagging.Implementation.CurrentStatementIndicatorTag>, 
                         QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators.ICurrentStatementIndicatorManager, 
                         QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators.ISingleTextRangeIndicatorManager<QuaneniaSoftware.Text.Tagging.Implementation.CurrentStatementIndicatorTagger, 
                                                                                                                       QuaneniaSoftware.Text.Tagging.Implementation.CurrentStatementIndicatorTag>
    {
        public CurrentStatementIndicatorManager(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators.IIndicatorManager iIndicatorManager)
          : base(iIndicatorManager)
        {
        }
    }

    /// <summary>
    /// Central store for all indicator kinds of one document, and the IIndicatorManager through
    /// which the per-kind managers work on their taggers.
    /// </summary>
    internal class IndicatorManager : QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators.IIndicatorManager 

    {
        /// <summary>
        /// Set once in the constructor and never null after it; every tagger lookup reads this
        /// document's property store.
        /// </summary>
        private QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorDocument _document;
        /// <summary>
        /// The per-kind managers are created lazily on first property access and then reused, so
        /// repeated reads return the same instance.
        /// </summary>
        private QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators.IBookmarkIndicatorManager _bookmarkIndicatorManager;
        private QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators.IBreakpointIndicatorManager _breakpointIndicatorManager;
        private QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators.ICurrentStatementIndicatorManager _currentStatementIndicatorManager;

        public IndicatorManager(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorDocument document)
        {
            // The document is checked here because every later member reads its properties without
            // a null check.
            if (document is null)
                throw new System.ArgumentNullException(EncodedStrings.Get(622));

            _document = document;
        }

        /// <summary>
        /// With create false this is a pure lookup: a tagger stored under typeof(T) is returned,
        /// otherwise null. With create true and a language set, a missing tagger is built through a
        /// new CodeDocumentTaggerProvider for T, which is first registered as a service on the
        /// language.
        /// </summary>
        private T GetTagger<T, TG>(bool create) where T : class, QuaneniaSoftware.Text.Tagging.ICollectionTagger<TG>
                                              where TG : QuaneniaSoftware.Text.Tagging.IIndicatorTag
        {
            T _tagger = default;
            // The right-hand conditions are only evaluated when the lookup fails, so an existing
            // tagger is never replaced; with no language on the document nothing can be created
            // and the result stays null.
            if (!_document.Properties.TryGetValue<T>(typeof(T), out _tagger) && 
                create && 
                _document.Language != null)
            {
                QuaneniaSoftware.Text.Tagging.Implementation.CodeDocumentTaggerProvider<T> _codeDocumentTaggerProvider = new QuaneniaSoftware.Text.Tagging.Implementation.CodeDocumentTaggerProvider<T>(typeof(T));
                _document.Language.RegisterService<QuaneniaSoftware.Text.Tagging.Implementation.CodeDocumentTaggerProvider<T>>(_codeDocumentTaggerProvider);
                // The provider's result is cast with as, so a tagger of another type ends as null
                // instead of throwing, and callers treat that like a missing tagger.
                _tagger = _codeDocumentTaggerProvider.GetTagger<TG>(_document) as T;
            }

            return _tagger;
        }

        /// <summary>
        /// Add and Toggle are the only operations that pass create as true, so the first indicator
        /// of a kind added to a document is what brings its tagger into existence.
        /// </summary>
        public QuaneniaSoftware.Text.Tagging.TagVersionRange<TG> Add<T, TG>(QuaneniaSoftware.Text.ITextSnapshotLine line, TG item) where T : class, QuaneniaSoftware.Text.Tagging.ICollectionTagger<TG>
                                                                                                                             where TG : QuaneniaSoftware.Text.Tagging.IIndicatorTag
        {
            T _tagger = this.GetTagger<T, TG>(true);
            // Null here means no tagger could be found or made, for example because the document
            // has no language.
            return _tagger != null ? _tagger.Add(line, item) : null;
        }

        public QuaneniaSoftware.Text.Tagging.TagVersionRange<TG> Add<T, TG>(QuaneniaSoftware.Text.TextSnapshotRange range, TG item) where T : class, QuaneniaSoftware.Text.Tagging.ICollectionTagger<TG>
                                                                                                                                  where TG : QuaneniaSoftware.Text.Tagging.IIndicatorTag
        {
            T _tagger = this.GetTagger<T, TG>(true);
            return _tagger != null ? _tagger.Add(range, item) : null;
        }

        /// <summary>
        /// Each per-kind manager is handed this instance, so it works on the same document and the
        /// same tagger set as direct calls on this class.
        /// </summary>
        public QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators.IBookmarkIndicatorManager Bookmarks
        {
            get
            {
                if (_bookmarkIndicatorManager is null)
                    _bookmarkIndicatorManager = new QuaneniaSoftware.Internal.BookmarkIndicatorManager(this);
                return _bookmarkIndicatorManager;
            }
        }

        public QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators.IBreakpointIndicatorManager Breakpoints
        {
            get
            {
                if (_breakpointIndicatorManager is null)
                    _breakpointIndicatorManager = new QuaneniaSoftware.Internal.BreakpointIndicatorManager(this);
                return _breakpointIndicatorManager;
            }
        }

        /// <summary>
        /// Uses no-create lookup: clearing a kind that was never added is a no-op rather than a
        /// reason to build an empty tagger.
        /// </summary>
        public void Clear<T, TG>() where T : class, QuaneniaSoftware.Text.Tagging.ICollectionTagger<TG>
                                   where TG : QuaneniaSoftware.Text.Tagging.IIndicatorTag
        {
            T _tagger = this.GetTagger<T, TG>(false);
            _tagger?.Clear();
        }

        public QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators.ICurrentStatementIndicatorManager CurrentStatement
        {
            get
            {
                if (_currentStatementIndicatorManager is null)
                    _currentStatementIndicatorManager = new QuaneniaSoftware.Internal.CurrentStatementIndicatorManager(this);
                return _currentStatementIndicatorManager;
            }
        }

        public QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorDocument Document => _document;

        /// <summary>
        /// Searches with the existing tagger only; when no indicator of this kind was ever added
        /// the result is null, just as when the search finds no match.
        /// </summary>
        public QuaneniaSoftware.Text.Tagging.TagVersionRange<TG> FindNext<T, TG>(QuaneniaSoftware.Text.ITextSnapshotLine startingLine, QuaneniaSoftware.Text.Tagging.ITagSearchOptions<TG> searchOptions) where T : class, QuaneniaSoftware.Text.Tagging.ICollectionTagger<TG>
                                                                                                                                                                                         where TG : QuaneniaSoftware.Text.Tagging.IIndicatorTag
        {
            T _tagger = this.GetTagger<T, TG>(false);
            return _tagger != null ? _tagger.FindNext(startingLine, searchOptions) : null;
        }

        public QuaneniaSoftware.Text.Tagging.TagVersionRange<TG> FindNext<T, TG>(QuaneniaSoftware.Text.TextSnapshotOffset startingOffset, QuaneniaSoftware.Text.Tagging.ITagSearchOptions<TG> searchOptions) where T : class, QuaneniaSoftware.Text.Tagging.ICollectionTagger<TG>
                                                                                                                                                                                                     where TG : QuaneniaSoftware.Text.Tagging.IIndicatorTag
        {
            T _tagger = this.GetTagger<T, TG>(false);
            return _tagger != null ? _tagger.FindNext(startingOffset, searchOptions) : null;
        }

        /// <summary>
        /// A kind with no tagger counts as zero, so Count on a per-kind manager can be read before
        /// any indicator exists.
        /// </summary>
        public int GetCount<T, TG>() where T : class, QuaneniaSoftware.Text.Tagging.ICollectionTagger<TG>
                                     where TG : QuaneniaSoftware.Text.Tagging.IIndicatorTag
        {
            T _tagger = this.GetTagger<T, TG>(false);
            return _tagger != null ? _tagger.Count : 0;
        }

        /// <summary>
        /// Maps a tag object back to its tracked range; null when there is no tagger or the
        /// tagger's indexer gives none for this tag.
        /// </summary>
        public QuaneniaSoftware.Text.Tagging.TagVersionRange<TG> GetInstance<T, TG>(TG tag) where T : class, QuaneniaSoftware.Text.Tagging.ICollectionTagger<TG>
                                                                                            where TG : QuaneniaSoftware.Text.Tagging.IIndicatorTag
        {
            T _tagger = this.GetTagger<T, TG>(false);
            return _tagger != null ? _tagger[tag] : null;
        }

        /// <summary>
        /// As an iterator, the tagger is looked up when enumeration starts, not when this method is
        /// called, so a tagger created in between is seen.
        /// </summary>
        public System.Collections.Generic.IEnumerable<QuaneniaSoftware.Text.Tagging.TagVersionRange<TG>> GetInstances<T, TG>() where T : class, QuaneniaSoftware.Text.Tagging.ICollectionTagger<TG>
                                                                                                                              where TG : QuaneniaSoftware.Text.Tagging.IIndicatorTag
        {
            T _tagger = this.GetTagger<T, TG>(false);
            if (_tagger != null)
                foreach (QuaneniaSoftware.Text.Tagging.TagVersionRange<TG> _tagVersionRange in _tagger)
                    yield return _tagVersionRange;
        }

        /// <summary>
        /// This overload is not an iterator itself, so a null line throws at the call, before any
        /// enumeration; it then delegates with the line's full range.
        /// </summary>
        public System.Collections.Generic.IEnumerable<QuaneniaSoftware.Text.Tagging.TagVersionRange<TG>> GetInstances<T, TG>(QuaneniaSoftware.Text.ITextSnapshotLine line) where T : class, QuaneniaSoftware.Text.Tagging.ICollectionTagger<TG>
                                                                                                                                                                          where TG : QuaneniaSoftware.Text.Tagging.IIndicatorTag
        {
            if (line is null)
                throw new System.ArgumentNullException(EncodedStrings.Get(219010));
            return this.GetInstances<T, TG>(line.SnapshotRange);
        }

        /// <summary>
        /// Because this overload uses yield, the deleted-range check below runs only on the first
        /// MoveNext, not when the method is called.
        /// </summary>
        public System.Collections.Generic.IEnumerable<QuaneniaSoftware.Text.Tagging.TagVersionRange<TG>> GetInstances<T, TG>(QuaneniaSoftware.Text.TextSnapshotRange snapshotRange) where T : class, QuaneniaSoftware.Text.Tagging.ICollectionTagger<TG>
                                                                                                                                                                                  where TG : QuaneniaSoftware.Text.Tagging.IIndicatorTag
        {
            // A deleted range is rejected before any tag is examined.
            if (snapshotRange.IsDeleted)
                throw new System.ArgumentNullException(EncodedStrings.Get(224026));

            foreach (QuaneniaSoftware.Text.Tagging.TagVersionRange<TG> tagVersionRange in this.GetInstances<T, TG>())
            {
                // Each tag's range is brought into the snapshot of the query range so both are
                // compared in one text version despite edits since the tag was added.
                QuaneniaSoftware.Text.TextSnapshotRange _range = tagVersionRange.VersionRange.Translate(snapshotRange.Snapshot);
                // Zero-length ranges never overlap, so they get their own tests: a caret query at
                // offset 10 matches a tag spanning 5 to 15 by containment, and a tag at point 12
                // matches a query from 10 to 20 the same way. The else-if chain yields each tag at
                // most once.
                if (snapshotRange.IsZeroLength && _range.Contains(snapshotRange))
                    yield return tagVersionRange;
                else if (_range.IsZeroLength && snapshotRange.Contains(_range))
                    yield return tagVersionRange;
                else if (snapshotRange.OverlapsWith(_range))
                    yield return tagVersionRange;
            }
        }

        /// <summary>
        /// False both when no tagger exists and when the tagger reports the item was not removed.
        /// </summary>
        public bool Remove<T, TG>(TG item) where T : class, QuaneniaSoftware.Text.Tagging.ICollectionTagger<TG>
                                           where TG : QuaneniaSoftware.Text.Tagging.IIndicatorTag
        {
            T _tagger = this.GetTagger<T, TG>(false);
            return _tagger != null && _tagger.Remove(item);
        }

        /// <summary>
        /// Returns how many indicators the tagger removed, or 0 when there is no tagger, so the
        /// predicate is never run in that case.
        /// </summary>
        public int RemoveAll<T, TG>(System.Predicate<QuaneniaSoftware.Text.Tagging.TagVersionRange<TG>> match) where T : class, QuaneniaSoftware.Text.Tagging.ICollectionTagger<TG>
                                                                                                               where TG : QuaneniaSoftware.Text.Tagging.IIndicatorTag
        {
            T _tagger = this.GetTagger<T, TG>(false);
            return _tagger != null ? _tagger.RemoveAll(match) : 0;
        }

        /// <summary>
        /// Like Add, toggling may create the tagger, since toggling on an empty kind has to add the
        /// indicator; the tagger's Toggle decides whether to add or remove.
        /// </summary>
        public QuaneniaSoftware.Text.Tagging.TagVersionRange<TG> Toggle<T, TG>(QuaneniaSoftware.Text.ITextSnapshotLine line, TG item) where T : class, QuaneniaSoftware.Text.Tagging.ICollectionTagger<TG>
                                                                                                                                   where TG : QuaneniaSoftware.Text.Tagging.IIndicatorTag
        {
            T _tagger = this.GetTagger<T, TG>(true);
            return _tagger != null ? _tagger.Toggle(line, item) : null;
        }

        public QuaneniaSoftware.Text.Tagging.TagVersionRange<TG> Toggle<T, TG>(QuaneniaSoftware.Text.TextSnapshotRange range, TG item) where T : class, QuaneniaSoftware.Text.Tagging.ICollectionTagger<TG>
                                                                                                                                        where TG : QuaneniaSoftware.Text.Tagging.IIndicatorTag
        {
            T _tagger = this.GetTagger<T, TG>(true);
            return _tagger != null ? _tagger.Toggle(range, item) : null;
        }
    }

    /// <summary>
    /// Per-kind facade over IIndicatorManager: each member forwards to the generic method with
    /// TTagger and TTag fixed, so callers need not name the type pair.
    /// </summary>
    internal class LineIndicatorManager<TTagger, TTag> : QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators.ILineIndicatorManager<TTagger, TTag>

        where TTagger : class, QuaneniaSoftware.Text.Tagging.ICollectionTagger<TTag>
        where TTag : QuaneniaSoftware.Text.Tagging.IIndicatorTag, new()
    {
        /// <summary>
        /// Required non-null by the constructor; this class keeps no indicator state of its own,
        /// only this reference.
        /// </summary>
        private QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators.IIndicatorManager _indicatorManager;
        public LineIndicatorManager(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators.IIndicatorManager indicatorManager)
        {
            if (indicatorManager is null)
                throw new System.ArgumentNullException(EncodedStrings.Get(219038));

            _indicatorManager = indicatorManager;
        }

        internal QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators.IIndicatorManager IndicatorManager => _indicatorManager;

        /// <summary>
        /// The new() constraint on TTag lets the one-argument overloads make a default tag for the
        /// line.
        /// </summary>
        public QuaneniaSoftware.Text.Tagging.TagVersionRange<TTag> Add(QuaneniaSoftware.Text.ITextSnapshotLine line) => this.Add(line, new TTag());

        public QuaneniaSoftware.Text.Tagging.TagVersionRange<TTag> Add(QuaneniaSoftware.Text.ITextSnapshotLine line, TTag tag) => _indicatorManager.Add<TTagger, TTag>(line, tag);

        public void Clear() => _indicatorManager.Clear<TTagger, TTag>();

        public int Count => _indicatorManager.GetCount<TTagger, TTag>();

        public QuaneniaSoftware.Text.Tagging.TagVersionRange<TTag> FindNext(QuaneniaSoftware.Text.ITextSnapshotLine startingLine, QuaneniaSoftware.Text.Tagging.ITagSearchOptions<TTag> searchOptions) => _indicatorManager.FindNext<TTagger, TTag>(startingLine, searchOptions);

        public System.Collections.Generic.IEnumerable<QuaneniaSoftware.Text.Tagging.TagVersionRange<TTag>> GetInstances() => _indicatorManager.GetInstances<TTagger, TTag>();

        /// <summary>
        /// Null checks and deferred range matching happen in the line overload of
        /// IndicatorManager.GetInstances, not here.
        /// </summary>
        public System.Collections.Generic.IEnumerable<QuaneniaSoftware.Text.Tagging.TagVersionRange<TTag>> GetInstances(QuaneniaSoftware.Text.ITextSnapshotLine line) => _indicatorManager.GetInstances<TTagger, TTag>(line);

        public bool Remove(TTag tag) => _indicatorManager.Remove<TTagger, TTag>(tag);

        public int RemoveAll(System.Predicate<QuaneniaSoftware.Text.Tagging.TagVersionRange<TTag>> match) => _indicatorManager.RemoveAll<TTagger, TTag>(match);

        /// <summary>
        /// Indexer lookup with no-create semantics, so it is null for any tag while no tagger of
        /// this kind exists.
        /// </summary>
        public QuaneniaSoftware.Text.Tagging.TagVersionRange<TTag> this[TTag tag] => _indicatorManager.GetInstance<TTagger, TTag>(tag);

        /// <summary>
        /// A fresh default tag is made on every call, so whether this adds or removes depends on
        /// how the tagger's Toggle treats the line's existing indicators.
        /// </summary>
        public QuaneniaSoftware.Text.Tagging.TagVersionRange<TTag> Toggle(QuaneniaSoftware.Text.ITextSnapshotLine line) => this.Toggle(line, new TTag());

        public QuaneniaSoftware.Text.Tagging.TagVersionRange<TTag> Toggle(QuaneniaSoftware.Text.ITextSnapshotLine line, TTag tag) => _indicatorManager.Toggle<TTagger, TTag>(line, tag);
    }
}
