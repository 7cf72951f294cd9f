#region Using Directives
using System;
using System.Collections.Generic;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins;
#endregion

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation {

	/// <summary>
	/// Provides quick info for the indicator tags shown in the indicator margin.
	/// </summary>
	public class IndicatorQuickInfoProvider : QuickInfoProviderBase {
		// This class encapsulates an instance of an indicator quick info provider context
		private class IndicatorQuickInfoProviderContext {
			#region Constructors
				
			/// <summary>
			/// Initializes a new instance of the <see cref="IndicatorQuickInfoProviderContext"/> class.
			/// </summary>
			public IndicatorQuickInfoProviderContext() : base() {
			}

			#endregion

			#region Overrides

			/// <summary>
			/// Determines whether the specified <see cref="Object" /> is equal to the current object.
			/// </summary>
			/// <param name="obj">The object to compare with the current object.</param>
			/// <returns>
			/// <c>true</c> if the specified <see cref="Object" /> is equal to the current object; otherwise, <c>false</c>.
			/// </returns>
			public override bool Equals(object obj) {
				IndicatorQuickInfoProviderContext test = obj as IndicatorQuickInfoProviderContext;
				if (test == null) return false;
				// Contexts compare equal when they wrap equal tag ranges, and GetHashCode uses the
				// same value to stay consistent.
				return (test.Tag).Equals(this.Tag);
			}

			/// <summary>
			/// Returns a hash code for this instance.
			/// </summary>
			/// <returns>
			/// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
			/// </returns>
			public override int GetHashCode() {
				return this.Tag.GetHashCode();
			}

			#endregion

			#region Public Properties

			/// <summary>
			/// The indicator tag.
			/// </summary>
			public TagSnapshotRange<IIndicatorTag> Tag { get; set; }

			#endregion
		}

		#region Base Class Overrides

		/// <summary>
		/// Gets the context types that this instance uses behind the scenes.
		/// </summary>
		/// <value>A collection of <see cref="Type" /> instances.</value>
		protected override IEnumerable<Type> ContextTypes {
			get {
				return new Type[] { typeof(IndicatorQuickInfoProviderContext) };
			}
		}

		/// <summary>
		/// Returns a context for the specified <see cref="IHitTestResult" />.
		/// </summary>
		/// <param name="hitTestResult">The hit test information used to determine the context.</param>
		/// <returns>A context object, or <c>null</c> if no context could be retrieved.</returns>
		public override object GetContext(IHitTestResult hitTestResult) {
			IndicatorQuickInfoProviderContext result = null;

			if (hitTestResult == null) throw new ArgumentNullException(nameof(hitTestResult));
			// Only hits on the indicator margin that have both a view and a view line produce a
			// context. Any other hit returns null.
			if ((hitTestResult.Type == HitTestResultType.ViewMargin) && (hitTestResult.ViewMargin.Key == EditorViewMarginKeys.Indicator) && (hitTestResult.View != null) && (hitTestResult.ViewLine != null)) {
				ITagAggregator<IIndicatorTag> tagger = hitTestResult.View.CreateTagAggregator<IIndicatorTag>();
				IEnumerable<TagSnapshotRange<IIndicatorTag>> tags = (tagger != null) ? tagger.GetTags(new NormalizedTextSnapshotRangeCollection(new TextSnapshotRange[] { hitTestResult.ViewLine.SnapshotRange }), null) : null;
				if (tags != null) {
					foreach (TagSnapshotRange<IIndicatorTag> tagSnapshotRange in tags) {
						// Tags without a content provider are skipped, so RequestSession can call
						// the provider without a null check.
						if (tagSnapshotRange == null) continue;
						if (tagSnapshotRange.Tag == null) continue;
						if (tagSnapshotRange.Tag.ContentProvider == null) continue;

						TextRange lineRange = hitTestResult.ViewLine.TextRange;
						// Only tags whose start offset lies on the hovered line qualify. When
						// several qualify, the last one found wins because result is overwritten.
						if (lineRange.IntersectsWith(tagSnapshotRange.SnapshotRange.StartOffset)) {
							result = new IndicatorQuickInfoProviderContext { Tag = tagSnapshotRange };
						}
					}
				}
			}

			return result;
		}
				
		/// <summary>
		/// Returns a context for the specified <see cref="IEditorView" /> and offset.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView" /> to use to determine the context.</param>
		/// <param name="offset">The document position to use to determine the context.</param>
		/// <returns>A context object, or <c>null</c> if no context could be retrieved.</returns>
		public override object GetContext(IEditorView view, int offset) {
			// No need to implement, but meets the interface requirement
			return null;
		}

		/// <summary>
		/// Returns a value indicating if a quick info session was started.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView" /> for which the session is to be started.</param>
		/// <param name="context">The context to use for the session.</param>
		/// <returns>
		///   <c>true</c> if a quick info session was started; otherwise, <c>false</c>.
		/// </returns>
		protected override bool RequestSession(IEditorView view, object context) {
			if ((view != null) && (context is IndicatorQuickInfoProviderContext indicatorContext)) {
				var session = new QuickInfoSession();
				session.Context = context;
				// A provider that returns null content starts no session.
				session.Content = indicatorContext.Tag.Tag.ContentProvider.GetContent();
				if (session.Content != null) {
					IEditorViewMargin margin = view.Margins[EditorViewMarginKeys.Indicator];
					// No popup opens unless the indicator margin exists and a view line is found
					// for the tag's start offset.
					ITextViewLine viewLine = margin != null ? view.GetViewLine(indicatorContext.Tag.SnapshotRange.StartOffset) : null;
					if (viewLine != null) {
						// Use line area for popup
						var bounds = view.TransformFromTextArea(viewLine.Bounds);
						// The popup area spans the margin from x = 0 and grows by 2 above and 2
						// below the line. For example, a line at y = 40 with height 16 becomes y =
						// 38 with height 20.
						bounds.X = 0;
						bounds.Y -= 2;
						bounds.Width = margin.VisualElement.ActualWidth;
						bounds.Height += 4;

						// The popup is placed below that area, relative to the view's visual
						// element.
						session.Open(view, PlacementMode.Bottom, view.VisualElement, bounds);
						return true;
					}
				}
			}

			// Session not started
			return false;
		}

		#endregion
	}

}
