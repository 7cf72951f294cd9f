using System;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Languages.DotNet;
using QuaneniaSoftware.Text.Languages.DotNet.Ast.Implementation;
using QuaneniaSoftware.Text.Languages.DotNet.Reflection;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Languages.DotNet.Resolution;
using QuaneniaSoftware.Text.Languages.DotNet.Resolution.Implementation;

namespace QuaneniaSoftware.Internal {
	/// <summary>
	/// Encapsulates the current context of the IDE concerning language support.
	/// </summary>
	/// <remarks>
	/// This class implements the <see cref="IDotNetContext"/> interface.
	/// </remarks>
	internal class DotNetContext : IDotNetContext {

		private int? argumentIndex;
		private TextSnapshotOffset? argumentListSnapshotOffset;
		private TextSnapshotOffset? argumentSnapshotOffset;
		private IAstNode containingAstNode;
		private TypeDeclaration containingAstTypeDeclaration;
		private TextSnapshotRange? initializationSnapshotRange;
		private DotNetContextKind kind;
		private IDotNetContextLocation location;
		private IProjectAssembly projectAssembly;
		private TextSnapshotOffset snapshotOffset;
		private Expression targetExpression;
		private TextSnapshotOffset? targetSnapshotOffset;

		/// <summary>
		/// Initializes a new instance of the DotNetContext class.
		/// </summary>
		/// <param name="snapshotOffset">The current snapshot offset.</param>
		/// <param name="kind">The kind of context.</param>
		public DotNetContext(TextSnapshotOffset snapshotOffset, DotNetContextKind kind) {
			// A deleted offset is refused up front, so SnapshotOffset, which has no public setter,
			// always refers to live text.
			if (snapshotOffset.IsDeleted) throw new ArgumentNullException(LanguageResources.ArgumentNull_SnapshotOffsetIsDeleted);
			this.SnapshotOffset = snapshotOffset;
			this.Kind = kind;
		}

		/// <summary>
		/// Gets the zero-based argument index into the current method invocation expression argument list.
		/// </summary>
		/// <value>The zero-based argument index into the current method invocation expression argument list.</value>
		public int? ArgumentIndex {
			get { return argumentIndex; }
			internal set { argumentIndex = value; }
		}

		/// <summary>
		/// Gets the snapshot offset of the start of the current method invocation expression's argument list.
		/// </summary>
		/// <value>The snapshot offset of the start of the current method invocation expression's argument list.</value>
		public TextSnapshotOffset? ArgumentListSnapshotOffset {
			get { return argumentListSnapshotOffset; }
			internal set { argumentListSnapshotOffset = value; }
		}

		/// <summary>
		/// Gets the snapshot offset of the start of the argument at the <see cref="IDotNetContext.ArgumentIndex"/>.
		/// </summary>
		/// <value>The snapshot offset of the start of the argument at the ArgumentIndex.</value>
		public TextSnapshotOffset? ArgumentSnapshotOffset {
			get { return argumentSnapshotOffset; }
			internal set { argumentSnapshotOffset = value; }
		}
		
		/// <summary>
		/// Gets the current <see cref="IAstNode"/> closest to the <see cref="IDotNetContext.SnapshotOffset"/>.
		/// </summary>
		/// <value>An <see cref="IAstNode"/> instance.</value>
		public IAstNode ContainingAstNode {
			get { return containingAstNode; }
			internal set { containingAstNode = value; }
		}

		/// <summary>
		/// Gets the current <see cref="TypeDeclaration"/> containing the caret position.
		/// </summary>
		/// <value>A <see cref="TypeDeclaration"/>.</value>
		public TypeDeclaration ContainingAstTypeDeclaration {
			// The first TypeDeclaration found is cached, so later changes to ContainingAstNode do
			// not refresh it once it is set.
			get {
				// A null result is not cached, so the parent chain is walked again on each read
				// until a type declaration is found.
				if (this.containingAstTypeDeclaration == null) {
					IAstNode containingNode = this.ContainingAstNode;
					// The walk goes from the closest node outward through Parent links, so the
					// innermost enclosing type wins when types are nested.
					while (containingNode != null) {
						this.containingAstTypeDeclaration = containingNode as TypeDeclaration;
						if (this.containingAstTypeDeclaration != null) break;
						containingNode = containingNode.Parent;
					}
				}
				return this.containingAstTypeDeclaration;
			}
		}

