using System;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining.Implementation {
	/// <summary>
	/// Represents a base class for a TokenOutliner object outlining source tokens.
	/// </summary>
	public abstract class TokenOutliningSourceBase : IOutliningSource {
		
		// Semi-private
		private ITextSnapshotReader textReader;
		/// <summary>
		/// Cached so consecutive offsets inside the same token skip the reader lookup.
		/// </summary>
		private QuaneniaSoftware.Text.Lexing.IToken token;

		#region GetNodeActionForToken

		/// <summary>
		/// Gets the action that should be performed for the specified token. If no action
		/// should be performed, returns <see cref="OutliningNodeAction.None"/>.
		/// </summary>
		/// <param name="token">The <see cref="QuaneniaSoftware.Text.Lexing.IToken"/> to get the outlining action for.</param>
		/// <param name="definition">[out] If the return value is not None, contains the definition to use for the new node.</param>
		/// <returns>
		/// The action that should be performed for the specified token. If no action
		/// should be performed, returns <see cref="OutliningNodeAction.None"/>.
		/// </returns>
		[SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "1#")]
		[SuppressMessage("Microsoft.Maintainability", "CA1500:VariableNamesShouldNotMatchFieldNames", MessageId = "token")]
		protected abstract OutliningNodeAction GetNodeActionForToken(QuaneniaSoftware.Text.Lexing.IToken token, out IOutliningNodeDefinition definition);

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="TokenOutliningSourceBase"/> class.
		/// </summary>
		/// <param name="snapshot">The source snapshot.</param>
		protected TokenOutliningSourceBase(ITextSnapshot snapshot) {
			// Unlike RangeOutliningSourceBase, a null snapshot is rejected because the reader is
			// needed for every lookup.
			if (snapshot == null)
				throw new ArgumentNullException("snapshot");
			
			// The reader's start offset is arbitrary; GetNodeAction repositions it on every call.
			this.textReader = snapshot.GetReader(0);
		}

		#endregion

		#region GetNodeAction

		/// <summary>
		/// Returns the action that should be performed at the specified offset. If no action
		/// should be performed, returns <see cref="OutliningNodeAction.None"/>.
		/// </summary>
		/// <param name="offset">[in] The offset to search for. [out] The offset that contains the action.</param>
		/// <param name="definition">[out] If the return value is not None, contains the definition to use for the new node.</param>
		/// <returns>
		/// The action that should be performed at the specified offset. If no action
		/// should be performed, returns <see cref="OutliningNodeAction.None"/>.
		/// </returns>
		/// <remarks>
		/// If this method returns an action other than <see cref="OutliningNodeAction.None"/> when the same
		/// token is passed as in the previous call, the specified token will not be passed to this method
		/// in another call because a call is only made for offsets where the token starts.
		/// </remarks>
		public virtual OutliningNodeAction GetNodeAction(ref int offset, out IOutliningNodeDefinition definition) {
			// Update the token
			this.textReader.Offset = offset;
			// The reader is moved first so that Token reflects the requested offset; the cached
			// token is replaced only when the offset leaves it.
			if ((this.token == null) || (!this.token.Contains(offset)))
				this.token = this.textReader.Token;

			// No token at this offset: None is returned and offset is unchanged.
			if (this.token == null) {
				definition = null;
				return OutliningNodeAction.None;
			}

			int endOffset = this.token.EndOffset;
			// Actions are only considered on a token's first or last character. Other offsets jump
			// to the last character, so the token is seen at most twice.
			if ((endOffset == offset + 1) || (this.token.StartOffset == offset)) {
				OutliningNodeAction actionValue = this.GetNodeActionForToken(this.token, out definition);

				// Get the start action
				if (actionValue == OutliningNodeAction.Start) {
					// Start counts only at the first character; either way offset moves past the
					// token, for example token 20..25 moves it to 25.
					bool isAtStart = (this.token.StartOffset == offset);
					offset = endOffset;
					return (isAtStart ? OutliningNodeAction.Start : OutliningNodeAction.None);
				}

				// Get the end action
				else if (actionValue == OutliningNodeAction.End) {
					// End counts only on the last character, with offset left unchanged. Queried
					// at the first character, offset moves to the last one, for example 24 for
					// token 20..25, for a second call. A one-character token satisfies both tests.
					if (endOffset == offset + 1)
						return OutliningNodeAction.End;

					offset = endOffset - 1;
					return OutliningNodeAction.None;
				}

				// Tokens with no action are skipped entirely.
				offset = endOffset;
				return OutliningNodeAction.None;
			}

			offset = endOffset - 1;
			definition = null;
			return OutliningNodeAction.None;
		}
		
		#endregion
	}
}
