using System;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Languages.DotNet;
using QuaneniaSoftware.Text.Languages.DotNet.Ast.Implementation;
using QuaneniaSoftware.Text.Languages.DotNet.Reflection;
using QuaneniaSoftware.Text.Languages.DotNet.Resolution;
using QuaneniaSoftware.Text.Languages.DotNet.Resolution.Implementation;
using QuaneniaSoftware.Text.Parsing;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Provides an implementation of the <see cref="IDotNetContext"/> interface.
	/// </summary>
	internal class DotNetContext : IDotNetContext
	{
		/// <summary>
		/// Cache for ContainingAstTypeDeclaration. It is filled on first read and never cleared, so
		/// a later change to ContainingAstNode does not refresh it.
		/// </summary>
		private TypeDeclaration containingAstTypeDeclaration;
		private IDotNetContextLocation location;

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DotNetContext"/> class.
		/// </summary>
		/// <param name="snapshotOffset">The snapshot offset.</param>
		/// <param name="kind">The context kind.</param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="snapshotOffset"/> is specified and <see cref="TextSnapshotOffset.IsDeleted"/> is <c>true</c>.
		/// </exception>
		public DotNetContext(TextSnapshotOffset snapshotOffset, DotNetContextKind kind)
		{
			// Only a deleted offset is rejected. Any live offset is accepted, and nothing is
			// checked against Kind.
			if (snapshotOffset.IsDeleted)
				throw new ArgumentNullException("snapshotOffset");

			// SnapshotOffset has a private setter, so it is fixed here. Every other property is
			// filled in after construction by internal setters.
			this.SnapshotOffset = snapshotOffset;
			this.Kind = kind;
		}

		#endregion

		#region ArgumentIndex

		/// <summary>
		/// Gets or sets the location, relative to the <see cref="ArgumentListSnapshotOffset"/>.
		/// </summary>
		/// <value>
		/// An <see cref="Int32"/> value that represent the location, or <c>null</c> if not provided.
		/// </value>
		/// <remarks>
		/// This property should never be <c>null</c> when <see cref="Kind"/> returns one of the following:
		/// <see cref="DotNetContextKind.Argument"/>, <see cref="DotNetContextKind.IndexerArgument"/>,
		/// <see cref="DotNetContextKind.GenericArgument"/>.
		/// </remarks>
		public int? ArgumentIndex { get; internal set; }

		#endregion

		#region ArgumentListSnapshotOffset

		/// <summary>
		/// Gets or sets the snapshot offset.
		/// </summary>
		/// <value>The snapshot offset.</value>
		/// <remarks>
		/// This property should never be <c>null</c> when <see cref="Kind"/> returns one of the following:
		/// <see cref="DotNetContextKind.Argument"/>, <see cref="DotNetContextKind.IndexerArgument"/>,
		/// <see cref="DotNetContextKind.GenericArgument"/>.
		/// </remarks>
		public TextSnapshotOffset? ArgumentListSnapshotOffset { get; internal set; }

		#endregion

		#region ArgumentSnapshotOffset

		/// <summary>
		/// Gets or sets the snapshot offset.
		/// </summary>
		/// <value>The snapshot offset.</value>
		/// <remarks>
		/// This property should never be <c>null</c> when <see cref="Kind"/> returns one of the following:
		/// <see cref="DotNetContextKind.Argument"/>, <see cref="DotNetContextKind.IndexerArgument"/>,
		/// <see cref="DotNetContextKind.GenericArgument"/>.
		/// </remarks>
		public TextSnapshotOffset? ArgumentSnapshotOffset { get; internal set; }

		#endregion

		#region ContainingAstNode

		/// <summary>
		/// Gets the containing analyzed code object.
		/// </summary>
		/// <value>An analyzed code object.</value>
		public IAstNode ContainingAstNode { get; internal set; }

		#endregion

		#region ContainingAstTypeDeclaration

		/// <summary>
		/// Gets the containing type declaration.
		/// </summary>
		/// <value>A <see cref="TypeDeclaration"/> containing the context.</value>
		public TypeDeclaration ContainingAstTypeDeclaration
		{
			get
			{
				// A null result is not cached as "none found". If no TypeDeclaration exists, the
				// walk runs again on every read.
				if (this.containingAstTypeDeclaration == null)
				{
					// Walks up the Parent chain from ContainingAstNode and stops at the first
					// TypeDeclaration, so the innermost (nested) type wins. A null
					// ContainingAstNode yields null.
					for (IAstNode astNode = this.ContainingAstNode; (astNode != null) && (this.containingAstTypeDeclaration == null); astNode = astNode.Parent)
					{
						this.containingAstTypeDeclaration = astNode as TypeDeclaration;
					}
				}

				return this.containingAstTypeDeclaration;
			}
		}

		#endregion

		#region Equals

		/// <summary>
		/// Determines whether the specified object is equal to the current object.
		/// </summary>
		/// <returns>
		/// true if the specified object is equal to the current object; otherwise, false.
		/// </returns>
		/// <param name="obj">The object to compare with the current object. </param>
		/// <filterpriority>2</filterpriority>
		public override bool Equals(object obj)
		{
			// Any object that is not a DotNetContext, including null, is never equal.
			var other = obj as DotNetContext;
			if (other != null)
			{
				// Equality depends only on InitializationSnapshotRange. Two contexts match when
				// both ranges are null or the ranges compare equal. Kind, SnapshotOffset and the
				// other properties are ignored.
				if (this.InitializationSnapshotRange != null)
					return this.InitializationSnapshotRange == other.InitializationSnapshotRange;
				return other.InitializationSnapshotRange == null;
			}

			return false;
		}

		#endregion

		#region GetHashCode

		/// <summary>
		/// Serves as a hash function for a particular type. 
		/// </summary>
		/// <returns>
		/// A hash code for the current <see cref="T:System.Object"/>.
		/// </returns>
		/// <filterpriority>2</filterpriority>
		public override int GetHashCode()
		{
			return this.InitializationSnapshotRange.GetHashCode();
		}

		#endregion

		#region InitializationSnapshotRange

		/// <summary>
		/// Gets or sets an invariant object.
		/// </summary>
		/// <value>An invariant object that represents an initialization snapshot range.</value>
		public TextSnapshotRange? InitializationSnapshotRange { get; internal set; }

		#endregion

		#region Kind

		/// <summary>
		/// Gets or sets the context kind.
		/// </summary>
		/// <value>A <see cref="DotNetContextKind"/> value.</value>
		public DotNetContextKind Kind { get; internal set; }

		#endregion

		#region Location

		/// <summary>
		/// Gets or sets the context's location.
		/// </summary>
		/// <value>An <see cref="IDotNetContextLocation"/> instance.</value>
		public IDotNetContextLocation Location
		{
			get => this.location;
			internal set => this.location = value;
		}

		#endregion

		#region ProjectAssembly

		/// <summary>
		/// Gets the project assembly.
		/// </summary>
		/// <value>An <see cref="IProjectAssembly"/>, or <c>null</c> if none.</value>
		public IProjectAssembly ProjectAssembly { get; internal set; }

		#endregion

		#region Resolve

		/// <summary>
		/// Resolves this context using the current <see cref="ProjectAssembly"/>, if any.
		/// </summary>
		/// <returns>An <see cref="IResolverResultSet"/>, or <c>null</c> if not resolvable.</returns>
		public IResolverResultSet Resolve()
		{
			// Returns null when there is no ProjectAssembly or it has no resolver.
			// TargetExpression is passed as it stands, even if null, and this context rides along
			// on the request.
			var resolver = this.ProjectAssembly?.Resolver;
			return resolver?.Resolve(new ResolverRequest(this.TargetExpression) {Context = this});
		}

		#endregion

		#region SnapshotOffset

		/// <summary>
		/// Gets or sets the snapshot offset.
		/// </summary>
		/// <value>The snapshot offset.</value>
		public TextSnapshotOffset SnapshotOffset { get; private set; }

		#endregion

		#region TargetExpression

		/// <summary>
		/// Gets or sets the target expression.
		/// </summary>
		/// <value>An <see cref="Expression"/> instance.</value>
		/// <remarks>
		/// The target expression is the expression that the context is for.
		/// </remarks>
		public Expression TargetExpression { get; internal set; }

		#endregion

		#region TargetSnapshotOffset

		/// <summary>
		/// Gets or sets the snapshot offset.
		/// </summary>
		/// <value>The snapshot offset.</value>
		/// <remarks>
		/// This property should never be <c>null</c> when <see cref="Kind"/> returns one of the following:
		/// <see cref="DotNetContextKind.Expression"/>, <see cref="DotNetContextKind.Argument"/>,
		/// <see cref="DotNetContextKind.IndexerArgument"/>.
		/// </remarks>
		public TextSnapshotOffset? TargetSnapshotOffset { get; internal set; }

		#endregion
	}
}