		/// <summary>
		/// Determines whether the specified <see cref="object"/> is equal to the current <see cref="object"/>.
		/// </summary>
		/// <param name="obj">The <see cref="object"/> to compare with the current <see cref="object"/>.</param>
		/// <returns>True if the specified <see cref="object"/> is equal to the current <see cref="object"/>; otherwise, false.</returns>
		public override bool Equals(object obj) {
			// Only InitializationSnapshotRange is compared; two contexts with different offsets,
			// kinds or targets still count as equal if their ranges match, and two null ranges are
			// equal.
			DotNetContext that = obj as DotNetContext;
			return (that != null) && (that.InitializationSnapshotRange == this.InitializationSnapshotRange);
		}

		/// <summary>
		/// Serves as a hash function for a particular type. 
		/// </summary>
		/// <returns>A hash code for the <see cref="object"/>.</returns>
		public override int GetHashCode() {
			// The hash uses SnapshotOffset while Equals uses InitializationSnapshotRange, so
			// hashed collections rely on both agreeing for contexts that compare equal.
			return this.SnapshotOffset.GetHashCode();
		}

		/// <summary>
		/// Gets the snapshot range of the initialization expression of the current declaration.
		/// </summary>
		/// <value>A <see cref="TextSnapshotRange"/>.</value>
		public TextSnapshotRange? InitializationSnapshotRange {
			get { return initializationSnapshotRange; }
			internal set { initializationSnapshotRange = value; }
		}

		/// <summary>
		/// Gets the kind of context.
		/// </summary>
		/// <value>A <see cref="DotNetContextKind"/> enumeration.</value>
		public DotNetContextKind Kind {
			get { return kind; }
			internal set { kind = value; }
		}

		/// <summary>
		/// Gets the <see cref="IDotNetContextLocation"/> of the context.
		/// </summary>
		/// <value>An <see cref="IDotNetContextLocation"/> that indicates the context's location.</value>
		public IDotNetContextLocation Location {
			get { return location; }
			internal set { location = value; }
		}
		
		/// <summary>
		/// Gets the <see cref="IProjectAssembly"/> instance loaded for this context.
		/// </summary>
		/// <value>An <see cref="IProjectAssembly"/>.</value>
		public IProjectAssembly ProjectAssembly {
			get { return projectAssembly; }
			internal set { projectAssembly = value; }
		}

		/// <summary>
		/// Resolves the target <see cref="Expression"/> and returns a result set.
		/// </summary>
		/// <returns>An <see cref="IResolverResultSet"/>, or <c>null</c> if it was unable to be resolved.</returns>
		public IResolverResultSet Resolve() {
			// Null is returned when there is no project assembly or it has no resolver, so callers
			// must handle a null result.
			IResolverResultSet result = null;
			if (this.ProjectAssembly != null) {
				IResolver resolver = this.ProjectAssembly.Resolver;
				if (resolver != null) {
					// TargetExpression is passed as it stands, even when null; the request carries
					// this context so the resolver can read the offset, location and enclosing
					// type.
					ResolverRequest resolverRequest = new ResolverRequest(this.TargetExpression);
					resolverRequest.Context = this;
					result = resolver.Resolve(resolverRequest);
				}
			}
			return result;
		}

		/// <summary>
		/// Gets the current snapshot offset for the context.
		/// </summary>
		/// <value>The current snapshot offset for the context.</value>
		public TextSnapshotOffset SnapshotOffset {
			get { return snapshotOffset; }
			private set { snapshotOffset = value; }
		}

		/// <summary>
		/// Gets the target <see cref="Expression"/> that is going to be evaluated.
		/// </summary>
		/// <value>An <see cref="Expression"/>.</value>
		public Expression TargetExpression {
			get { return targetExpression; }
			internal set { targetExpression = value; }
		}

		/// <summary>
		/// Gets the current snapshot offset for the context within the current <see cref="IExpression"/>.
		/// </summary>
		/// <value>The current snapshot offset for the context.</value>
		public TextSnapshotOffset? TargetSnapshotOffset {
			get { return targetSnapshotOffset; }
			internal set { targetSnapshotOffset = value; }
		}

	}

}
