namespace QuaneniaSoftware.Internal
{
    using System;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using System.Diagnostics.CodeAnalysis;
    using QuaneniaSoftware.Text;
    using QuaneniaSoftware.Text.Tagging;
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators;
    
    /// <summary>
    /// Provides management for a single text range indicator.
    /// </summary>
    /// <typeparam name="TCollectionTagger">The collection tagger type.</typeparam>
    /// <typeparam name="TIndicatorTag">The tag type.</typeparam>
    internal class SingleTextRangeIndicatorManager<TCollectionTagger, TIndicatorTag>
        : ISingleTextRangeIndicatorManager<TCollectionTagger, TIndicatorTag>
        where TCollectionTagger : class, ICollectionTagger<TIndicatorTag>
        where TIndicatorTag : IIndicatorTag, new()
    {
        private IIndicatorManager indicatorManager;
    
        /// <summary>
        /// Initializes a new instance of the <see cref="SingleTextRangeIndicatorManager{TCollectionTagger, TIndicatorTag}"/> class.
        /// </summary>
        /// <param name="indicatorManager">The internal <see cref="IIndicatorManager"/> object.</param>
        /// <exception cref="ArgumentNullException"><paramref name="indicatorManager"/> is <see langword="null"/>.</exception>
        public SingleTextRangeIndicatorManager(IIndicatorManager indicatorManager) 
        {
            // The manager is required up front so that later calls never need a null check.
            if (indicatorManager == null) throw new ArgumentNullException(nameof(indicatorManager));
            this.indicatorManager = indicatorManager;
        }
    
        /// <summary>
        /// Gets the internal <see cref="IIndicatorManager"/> object.
        /// </summary>
        internal IIndicatorManager InternalIndicatorManager
        {
            get { return indicatorManager; }
        }
    
        /// <summary>
        /// Clears the instance.
        /// </summary>
        public void Clear() 
        {
            indicatorManager.Clear<TCollectionTagger, TIndicatorTag>();
        }
    
        /// <summary>
        /// Returns the current instance.
        /// </summary>
        public TagVersionRange<TIndicatorTag> GetInstance() 
        {
            // Only the first instance the manager enumerates is returned, because SetInstance
            // clears before adding and so keeps at most one range for this tagger and tag type. An
            // empty enumeration gives null.
            foreach (var instance in indicatorManager.GetInstances<TCollectionTagger, TIndicatorTag>()) 
                return instance;
            
            return null;
        }
    
        /// <summary>
        /// Sets the current instance.
        /// </summary>
        /// <param name="textRange">The range of text.</param>
        /// <returns>The <see cref="TagVersionRange{TCollectionTag}"/> object.</returns>
        public TagVersionRange<TIndicatorTag> SetInstance(TextSnapshotRange textRange) 
        {
            // A fresh default tag is created for each call, so tag state never carries over
            // between ranges.
            return this.SetInstance(textRange, new TIndicatorTag());
        }
    
        /// <summary>
        /// Gets the specified instance.
        /// </summary>
        /// <param name="tag">The tag.</param>
        public TagVersionRange<TIndicatorTag> this[TIndicatorTag tag] 
        {
            get
            {
                // This looks the instance up by its tag through the manager, not through the
                // single range that GetInstance returns.
                return this.indicatorManager.GetInstance<TCollectionTagger, TIndicatorTag>(tag);
            }
        }
        
        /// <summary>
        /// Sets the current instance.
        /// </summary>
        /// <param name="textRange">The range of text.</param>
        /// <param name="tag">The tag.</param>
        /// <returns>The <see cref="TagVersionRange{TCollectionTag}"/> object.</returns>
        public TagVersionRange<TIndicatorTag> SetInstance(TextSnapshotRange textRange, TIndicatorTag tag) 
        {
            // Clearing first keeps the single-range rule; without it each call would add another
            // indicator next to the old one.
            this.Clear();
            return this.indicatorManager.Add<TCollectionTagger, TIndicatorTag>(textRange, tag);
        }
        
    }
    }
