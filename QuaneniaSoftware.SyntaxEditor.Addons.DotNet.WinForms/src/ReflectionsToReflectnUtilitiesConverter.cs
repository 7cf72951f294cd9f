#define CODE_ANALYSIS

namespace QuaneniaSoftware.Internal;

using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;
using QuaneniaSoftware.Text.Languages.DotNet.Ast;
using QuaneniaSoftware.Text.Languages.DotNet.Ast.Implementation;
using QuaneniaSoftware.Text.Languages.DotNet.Reflection;
using GenericParameterAttributes = System.Reflection.GenericParameterAttributes;
using ReflectionQualifiedName = QuaneniaSoftware.Text.Languages.DotNet.Reflection.Implementation.QualifiedName;
using ReflectionSimpleName = QuaneniaSoftware.Text.Languages.DotNet.Reflection.Implementation.SimpleName;
using SourceFileLocation = QuaneniaSoftware.Text.Languages.DotNet.Reflection.Implementation.SourceFileLocation;
using TextRange = QuaneniaSoftware.Text.TextRange;

/// <summary>
/// Converts the AST nodes of a compilation unit to reflection objects, such as types and members.
/// </summary>
[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
internal class ReflectionsToReflectnUtilitiesConverter {
	/// <summary>
	/// Fixed node identifier used to recognize constructor declarations without a type test.
	/// </summary>
	private const int ConstructorDeclarationId = 10028;
	/// <summary>
	/// Masks only the access bits of a member's flags, so they can serve as the default access of
	/// an accessor.
	/// </summary>
	private const TypeMember.MemberFlags AccessModifierMask = TypeMember.MemberFlags.Public | TypeMember.MemberFlags.Family | TypeMember.MemberFlags.Assembly | TypeMember.MemberFlags.Private;

	/// <summary>
	/// Keyed by type definition, this holds the name each type's TupleElementNames attribute gave,
	/// so a property with that name can be marked as default.
	/// </summary>
	private Dictionary<ITypeDefinition, string> cacheNamedTupleNames = new Dictionary<ITypeDefinition, string>();
	private bool caseSensitive;
	private Stack<ReflectedNamespace> namespaceStack = new Stack<ReflectedNamespace>();
	private IAssemblyName assemblyName;
	private string fileName;
	private List<ITypeDefinition> typeDefinitions = new List<ITypeDefinition>();
	private List<List<ITypeParameter>> typeParameters = new List<List<ITypeParameter>>();
	/// <summary>
	/// -1 means no generic scope is active. Each level indexes the matching list in typeParameters.
	/// </summary>
	private int typeReferenceLevel = -1;

	/// <summary>
	/// Initializes a new instance of the <see cref="ReflectionsToReflectnUtilitiesConverter"/> class.
	/// </summary>
	/// <param name="assemblyName">An <see cref="IAssemblyName"/> that identifies the assembly that contains the reflected types.</param>
	/// <param name="fileName">The name of the file that declares the reflected types.</param>
	/// <param name="caseSensitive">A value indicating whether to compare names in a case-sensitive manner.</param>
	public ReflectionsToReflectnUtilitiesConverter(IAssemblyName assemblyName, string fileName, bool caseSensitive) : base() {
		if (assemblyName == null) throw new ArgumentNullException(nameof(assemblyName));
		this.assemblyName = assemblyName;
		this.fileName = fileName;
		this.caseSensitive = caseSensitive;
	}

	/// <summary>
	/// Adds the directives.
	/// </summary>
	/// <param name="reflectedNamespace">The <see cref="ReflectedNamespace"/>.</param>
	/// <param name="node">The <see cref="IAstNode"/>.</param>
	private static void AddDirectives(ReflectedNamespace reflectedNamespace, IAstNode node) {
		if (node is UsingDirectiveSection usingDirectiveSection) {
			if (usingDirectiveSection.HasDirectives) {
				foreach (var directive in usingDirectiveSection.Directives) {
					if (directive.Name == null || !directive.Name.HasIdentifiers)
						continue;
					if (string.IsNullOrEmpty(directive.Alias)) {
						reflectedNamespace.UsingDirectives.Add(new ReflectedUsingDirective(new ReflectionQualifiedName(directive.Name), (directive.Modifiers & Modifiers.Static) == Modifiers.Static));
					} else {
						reflectedNamespace.AliasedUsingDirectives.Add(
							new ReflectedAliasedUsingDirective(directive.Alias,
								new ReflectionQualifiedName(directive.Name)));
					}
				}
			}
		} else {
			var externAliasDirectiveSection = node as ExternalAliasDirectiveSection;
			if (externAliasDirectiveSection != null && externAliasDirectiveSection.HasDirectives) {
				foreach (var directive in externAliasDirectiveSection.Directives) {
					if (!string.IsNullOrEmpty(directive.Alias)) {
						reflectedNamespace.ExternalAliasDirectives.Add(new ReflectedExternalAliasDirective(directive.Alias));
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns the source file location for the specified nodes.
	/// </summary>
	/// <param name="node"> A <see cref="AstNodeBase"/> that represents the node that declares the source location the reflected instance represents.</param>
	/// <param name="nameNode">A <see cref="SimpleName"/> that represents the node whose start marks the name of the reflected instance.</param>
	/// <returns>A <see cref="SourceFileLocation"/> object that identifies the range of text the node represents.</returns>
	private SourceFileLocation GetSourceFileLocation(AstNodeBase node, SimpleName nameNode) {
		if (node != null) {
			// A node missing either offset gets the Deleted range, while the name offset may still
			// be null.
			return new SourceFileLocation(fileName, node.StartOffset != null && node.EndOffset != null ? new TextRange(node.StartOffset.Value, node.EndOffset.Value) : TextRange.Deleted, nameNode?.StartOffset);
		}
		return null;
	}

	/// <summary>
	/// Gets the visibility from access modifiers.
	/// </summary>
	/// <param name="modifiers">A <see cref="Modifiers"/> bitmask.</param>
	/// <param name="defaultValue">The value to return when no access modifier is specified.</param>
	/// <returns>A <see cref="TypeBase.TypeFlags"/> bitmask.</returns>
	private static TypeBase.TypeFlags GetAccessModifierFlags(Modifiers modifiers, TypeBase.TypeFlags defaultValue) {
		if ((modifiers & Modifiers.Public) == Modifiers.Public) return TypeBase.TypeFlags.Public;
		if ((modifiers & Modifiers.FamilyOrAssembly) == Modifiers.FamilyOrAssembly) return TypeBase.TypeFlags.FamilyOrAssembly;
		if ((modifiers & Modifiers.Family) == Modifiers.Family) return TypeBase.TypeFlags.Family;
		if ((modifiers & Modifiers.Assembly) == Modifiers.Assembly) return TypeBase.TypeFlags.Assembly;
		if ((modifiers & Modifiers.Private) == Modifiers.Private) return TypeBase.TypeFlags.Private;
		return defaultValue;
	}

	/// <summary>
	/// Gets the visibility from access modifiers.
	/// </summary>
	/// <param name="modifiers">A <see cref="Modifiers"/> bitmask.</param>
	/// <param name="defaultValue">The value to return when no access modifier is specified.</param>
	/// <returns>A <see cref="TypeMember.MemberFlags"/> bitmask.</returns>
	private static TypeMember.MemberFlags GetAccessModifierFlags(Modifiers modifiers, TypeMember.MemberFlags defaultValue) {
		if ((modifiers & Modifiers.Public) == Modifiers.Public) return TypeMember.MemberFlags.Public;
		if ((modifiers & Modifiers.FamilyOrAssembly) == Modifiers.FamilyOrAssembly) return TypeMember.MemberFlags.FamilyOrAssembly;
		if ((modifiers & Modifiers.Family) == Modifiers.Family) return TypeMember.MemberFlags.Family;
		if ((modifiers & Modifiers.Assembly) == Modifiers.Assembly) return TypeMember.MemberFlags.Assembly;
		if ((modifiers & Modifiers.Private) == Modifiers.Private) return TypeMember.MemberFlags.Private;
		return defaultValue;
	}

	/// <summary>
	/// Gets the type parameters of the specified declaration.
	/// </summary>
	/// <param name="typeDeclaration">The declaration whose type parameters to get.</param>
	/// <returns>A list of type parameters.</returns>
	private static IList<TypeParameter> GetTypeParameters(TypeDeclaration typeDeclaration) {
		if (typeDeclaration == null) throw new ArgumentNullException(nameof(typeDeclaration));

		switch (typeDeclaration.Kind) {
			case TypeDeclarationKind.Class:
				var classDeclaration = (ClassDeclaration)typeDeclaration;
				if (classDeclaration.HasTypeParameters) return classDeclaration.TypeParameters;
				break;
			case TypeDeclarationKind.Delegate:
				var delegateDeclaration = (DelegateDeclaration)typeDeclaration;
				if (delegateDeclaration.HasTypeParameters) return delegateDeclaration.TypeParameters;
				break;
			case TypeDeclarationKind.Interface:
				var interfaceDeclaration = (InterfaceDeclaration)typeDeclaration;
				if (interfaceDeclaration.HasTypeParameters) return interfaceDeclaration.TypeParameters;
				break;
			case TypeDeclarationKind.Structure:
				var structureDeclaration = (StructureDeclaration)typeDeclaration;
				if (structureDeclaration.HasTypeParameters) return structureDeclaration.TypeParameters;
				break;
		}
		return null;
	}

	/// <summary>
	/// Converts the specified type to a type reference.
	/// </summary>
	/// <param name="type">The type to convert.</param>
	/// <returns>An <see cref="ITypeReference"/> that represents the type.</returns>
	private ITypeReference ConvertType(QualifiedName type) {
		if (type == null) throw new ArgumentNullException(nameof(type));

		// Only the last identifier's type arguments make a reference generic. A qualified name
		// such as "Outer<int>.Inner" is treated as non-generic here.
		if (type.HasIdentifiers && type.Identifiers.Last().HasTypeArguments) {
			GenericTypeReference genericTypeReference = new();
			AddQualifier(genericTypeReference, type);
			return genericTypeReference;
		}

		// Only a single identifier without type arguments can name a type parameter. Qualified or
		// generic names skip the scope search.
		if (type.HasIdentifiers && type.Identifiers.Count == 1 && !type.Identifiers[0].HasTypeArguments) {
			// Possibly a type parameter reference
			for (var i = typeReferenceLevel; i >= 0; i--) {
				foreach (var typeParameter in typeParameters[i]) {
					if (typeParameter != null && string.Compare(type.Identifiers[0].Text, typeParameter.Name, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase) == 0) {
						// A bare type parameter name resolves to the type parameter object itself.
						// With array ranks, as in "T[]", a sealed public type reference is built
						// instead.
						if (!type.HasArrayRankSpecifiers)
							return typeParameter;

						var typeReference = new TypeReference();
						typeReference.Flags |= TypeBase.TypeFlags.Public;
						typeReference.Flags |= TypeBase.TypeFlags.IsSealed;
						typeReference.QualifiedNameCore = new ReflectionQualifiedName(type);
						return typeReference;
					}
				}
			}
		}

		// Not a type parameter reference
		TypeReference typeReference2 = new();
		InitializeTypeReference(typeReference2, type);
		return typeReference2;
	}

	/// <summary>
	/// Initializes the generic type reference and adds its type arguments.
	/// </summary>
	/// <param name="typeReference">The <see cref="GenericTypeReference"/>.</param>
	/// <param name="type">The <see cref="QualifiedName"/>.</param>
	private void AddQualifier(GenericTypeReference typeReference, QualifiedName type) {
		if (typeReference == null) throw new ArgumentNullException(nameof(typeReference));
		if (type == null) throw new ArgumentNullException(nameof(type));
		if ((!type.HasIdentifiers) || !(type.Identifiers.Last().HasTypeArguments))
			throw new ArgumentOutOfRangeException(nameof(type));

		InitializeTypeReference(typeReference, type);
		typeReference.Flags |= TypeBase.TypeFlags.IsGeneric;

		var arguments = type.Identifiers.Last().TypeArguments;
		if (arguments != null && arguments.Count > 0) {
			typeReference.TypeArgumentsCore = new TypeReferenceCollection();
			foreach (var typeArgument in arguments) {
				typeReference.TypeArgumentsCore.Add(ConvertType(typeArgument));
			}
			typeReference.TypeArgumentsCore.SetReadOnly(true);
		}
	}

	/// <summary>
	/// Initializes the type reference from the specified type.
	/// </summary>
	/// <param name="typeReference">The <see cref="TypeReference"/> to initialize.</param>
	/// <param name="type">A <see cref="QualifiedName"/> that represents the type.</param>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
	private void InitializeTypeReference(TypeReference typeReference, QualifiedName type) {
		if (typeReference == null) throw new ArgumentNullException(nameof(typeReference));
		if (type == null) throw new ArgumentNullException(nameof(type));

		if (type.HasArrayRankSpecifiers) {
			typeReference.Flags |= TypeBase.TypeFlags.Public;
			typeReference.Flags |= TypeBase.TypeFlags.IsSealed;
		}
		if (type.HasIdentifiers)
			typeReference.QualifiedNameCore = new ReflectionQualifiedName(type);
	}

	/// <summary>
	/// Converts the specified constructor declaration to a constructor.
	/// </summary>
	/// <param name="constructor">The constructor to initialize.</param>
	/// <param name="declaringType">The type that declares the constructor.</param>
	/// <param name="constructorDeclaration">The declaration that specifies the constructor.</param>
	private void ConvertConstructorDeclaration(ConstructorMember constructor, ITypeDefinition declaringType, ConstructorDeclaration constructorDeclaration) {
		if (constructor == null) throw new ArgumentNullException(nameof(constructor));
		if (constructorDeclaration == null) throw new ArgumentNullException(nameof(constructorDeclaration));

		ConvertTypeMemberDeclaration(constructor, declaringType, constructorDeclaration);
		constructor.SourceFileLocationCore = GetSourceFileLocation(constructorDeclaration, constructorDeclaration.Name);
		// Constructors get a fixed name depending on whether they are static, so the declared name
		// plays no part in member identity.
		constructor.NameCore = constructor.IsStatic ? "STATIC_CONSTRUCTOR_NAME" : "INSTANCE_CONSTRUCTOR_NAME";

		// Parameters
		if (constructorDeclaration.HasParameters) {
			constructor.ParametersCore = new ParameterCollection();
			foreach (var parameterDeclaration in constructorDeclaration.Parameters) {
				ReflectedParameter parameter = new();
				ConvertParameterDeclaration(parameter, parameterDeclaration, constructor);
				constructor.ParametersCore.Add(parameter);
			}
			constructor.ParametersCore.SetReadOnly(true);
		}
	}

	/// <summary>
	/// Converts the specified event declarator to an event.
	/// </summary>
	/// <param name="eventMember">The event to initialize.</param>
	/// <param name="declaringType">The type that declares the event.</param>
	/// <param name="eventDeclaration">The declaration that specifies the event.</param>
	/// <param name="declarator">The declarator that names the event.</param>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "EventHandler")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "QuaneniaSoftware.Text.Languages.DotNet.Ast.Implementation.SimpleName.set_Text(System.String)")]
	private void ConvertEventDeclaration(EventMember eventMember, ITypeDefinition declaringType, EventDeclaration eventDeclaration, VariableDeclarator declarator) {
		if (eventMember == null) throw new ArgumentNullException(nameof(eventMember));
		if (eventDeclaration == null) throw new ArgumentNullException(nameof(eventDeclaration));
		if (declarator == null) throw new ArgumentNullException(nameof(declarator));

		ConvertTypeMemberDeclaration(eventMember, declaringType, eventDeclaration);
		eventMember.NameCore = declarator.Name == null ? null : declarator.Name.Text;

		if (eventDeclaration.DelegateType != null) {
			eventMember.EventTypeCore = ConvertType(eventDeclaration.DelegateType);
		} else if (eventDeclaration.DelegateDeclaration != null) {
			// An inline delegate declaration with no name is given "<event>EventHandler", which
			// sets the name on the shared syntax node itself.
			if (eventDeclaration.DelegateDeclaration.Name == null)
				eventDeclaration.DelegateDeclaration.Name = new SimpleName() { Text = eventMember.NameCore + "EventHandler" };
			string namespaceName = declaringType != null ? declaringType.Namespace : null;
			// A null namespace is replaced by an empty string because ConvertTypeDeclaration
			// rejects null. The delegate type is also registered in typeDefinitions as a nested
			// type of the declaring type.
			eventMember.EventTypeCore = ConvertTypeDeclaration(namespaceName ?? string.Empty, declaringType, eventDeclaration.DelegateDeclaration);
		}

		eventMember.SourceFileLocationCore = GetSourceFileLocation(eventDeclaration, declarator.Name);
	}

	/// <summary>
	/// Converts the specified enumeration member declaration to a field.
	/// </summary>
	/// <param name="field">The field to initialize.</param>
	/// <param name="declaringType">The enumeration that declares the field.</param>
	/// <param name="enumerationMemberDeclaration">The declaration that specifies the field.</param>
	private void ConvertEnumerationMemberDeclaration(FieldMember field, ITypeDefinition declaringType, EnumerationMemberDeclaration enumerationMemberDeclaration) {
		if (field == null) throw new ArgumentNullException(nameof(field));
		if (enumerationMemberDeclaration == null) throw new ArgumentNullException(nameof(enumerationMemberDeclaration));

		ConvertTypeMemberDeclaration(field, declaringType, enumerationMemberDeclaration);
		field.Flags |= TypeMember.MemberFlags.IsLiteral;
		field.NameCore = enumerationMemberDeclaration.Name == null ? null : enumerationMemberDeclaration.Name.Text;
		field.FieldTypeCore = declaringType;
		field.SourceFileLocationCore = GetSourceFileLocation(enumerationMemberDeclaration, enumerationMemberDeclaration.Name);
	}

	/// <summary>
	/// Converts the specified field declarator to a field.
	/// </summary>
	/// <param name="field">The field to initialize.</param>
	/// <param name="declaringType">The type that declares the field.</param>
	/// <param name="fieldDeclaration">The declaration that specifies the field.</param>
	/// <param name="declarator">The declarator that names the field.</param>
	private void ConvertFieldDeclaration(FieldMember field, ITypeDefinition declaringType, FieldDeclaration fieldDeclaration, VariableDeclarator declarator) {
		if (field == null) throw new ArgumentNullException(nameof(field));
		if (fieldDeclaration == null) throw new ArgumentNullException(nameof(fieldDeclaration));
		if (declarator == null) throw new ArgumentNullException(nameof(declarator));

		ConvertTypeMemberDeclaration(field, declaringType, fieldDeclaration);
		if (declarator.Kind == VariableDeclaratorKind.Constant)
			field.Flags |= TypeMember.MemberFlags.IsLiteral | TypeMember.MemberFlags.IsStatic;
		field.NameCore = declarator.Name == null ? null : declarator.Name.Text;
		field.FieldTypeCore = declarator.Type == null ? null : ConvertType(declarator.Type);
		if (declarator.Type != null && declarator.Type.IsDynamic)
			field.Flags |= TypeMember.MemberFlags.IsDynamic;
		field.SourceFileLocationCore = GetSourceFileLocation(fieldDeclaration, declarator.Name);
	}

	/// <summary>
	/// Converts the specified generic method declaration to a method.
	/// </summary>
	/// <param name="method">The method to initialize.</param>
	/// <param name="declaringType">The reflected type that will contain the reflected method.</param>
	/// <param name="methodDeclaration">The declaration that specifies the method.</param>
	private void ConvertGenericMethodDeclaration(GenericMethodMember method, ITypeDefinition declaringType, MethodDeclaration methodDeclaration) {
		if (method == null) throw new ArgumentNullException(nameof(method));
		if (methodDeclaration == null) throw new ArgumentNullException(nameof(methodDeclaration));
		// A method without type parameters is rejected here, because the generic flags would
		// otherwise be set with no type parameter collection behind them.
		if (!methodDeclaration.HasTypeParameters) throw new ArgumentNullException(nameof(methodDeclaration));

		// The generic flags and type parameters are set before ConvertMethodDeclaration runs,
		// because that method reads IsGenericMethodDefinition to decide whether to push the type
		// parameters as a scope.
		method.Flags |= TypeMember.MemberFlags.IsGeneric;
		method.Flags |= TypeMember.MemberFlags.IsGenericMethodDefinition;

		// Type parameters
		method.TypeParametersCore = new TypeParameterCollection();
		int position = 0;
		foreach (var typeParameterDeclaration in methodDeclaration.TypeParameters) {
			ReflectedTypeParameter typeParameter = new();
			ConvertTypeParameter(typeParameter, typeParameterDeclaration, position++);
			typeParameter.DeclaringMethodCore = method;
			method.TypeParametersCore.Add(typeParameter);
		}
		method.TypeParametersCore.SetReadOnly(true);
		ConvertMethodDeclaration(method, declaringType, methodDeclaration);
	}

	/// <summary>
	/// Converts the specified generic type declaration and its type parameters.
	/// </summary>
	/// <param name="memberType">The type to initialize.</param>
	/// <param name="namespaceName">The qualified namespace that contains the type.</param>
	/// <param name="declaringNamespace">The declaring namespace that contains the reflected type.</param>
	/// <param name="declaringType">The reflected type that contains the reflected type.</param>
	/// <param name="typeDeclaration">The declaration that specifies the type.</param>
	private void ConvertGenericTypeDeclaration(GenericMemberType memberType, string namespaceName, INamespaceDeclaration declaringNamespace, ITypeDefinition declaringType, TypeDeclaration typeDeclaration) {
		if (memberType == null) throw new ArgumentNullException(nameof(memberType));
		if (typeDeclaration == null) throw new ArgumentNullException(nameof(typeDeclaration));

		// Type parameters are filled in before ConvertTypeDeclaration runs. That method reads them
		// to push a resolution scope for base types and members.
		var typeParameterDeclarations = GetTypeParameters(typeDeclaration);
		if (typeParameterDeclarations != null) {
			memberType.TypeParametersCore = new TypeParameterCollection();
			int position = 0;
			foreach (var typeParameterDeclaration in typeParameterDeclarations) {
				ReflectedTypeParameter typeParameter = new();
				ConvertTypeParameter(typeParameter, typeParameterDeclaration, position++);
				typeParameter.DeclaringTypeCore = memberType;
				memberType.TypeParametersCore.Add(typeParameter);
			}
			memberType.TypeParametersCore.SetReadOnly(true);
		}

		ConvertTypeDeclaration(memberType, namespaceName, declaringNamespace, declaringType, typeDeclaration);
	}

	/// <summary>
	/// Converts the specified method declaration to a method.
	/// </summary>
	/// <param name="method">The method to initialize.</param>
	/// <param name="declaringType">The type that declares the method.</param>
	/// <param name="methodDeclaration">The declaration that specifies the method.</param>
	private void ConvertMethodDeclaration(MethodMember method, ITypeDefinition declaringType, MethodDeclaration methodDeclaration) {
		if (method == null) throw new ArgumentNullException(nameof(method));
		if (methodDeclaration == null) throw new ArgumentNullException(nameof(methodDeclaration));

		ConvertTypeMemberDeclaration(method, declaringType, methodDeclaration);
		if ((methodDeclaration.Modifiers & Modifiers.Async) == Modifiers.Async)
			method.Flags |= TypeMember.MemberFlags.IsAsync;

		method.NameCore = methodDeclaration.Name == null ? null : methodDeclaration.Name.Text;
		// A generic method's type parameters are pushed for its return type and parameter list, so
		// types such as "T" resolve to the method's parameters. The Pop at the end of this method
		// pairs with this push.
		if (method.IsGenericMethodDefinition)
			ConvertTypeParameters(method.TypeParameters);
		method.ReturnTypeCore = methodDeclaration.ReturnType == null || methodDeclaration.ReturnType.Type == null ? null : ConvertType(methodDeclaration.ReturnType.Type);
		method.SourceFileLocationCore = GetSourceFileLocation(methodDeclaration, methodDeclaration.Name);
		if (methodDeclaration.ReturnType != null && methodDeclaration.ReturnType.Type != null && methodDeclaration.ReturnType.Type.IsDynamic)
			method.Flags |= TypeMember.MemberFlags.IsDynamic;

		// Parameters
		if (methodDeclaration.HasParameters) {
			bool isFirstParameter = true;
			method.ParametersCore = new ParameterCollection();
			foreach (var parameterDeclaration in methodDeclaration.Parameters) {
				ReflectedParameter parameter = new();
				ConvertParameterDeclaration(parameter, parameterDeclaration, method);
				method.ParametersCore.Add(parameter);

				// Extension methods
				if (isFirstParameter && method.IsStatic) {
					if (parameter.IsExtension)
						method.Flags |= TypeMember.MemberFlags.IsExtension;
					else if (method.IsExtension)
						parameter.Flags |= ReflectedParameter.ParameterFlags.IsExtension;
				}
				isFirstParameter = false;
			}
			method.ParametersCore.SetReadOnly(true);
		}
		if (method.IsGenericMethodDefinition)
			Pop();
	}

	/// <summary>
	/// Converts the attributes of the specified class, delegate, enumeration, interface, or structure declaration to type flags.
	/// </summary>
	/// <param name="memberType">The type to initialize.</param>
	/// <param name="typeDeclaration">The declaration that specifies the type.</param>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
	private void ConvertTypeAttributes(MemberType memberType, TypeDeclaration typeDeclaration) {
		if (memberType == null) throw new ArgumentNullException(nameof(memberType));
		if (typeDeclaration == null) throw new ArgumentNullException(nameof(typeDeclaration));

		// Basic characteristics
		#region switch (typeDeclaration.Kind) ...

		switch (typeDeclaration.Kind) {
			case TypeDeclarationKind.Class:
				memberType.Flags |= TypeBase.TypeFlags.IsClass;

				var classDeclaration = typeDeclaration as ClassDeclaration;

				if (classDeclaration != null && classDeclaration.IsStandardModule) {
					memberType.Flags |= TypeBase.TypeFlags.IsStandardModule;
				}

				break;
			case TypeDeclarationKind.Delegate:
				memberType.Flags |= TypeBase.TypeFlags.IsDelegate;
				break;
			case TypeDeclarationKind.Enumeration:
				memberType.Flags |= TypeBase.TypeFlags.IsEnumeration;
				break;
			case TypeDeclarationKind.Interface:
				memberType.Flags |= TypeBase.TypeFlags.IsInterface;
				break;
			case TypeDeclarationKind.Structure:
				memberType.Flags |= TypeBase.TypeFlags.IsStructure;
				break;
		}

		memberType.Flags |= GetAccessModifierFlags(typeDeclaration.Modifiers, TypeBase.TypeFlags.Assembly);

		if (GetTypeParameters(typeDeclaration) != null) {
			memberType.Flags |= TypeBase.TypeFlags.IsGeneric;
			memberType.Flags |= TypeBase.TypeFlags.IsGenericTypeDefinition;
		}
		if ((typeDeclaration.Modifiers & Modifiers.Abstract) == Modifiers.Abstract)
			memberType.Flags |= TypeBase.TypeFlags.IsAbstract;
		if ((typeDeclaration.Modifiers & Modifiers.Final) == Modifiers.Final)
			memberType.Flags |= TypeBase.TypeFlags.IsSealed;

		#endregion

		if (typeDeclaration.HasAttributeSections) {
			foreach (var attributeSection in typeDeclaration.AttributeSections) {
				if (attributeSection != null && attributeSection.HasAttributes) {
					foreach (var attribute in attributeSection.Attributes) {
						if (attribute != null && (attribute.Type != null) && attribute.Type.HasIdentifiers) {
							var attributeName = attribute.Type.Identifiers.LastOrDefault();
							if (attributeName != null && (!attributeName.HasTypeArguments)) {
								switch (attributeName.Text) {
									case "Flags":
									case "FlagsAttribute":
										if (!attribute.HasArguments)
											continue;

										var argument = attribute.Arguments[0];
										if (argument == null)
											continue;

										if (argument.Expression is not MemberAccess memberAccess || memberAccess.Name is null)
											continue;

										// Flags(All) and Flags(None) are matched by the last
										// identifier only, ignoring case, and only from the first
										// argument.
										if (string.Compare(memberAccess.Name.Text, "All", StringComparison.OrdinalIgnoreCase) == 0)
											memberType.Flags |= TypeBase.TypeFlags.FlagsAllTrue;
										else if (string.Compare(memberAccess.Name.Text, "None", StringComparison.OrdinalIgnoreCase) == 0)
											memberType.Flags |= TypeBase.TypeFlags.FlagsAllFalse;
										continue;
									case "Conditional":
									case "ConditionalAttribute":
										memberType.Flags |= TypeBase.TypeFlags.HasConditionalAttribute;
										continue;
									case "TupleElementNames":
									case "TupleElementNamesAttribute":
										if (attribute.HasArguments) {
											var firstArgument = attribute.Arguments[0];
											if (firstArgument is not null) {
												if (firstArgument.Expression is LiteralExpression literalExpression) {
													// Only a literal first argument is cached, and a
													// later TupleElementNames attribute on the same type
													// replaces an earlier one.
													cacheNamedTupleNames[memberType] = literalExpression.StringValue;
												}
											}
										}
										continue;
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Converts the type declaration into the reflected type.
	/// </summary>
	/// <param name="memberType">The <see cref="MemberType"/> to initialize.</param>
	/// <param name="namespaceName">The name of the namespace.</param>
	/// <param name="declaringNamespace">The <see cref="INamespaceDeclaration"/>.</param>
	/// <param name="declaringType">The <see cref="ITypeDefinition"/>.</param>
	/// <param name="typeDeclaration">The <see cref="TypeDeclaration"/>.</param>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "QuaneniaSoftware.Text.Languages.DotNet.Ast.Implementation.SimpleName.set_Text(System.String)")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "MulticastDelegate")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "ValueType")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	private void ConvertTypeDeclaration(MemberType memberType, string namespaceName, INamespaceDeclaration declaringNamespace, ITypeDefinition declaringType, TypeDeclaration typeDeclaration) {
		// A null namespaceName is rejected. The global namespace is passed as an empty string.
		if (memberType == null) throw new ArgumentNullException(nameof(memberType));
		if (namespaceName == null) throw new ArgumentNullException(nameof(namespaceName));
		if (typeDeclaration == null) throw new ArgumentNullException(nameof(typeDeclaration));

		// Basic characteristics
		ConvertTypeAttributes(memberType, typeDeclaration);
		memberType.DeclaringAssembly = assemblyName;
		memberType.DeclaringTypeCore = declaringType;
		memberType.DocumentationCore = typeDeclaration.DocumentationComment == null ? null : typeDeclaration.DocumentationComment.Text;
		memberType.NameCore = typeDeclaration.Name.Text;

		// Resolution characteristics
		memberType.NamespaceCore = namespaceName;
		memberType.DeclaringNamespace = declaringNamespace;
		var sourceFileLocation = GetSourceFileLocation(typeDeclaration, typeDeclaration.Name);
		memberType.SourceFileLocations = new SourceFileLocationCollection();
		memberType.SourceFileLocations.Add(sourceFileLocation);
		memberType.SourceFileLocations.SetReadOnly(true);

		// The type's own type parameters are pushed before base types, a delegate's Invoke method
		// and members are converted, so references such as "T" inside the body resolve. The pop
		// near the end of the method pairs with this push.
		if (memberType.IsGenericTypeDefinition)
			ConvertTypeParameters(memberType.TypeParameters);

		// Base types
		IList<QualifiedName> baseTypes = null;
		QualifiedName implicitBase = null;
		IList<IAstNode> bodyMembers = null;
		bool createEmptyConstructor = false;
		switch (typeDeclaration.Kind) {
			case TypeDeclarationKind.Class:
				var classDeclaration = typeDeclaration as ClassDeclaration;
				if (classDeclaration != null) {
					bool hasTypeBase = false;
					if (classDeclaration.HasBaseTypes) {
						baseTypes = classDeclaration.BaseTypes;
						if (baseTypes is not null) {
							foreach (var baseType in baseTypes) {
								// A class already listing a base whose last identifier is "Object"
								// does not get the implicit base added a second time. The test
								// compares the simple name only, with case-sensitive equality.
								if (baseType != null && baseType.HasIdentifiers && baseType.Identifiers.Count > 0 && baseType.Identifiers.Last().Text == "Object") {
									hasTypeBase = true;
									break;
								}
							}
						}
					}
					if (!hasTypeBase) {
						implicitBase = new QualifiedName() { IsGlobal = true };
						implicitBase.Identifiers.Add(new SimpleName() { Text = "System" });
						implicitBase.Identifiers.Add(new SimpleName() { Text = "Object" });
					}
					if (classDeclaration.Body != null && classDeclaration.Body.HasMembers)
						bodyMembers = classDeclaration.Body.Members;
					// Non-static classes without any instance constructor get a synthesized public
					// default constructor, matching what the compiler would generate.
					if ((typeDeclaration.Modifiers & Modifiers.Static) != Modifiers.Static) {
						if ((bodyMembers is null) || (!bodyMembers.Any(IsInstanceConstructor))) {
							createEmptyConstructor = true;
						}
					}
				}
				break;

			case TypeDeclarationKind.Delegate:
				DelegateDeclaration delegateDeclaration = typeDeclaration as DelegateDeclaration;
				if (delegateDeclaration != null) {
					implicitBase = new QualifiedName() { IsGlobal = true };
					implicitBase.Identifiers.Add(new SimpleName() { Text = "System" });
					implicitBase.Identifiers.Add(new SimpleName() { Text = "MulticastDelegate" });

					// Invoke method
					MethodMember invokeMethod = new MethodMember() {
						DeclaringTypeCore = memberType,
						Flags = TypeMember.MemberFlags.Public | TypeMember.MemberFlags.IsVirtual,
						NameCore = "Invoke",
						ReturnTypeCore = delegateDeclaration.ReturnType == null || delegateDeclaration.ReturnType.Type == null ? null : ConvertType(delegateDeclaration.ReturnType.Type)
					};
					if (delegateDeclaration.HasParameters) {
						invokeMethod.ParametersCore = new ParameterCollection();
						foreach (var parameterDeclaration in delegateDeclaration.Parameters) {
							ReflectedParameter parameter = new();
							ConvertParameterDeclaration(parameter, parameterDeclaration, invokeMethod);
							invokeMethod.ParametersCore.Add(parameter);
						}
						invokeMethod.ParametersCore.SetReadOnly(true);
					}
					memberType.Members = new MemberCollection();
					memberType.Members.Add(invokeMethod);
					memberType.Members.SetReadOnly(true);
				}
				break;

			case TypeDeclarationKind.Enumeration:
				EnumerationDeclaration enumerationDeclaration = typeDeclaration as EnumerationDeclaration;
				if (enumerationDeclaration != null) {
					implicitBase = new QualifiedName() { IsGlobal = true };
					implicitBase.Identifiers.Add(new SimpleName() { Text = "System" });
					implicitBase.Identifiers.Add(new SimpleName() { Text = "Enum" });
					if (enumerationDeclaration.Body != null && enumerationDeclaration.Body.HasMembers) {
						// The enumeration's members are copied into a fresh array. Any loop
						// direction fills the same positions.
						bodyMembers = new IAstNode[enumerationDeclaration.Body.Members.Count];
						for (int i = bodyMembers.Count - 1; i >= 0; i--) bodyMembers[i] = enumerationDeclaration.Body.Members[i];
					}
				}
				break;

			case TypeDeclarationKind.Interface:
				InterfaceDeclaration interfaceDeclaration = typeDeclaration as InterfaceDeclaration;
				if (interfaceDeclaration != null) {
					if (interfaceDeclaration.HasBaseTypes) baseTypes = interfaceDeclaration.BaseTypes;
					if (interfaceDeclaration.Body != null && interfaceDeclaration.Body.HasMembers)
						bodyMembers = interfaceDeclaration.Body.Members;
				}
				break;

			case TypeDeclarationKind.Structure:
				StructureDeclaration structureDeclaration = typeDeclaration as StructureDeclaration;
				if (structureDeclaration != null) {
					implicitBase = new QualifiedName() { IsGlobal = true };
					implicitBase.Identifiers.Add(new SimpleName() { Text = "System" });
					implicitBase.Identifiers.Add(new SimpleName() { Text = "ValueType" });
					if (structureDeclaration.HasBaseTypes) baseTypes = structureDeclaration.BaseTypes;
					if (structureDeclaration.Body != null && structureDeclaration.Body.HasMembers)
						bodyMembers = structureDeclaration.Body.Members;
					if ((typeDeclaration.Modifiers & Modifiers.Static) != Modifiers.Static) {
						// For structures only a parameterless instance constructor suppresses the
						// synthesized default one, because other constructors do not replace it.
						if ((bodyMembers is null) || (!bodyMembers.Any(IsParameterlessInstanceConstructor))) {
							createEmptyConstructor = true;
						}
					}
				}
				break;
		}

		// Set results
		if (baseTypes != null || implicitBase is not null) {
			memberType.BaseTypes = new TypeReferenceCollection();
			if (baseTypes is not null) {
				foreach (QualifiedName baseType in baseTypes) memberType.BaseTypes.Add(ConvertType(baseType));
			}
			if (implicitBase is not null)
				memberType.BaseTypes.Add(ConvertType(implicitBase));
			memberType.BaseTypes.SetReadOnly(true);
		}

		bool hasExtensionMethod = false;
		if (createEmptyConstructor || bodyMembers != null) {
			List<ITypeMemberDefinition> members = new();
			if (bodyMembers is not null) {

				foreach (IAstNode childNode in bodyMembers) {
					if (childNode != null) {
						// Check for nested type
						if (childNode is TypeDeclaration typeDeclaration2) {
							// Nested types are converted through the registering overload, which
							// adds them to typeDefinitions and to the declaring type's nested
							// types, rather than to the members list.
							ConvertTypeDeclaration(namespaceName, memberType, typeDeclaration2);
						} else {
							TypeMemberDeclaration typeMemberDeclaration = childNode as TypeMemberDeclaration;
							if (typeMemberDeclaration != null) {
								// Convert the node to a type member
								TypeMember[] newTypeMembers = null;
								switch (typeMemberDeclaration.Kind) {
									case TypeMemberDeclarationKind.Constructor:
										newTypeMembers = new TypeMember[1] { new ConstructorMember() };
										ConvertConstructorDeclaration(newTypeMembers[0] as ConstructorMember, memberType, typeMemberDeclaration as ConstructorDeclaration);
										break;

									case TypeMemberDeclarationKind.EnumerationMember:
										newTypeMembers = new TypeMember[1] { new FieldMember() };
										ConvertEnumerationMemberDeclaration(newTypeMembers[0] as FieldMember, memberType, typeMemberDeclaration as EnumerationMemberDeclaration);
										break;

									case TypeMemberDeclarationKind.Event:
										EventDeclaration eventDeclaration = typeMemberDeclaration as EventDeclaration;
										// Each declarator of a multi-name event or field
										// declaration becomes its own member that shares the
										// declaration's modifiers and source location. A
										// declaration with no declarators adds nothing.
										newTypeMembers = new TypeMember[eventDeclaration.Declarators.Count];
										for (int i = eventDeclaration.Declarators.Count - 1; i >= 0; i--) {
											newTypeMembers[i] = new EventMember();
											ConvertEventDeclaration(newTypeMembers[i] as EventMember, memberType, eventDeclaration, eventDeclaration.Declarators[i]);
										}
										break;

									case TypeMemberDeclarationKind.Field:
										FieldDeclaration fieldDeclaration = typeMemberDeclaration as FieldDeclaration;
										newTypeMembers = new TypeMember[fieldDeclaration.Declarators.Count];
										for (int i = fieldDeclaration.Declarators.Count - 1; i >= 0; i--) {
											newTypeMembers[i] = new FieldMember();
											ConvertFieldDeclaration(newTypeMembers[i] as FieldMember, memberType, fieldDeclaration, fieldDeclaration.Declarators[i]);
										}
										break;

									case TypeMemberDeclarationKind.Method:
										MethodDeclaration methodDeclaration = typeMemberDeclaration as MethodDeclaration;
										if (methodDeclaration != null) {
											if (methodDeclaration.HasTypeParameters) {
												newTypeMembers = new TypeMember[1] { new GenericMethodMember() };
												ConvertGenericMethodDeclaration(newTypeMembers[0] as GenericMethodMember, memberType, methodDeclaration);
											} else {
												newTypeMembers = new TypeMember[1] { new MethodMember() };
												ConvertMethodDeclaration(newTypeMembers[0] as MethodMember, memberType, methodDeclaration);
											}
											// Only top-level static types with an extension method
											// are flagged as holding extension methods. Standard
											// modules are flagged unconditionally.
											if (newTypeMembers[0].IsExtension)
												hasExtensionMethod = true;
										}
										break;

									case TypeMemberDeclarationKind.Operator:
										newTypeMembers = new TypeMember[1] { new OperatorMember() };
										ConvertOperatorDeclaration(newTypeMembers[0] as OperatorMember, memberType, typeMemberDeclaration as OperatorDeclaration);
										break;

									case TypeMemberDeclarationKind.Property:
										newTypeMembers = new TypeMember[1] { new PropertyMember() };
										ConvertPropertyDeclaration(newTypeMembers[0] as PropertyMember, memberType, typeMemberDeclaration as PropertyDeclaration);
										break;
								}
								if (newTypeMembers != null)
									members.AddRange(newTypeMembers);
							}
						}
					}
				}
			}
			if (createEmptyConstructor) {
				members.Add(new EmptyPublicDefaultConstructor(memberType));
			}
			if (members.Count > 0) {
				// Members are sorted by name with the converter's case sensitivity. A null name
				// sorts as an empty string, so nameless members come first.
				members.Sort(this.Compare);
				memberType.Members = new MemberCollection();
				foreach (ITypeMemberDefinition typeMember in members) {
					memberType.Members.Add(typeMember);
				}
				memberType.Members.SetReadOnly(true);
			}
		}
		if ((hasExtensionMethod && declaringType == null && (typeDeclaration.Modifiers & Modifiers.Static) == Modifiers.Static) || memberType.IsStandardModule) {
			memberType.Flags |= TypeBase.TypeFlags.HasExtensionMethods;
		}
		if (memberType.IsGenericTypeDefinition)
			Pop();
		// The qualified name is computed last, after the type parameters, namespace and declaring
		// type have all been set, because GetQualifiedName reads them.
		memberType.QualifiedNameCore = GetQualifiedName(memberType);
	}

	/// <summary>
	/// Returns whether the specified node is a non-static constructor declaration.
	/// </summary>
	/// <param name="node">The node to examine.</param>
	/// <returns><c>true</c> if the node is a non-static constructor declaration; otherwise, <c>false</c>.</returns>
	private static bool IsInstanceConstructor(IAstNode node) {
		return node.Id == ConstructorDeclarationId && !((((ConstructorDeclaration)node).Modifiers & Modifiers.Static) == Modifiers.Static);
	}

	/// <summary>
	/// Returns whether the specified node is a non-static constructor declaration without parameters.
	/// </summary>
	/// <param name="node">The node to examine.</param>
	/// <returns><c>true</c> if the node is a non-static constructor declaration without parameters; otherwise, <c>false</c>.</returns>
	private static bool IsParameterlessInstanceConstructor(IAstNode node) {
		if (node.Id != ConstructorDeclarationId)
			return false;
		var constructorDeclaration = node as ConstructorDeclaration;
		if (constructorDeclaration == null || (constructorDeclaration.Modifiers & Modifiers.Static) == Modifiers.Static)
			return false;
		if (constructorDeclaration.Parameters == null)
			return true;
		return !constructorDeclaration.Parameters.Any();
	}

	/// <summary>
	/// Converts the given <see cref="TypeMemberDeclaration"/> base class data to a given a <see cref="TypeMember"/>.
	/// </summary>
	/// <param name="typeMember">The type member to give reflection data to from the conversion.</param>
	/// <param name="declaringType">The reflected type declaring the <paramref name="typeMember"/>.</param>
	/// <param name="typeMemberDeclaration">The type member declaration to get reflection data from in the conversion.</param>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
	private void ConvertTypeMemberDeclaration(TypeMember typeMember, ITypeDefinition declaringType, TypeMemberDeclaration typeMemberDeclaration) {
		if (typeMember == null) throw new ArgumentNullException(nameof(typeMember));
		if (typeMemberDeclaration == null) throw new ArgumentNullException(nameof(typeMemberDeclaration));

		// Basic characteristics
		typeMember.DeclaringTypeCore = declaringType;
		typeMember.DocumentationCore = typeMemberDeclaration.DocumentationComment == null ? null : typeMemberDeclaration.DocumentationComment.Text;

		switch (typeMemberDeclaration.Kind) {
			case TypeMemberDeclarationKind.Constructor:
				typeMember.Flags |= TypeMember.MemberFlags.Constructor;
				break;

			case TypeMemberDeclarationKind.Event:
				typeMember.Flags |= TypeMember.MemberFlags.Event;
				break;

			case TypeMemberDeclarationKind.EnumerationMember:
			case TypeMemberDeclarationKind.Field:
				typeMember.Flags |= TypeMember.MemberFlags.Field;
				break;

			case TypeMemberDeclarationKind.Method:
				typeMember.Flags |= TypeMember.MemberFlags.Method;
				break;

			case TypeMemberDeclarationKind.Operator:
				typeMember.Flags |= TypeMember.MemberFlags.Operator;
				break;

			case TypeMemberDeclarationKind.Property:
				typeMember.Flags |= TypeMember.MemberFlags.Property;
				break;
		}
		if (typeMemberDeclaration.Kind == TypeMemberDeclarationKind.EnumerationMember)
			typeMember.Flags |= TypeMember.MemberFlags.Public;
		else
			typeMember.Flags |= GetAccessModifierFlags(typeMemberDeclaration.Modifiers, declaringType != null && declaringType.Kind == TypeDefinitionKind.Interface ? TypeMember.MemberFlags.Public : TypeMember.MemberFlags.Private);
		if ((typeMemberDeclaration.Modifiers & Modifiers.Abstract) == Modifiers.Abstract)
			typeMember.Flags |= TypeMember.MemberFlags.IsAbstract;
		if ((typeMemberDeclaration.Modifiers & Modifiers.Final) == Modifiers.Final)
			typeMember.Flags |= TypeMember.MemberFlags.IsFinal;
		if ((typeMemberDeclaration.Modifiers & Modifiers.ReadOnly) == Modifiers.ReadOnly)
			typeMember.Flags |= TypeMember.MemberFlags.IsReadOnly;
		if ((typeMemberDeclaration.Modifiers & Modifiers.Static) == Modifiers.Static)
			typeMember.Flags |= TypeMember.MemberFlags.IsStatic;
		if ((typeMemberDeclaration.Modifiers & Modifiers.Virtual) == Modifiers.Virtual)
			typeMember.Flags |= TypeMember.MemberFlags.IsVirtual;

		if (typeMemberDeclaration.HasAttributeSections) {
			foreach (var attributeSection in typeMemberDeclaration.AttributeSections) {
				if (attributeSection != null && attributeSection.HasAttributes) {
					foreach (var attribute in attributeSection.Attributes) {
						if (attribute != null && attribute.Type != null && attribute.Type.HasIdentifiers) {
							var attributeName = attribute.Type.Identifiers.LastOrDefault();
							if (attributeName != null && (!attributeName.HasTypeArguments)) {
								switch (attributeName.Text) {
									case "Flags":
									case "FlagsAttribute":
										if (!attribute.HasArguments)
											continue;

										var argument = attribute.Arguments[0];
										if (argument == null)
											continue;

										if (argument.Expression is not MemberAccess memberAccess || memberAccess.Name is null)
											continue;

										if (string.Compare(memberAccess.Name.Text, "All", StringComparison.OrdinalIgnoreCase) == 0)
											typeMember.Flags |= TypeMember.MemberFlags.FlagsAllTrue;
										else if (string.Compare(memberAccess.Name.Text, "None", StringComparison.OrdinalIgnoreCase) == 0)
											typeMember.Flags |= TypeMember.MemberFlags.FlagsAllFalse;
										continue;
									case "Extension":
									case "ExtensionAttribute":
										// The Extension attribute counts only on static methods
										// that have at least one parameter, since the first
										// parameter is the extended type.
										if ((typeMember.Kind == TypeMemberDefinitionKind.Method) && (typeMember.IsStatic) && (typeMemberDeclaration is MethodDeclaration methodDeclaration) && (methodDeclaration.HasParameters)) {
											typeMember.Flags |= TypeMember.MemberFlags.IsExtension;
										}
										continue;
									case "Conditional":
									case "ConditionalAttribute":
										typeMember.Flags |= TypeMember.MemberFlags.HasConditionalAttribute;
										continue;
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Converts the parameter declaration to a parameter.
	/// </summary>
	/// <param name="parameter">The <see cref="ReflectedParameter"/> to configure with the conversion of the declaration.</param>
	/// <param name="parameterDeclaration">The <see cref="ParameterDeclaration"/> to get the conversion values from.</param>
	/// <param name="declaringMember">The member that declares the parameter.</param>
	private void ConvertParameterDeclaration(ReflectedParameter parameter, ParameterDeclaration parameterDeclaration, ITypeMemberDefinition declaringMember) {
		if (parameter == null) throw new ArgumentNullException(nameof(parameter));
		if (parameterDeclaration == null) throw new ArgumentNullException(nameof(parameterDeclaration));

		bool byRef = ((parameterDeclaration.Modifiers & ParameterModifiers.ByReference) == ParameterModifiers.ByReference) ||
			((parameterDeclaration.Modifiers & ParameterModifiers.Output) == ParameterModifiers.Output);

		parameter.DeclaringMemberCore = declaringMember;
		parameter.NameCore = parameterDeclaration.Name == null ? null : parameterDeclaration.Name.Text;
		parameter.ParameterTypeCore = parameterDeclaration.Type == null ? null : ConvertType(parameterDeclaration.Type);
		parameter.SourceFileLocationCore = GetSourceFileLocation(parameterDeclaration, parameterDeclaration.Name);

		// Attributes
		if ((parameter.Type != null) && (byRef)) parameter.Flags |= ReflectedParameter.ParameterFlags.IsByReference;
		if (parameterDeclaration.Type != null && parameterDeclaration.Type.IsDynamic)
			parameter.Flags |= ReflectedParameter.ParameterFlags.IsDynamic;
		if ((parameterDeclaration.Modifiers & ParameterModifiers.Extension) == ParameterModifiers.Extension)
			parameter.Flags |= ReflectedParameter.ParameterFlags.IsExtension;
		if ((parameterDeclaration.Modifiers & ParameterModifiers.Optional) == ParameterModifiers.Optional)
			parameter.Flags |= ReflectedParameter.ParameterFlags.IsOptional;
		if ((parameterDeclaration.Modifiers & ParameterModifiers.Output) == ParameterModifiers.Output)
			parameter.Flags |= ReflectedParameter.ParameterFlags.IsOut;
		if ((parameterDeclaration.Modifiers & ParameterModifiers.ParameterArray) == ParameterModifiers.ParameterArray)
			parameter.Flags |= ReflectedParameter.ParameterFlags.IsParameterArray;
	}

	/// <summary>
	/// Converts the specified property declaration to a property.
	/// </summary>
	/// <param name="property">The property to initialize.</param>
	/// <param name="declaringType">The type that declares the property.</param>
	/// <param name="propertyDeclaration">The declaration that specifies the property.</param>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
	private void ConvertPropertyDeclaration(PropertyMember property, ITypeDefinition declaringType, PropertyDeclaration propertyDeclaration) {
		if (property == null) throw new ArgumentNullException(nameof(property));
		if (propertyDeclaration == null) throw new ArgumentNullException(nameof(propertyDeclaration));

		ConvertTypeMemberDeclaration(property, declaringType, propertyDeclaration);
		property.NameCore = propertyDeclaration.Name is null ? null : propertyDeclaration.Name.Text;
		property.PropertyTypeCore = propertyDeclaration.Type == null || propertyDeclaration.Type.Type == null ? null : ConvertType(propertyDeclaration.Type.Type);
		property.SourceFileLocationCore = GetSourceFileLocation(propertyDeclaration, propertyDeclaration.Name);
		if (propertyDeclaration.Type != null && propertyDeclaration.Type.Type != null && propertyDeclaration.Type.Type.IsDynamic)
			property.Flags |= TypeMember.MemberFlags.IsDynamic;

		// Accessors
		AccessorDeclaration getAccessor = null, setAccessor = null;
		if (propertyDeclaration.Body != null && propertyDeclaration.Body.HasAccessors) {
			foreach (var accessor in propertyDeclaration.Body.Accessors) {
				if (accessor != null) {
					var accessorKind = accessor.Kind;
					if (accessorKind == AccessorKind.Get) getAccessor = accessor;
					else if (accessorKind == AccessorKind.Set) setAccessor = accessor;
				}
			}
		}

		if ((propertyDeclaration.Modifiers & Modifiers.Default) == Modifiers.Default)
			property.Flags |= TypeMember.MemberFlags.IsDefault;
		// A property with only a getter is read-only and one with only a setter is write-only. A
		// property with neither accessor gets neither flag.
		if (getAccessor != null && setAccessor == null)
			property.Flags |= TypeMember.MemberFlags.IsReadOnly;
		else if (getAccessor == null && setAccessor != null)
			property.Flags |= TypeMember.MemberFlags.IsWriteOnly;

		// Indexer parameters
		if (propertyDeclaration.HasParameters) {
			property.ParametersCore = new ParameterCollection();
			foreach (var parameterDeclaration in propertyDeclaration.Parameters) {
				ReflectedParameter parameter = new();
				ConvertParameterDeclaration(parameter, parameterDeclaration, property);
				property.ParametersCore.Add(parameter);
			}
			property.ParametersCore.SetReadOnly(true);
		}

		// Default member named by the declaring type
		string cachedName;
		// A property whose name matches the TupleElementNames argument cached for its declaring
		// type is marked as a default member. The cache holds only types converted during the
		// current Convert call.
		if (declaringType != null && cacheNamedTupleNames.TryGetValue(declaringType, out cachedName) && property.NameCore == cachedName)
			property.Flags |= TypeMember.MemberFlags.IsDefault;

		// Accessor access modifiers
		if (getAccessor == null || setAccessor == null)
			return;

		// An accessor without its own modifier inherits the property's access, so a difference
		// means exactly one accessor was restricted.
		var getAccessModifier = GetAccessModifierFlags(getAccessor.Modifiers, property.Flags & AccessModifierMask);
		var setAccessModifier = GetAccessModifierFlags(setAccessor.Modifiers, property.Flags & AccessModifierMask);
		if (getAccessModifier == setAccessModifier)
			return;

		TypeMember.MemberFlags restrictedAccessModifier;
		// This ordering relies on the numeric values of the access flags, with larger meaning less
		// restrictive. Equal values have already returned, so ">=" behaves as ">".
		if (getAccessModifier >= setAccessModifier) {
			property.Flags |= TypeMember.MemberFlags.SetterIsMoreRestrictive;
			restrictedAccessModifier = setAccessModifier;
		} else {
			property.Flags |= TypeMember.MemberFlags.GetterIsMoreRestrictive;
			restrictedAccessModifier = getAccessModifier;
		}

		switch (restrictedAccessModifier) {
			case TypeMember.MemberFlags.Private:
				property.Flags |= TypeMember.MemberFlags.RestrictedAccessorPrivate;
				break;
			case TypeMember.MemberFlags.Assembly:
				property.Flags |= TypeMember.MemberFlags.RestrictedAccessorAssembly;
				break;
			case TypeMember.MemberFlags.Family:
				property.Flags |= TypeMember.MemberFlags.RestrictedAccessorFamily;
				break;
			// Protected internal is recorded as the combination of the assembly and family
			// restriction flags.
			case TypeMember.MemberFlags.FamilyOrAssembly:
				property.Flags |= TypeMember.MemberFlags.RestrictedAccessorAssembly | TypeMember.MemberFlags.RestrictedAccessorFamily;
				break;
		}
	}

	/// <summary>
	/// Converts the specified operator declaration to a method.
	/// </summary>
	/// <param name="method">The method to initialize.</param>
	/// <param name="declaringType">The type that declares the method.</param>
	/// <param name="operatorDeclaration">The declaration that specifies the method.</param>
	private void ConvertOperatorDeclaration(OperatorMember method, ITypeDefinition declaringType, OperatorDeclaration operatorDeclaration) {
		if (method == null) throw new ArgumentNullException(nameof(method));
		if (operatorDeclaration == null) throw new ArgumentNullException(nameof(operatorDeclaration));

		ConvertTypeMemberDeclaration(method, declaringType, operatorDeclaration);

		method.NameCore = ReflectionExtensions.ToDisplayName(operatorDeclaration.Operator);
		method.ReturnTypeCore = operatorDeclaration.ReturnType == null || operatorDeclaration.ReturnType.Type == null ? null : ConvertType(operatorDeclaration.ReturnType.Type);
		// Operators have no name node, so the location carries no name offset.
		method.SourceFileLocationCore = GetSourceFileLocation(operatorDeclaration, null);

		// Parameters
		if (operatorDeclaration.HasParameters) {
			method.ParametersCore = new ParameterCollection();
			foreach (var parameterDeclaration in operatorDeclaration.Parameters) {
				ReflectedParameter parameter = new ReflectedParameter();
				ConvertParameterDeclaration(parameter, parameterDeclaration, method);
				method.ParametersCore.Add(parameter);
			}
			method.ParametersCore.SetReadOnly(true);
		}
	}

	/// <summary>
	/// Converts the specified type parameter declaration to a type parameter.
	/// </summary>
	/// <param name="typeParameter">The type parameter to initialize with the given declaration.</param>
	/// <param name="typeParameterDeclaration">The declaration that specifies the type parameter.</param>
	/// <param name="position">The zero-based position of the type parameter in the list of type parameters.</param>
	private void ConvertTypeParameter(ReflectedTypeParameter typeParameter, TypeParameter typeParameterDeclaration, int position) {
		if (typeParameter == null) throw new ArgumentNullException(nameof(typeParameter));
		if (typeParameterDeclaration is null) throw new ArgumentNullException(nameof(typeParameterDeclaration));

		if (typeParameterDeclaration.HasDefaultConstructorConstraint) typeParameter.GenericParameterAttributesCore |= GenericParameterAttributes.DefaultConstructorConstraint;
		if (typeParameterDeclaration.HasReferenceTypeConstraint) typeParameter.GenericParameterAttributesCore |= GenericParameterAttributes.ReferenceTypeConstraint;
		if (typeParameterDeclaration.HasNotNullableValueTypeConstraint) typeParameter.GenericParameterAttributesCore |= GenericParameterAttributes.NotNullableValueTypeConstraint;
		switch (typeParameterDeclaration.VarianceAnnotation) {
			case VarianceAnnotation.Covariant: typeParameter.GenericParameterAttributesCore |= GenericParameterAttributes.Covariant; break;
			case VarianceAnnotation.Contravariant: typeParameter.GenericParameterAttributesCore |= GenericParameterAttributes.Contravariant; break;
		}
		typeParameter.NameCore = typeParameterDeclaration.Name;
		typeParameter.PositionCore = position;
		if (typeParameterDeclaration.HasTypeConstraints) {
			typeParameter.TypeConstraintsCore = new TypeReferenceCollection();
			foreach (var typeConstraint in typeParameterDeclaration.TypeConstraints) {
				typeParameter.TypeConstraintsCore.Add(ConvertType(typeConstraint));
			}
			typeParameter.TypeConstraintsCore.SetReadOnly(true);
		}
	}

	/// <summary>
	/// Decrements the current type parameter reference level.
	/// </summary>
	private void Pop() {
		// A Pop without a matching ConvertTypeParameters is ignored instead of driving the level
		// below -1.
		if (typeReferenceLevel < 0) return;
		if (typeReferenceLevel >= typeParameters.Count) return;
		// The level's list is cleared before the level is decremented, so type parameter names
		// from a finished scope cannot match later type references.
		typeParameters[typeReferenceLevel--].Clear();
	}

	/// <summary>
	/// Increments the type parameter reference level and adds the type parameters to that level.
	/// </summary>
	/// <param name="typeParameterCollection">An <see cref="ITypeParameterCollection"/> containing the type parameters.</param>
	private void ConvertTypeParameters(ITypeParameterCollection typeParameterCollection) {
		// Each generic scope takes the next level, and lists already allocated for a level are
		// reused. Pop clears a level's list rather than removing it, so the level count only
		// grows.
		typeReferenceLevel++;
		List<ITypeParameter> list;
		if (typeReferenceLevel >= typeParameters.Count) {
			list = new List<ITypeParameter>();
			typeParameters.Add(list);
		} else {
			list = typeParameters[typeReferenceLevel];
		}
		if (typeParameterCollection != null) {
			foreach (ITypeParameter typeParameter in typeParameterCollection) list.Add(typeParameter);
		}
	}

	/// <summary>
	/// Resets the converter.
	/// </summary>
	private void Reset() {
		// Reset does not clear the type parameter levels. Those return to -1 only when every push
		// has been matched by a pop.
		this.cacheNamedTupleNames.Clear();
		this.namespaceStack.Clear();
		this.typeDefinitions = new List<ITypeDefinition>();
	}

	/// <summary>
	/// Removes the portion of a name starting at its last apostrophe.
	/// </summary>
	/// <param name="name">The name to be processed.</param>
	/// <returns>The portion of the name left of the apostrophe or the input if there was no apostrophe found.</returns>
	private static string RemoveGenericArity(string name) {
		if (name != null) {
			var index = name.LastIndexOf('`');
			if (index != -1)
				return name.Substring(0, index);
		}
		return name;
	}

	/// <summary>
	/// Converts the members of a compilation unit.
	/// </summary>
	/// <param name="compilationUnit">The compilation unit to convert.</param>
	private void ConvertMembers(CompilationUnit compilationUnit) {
		if (compilationUnit.HasMembers) {
			// Top-level directives go to an unnamed global namespace that is completed and popped
			// once all members have been processed. An empty compilation unit creates nothing.
			ReflectedNamespace globalReflectedNamespace = new ReflectedNamespace(string.Empty, null);
			namespaceStack.Push(globalReflectedNamespace);
			foreach (var member in compilationUnit.Members) {
				var namespaceDeclaration = member as NamespaceDeclaration;
				if (namespaceDeclaration != null) {
					// Handle namespace
					ConvertNamespaceDeclaration(string.Empty, namespaceDeclaration);
					continue;
				}

				var typeDeclaration = member as TypeDeclaration;
				if (typeDeclaration != null) {
					// Handle type
					ConvertTypeDeclaration(string.Empty, null, typeDeclaration);
					continue;
				}
				AddDirectives(globalReflectedNamespace, member);
			}
			globalReflectedNamespace.Complete();
			namespaceStack.Pop();
		}
	}

	/// <summary>
	/// Converts the namespace declaration.
	/// </summary>
	/// <param name="declaredIn">The parent namespace.</param>
	/// <param name="namespaceDeclaration">The <see cref="NamespaceDeclaration"/> being converted.</param>
	private void ConvertNamespaceDeclaration(string declaredIn, NamespaceDeclaration namespaceDeclaration) {
		int identifierCount = 0;
		if ((namespaceDeclaration.Body != null) && namespaceDeclaration.Body.HasMembers) {
			ReflectedNamespace parent = namespaceStack.Peek();
			if (namespaceDeclaration.Name != null) {
				foreach (var identifier in namespaceDeclaration.Name.Identifiers) {
					if (!string.IsNullOrEmpty(identifier.Text)) {
						// Namespace names are built from the outer name down, so "A.B" declared
						// inside "X" produces "X.A.B", with a dot added only when a prefix already
						// exists.
						if (declaredIn.Length > 0)
							declaredIn += ".";
						declaredIn += identifier.Text;
						// Each identifier of a dotted namespace name gets its own
						// ReflectedNamespace pushed on the stack, so "namespace A.B" nests B
						// inside A. The count of pushes is kept so the same number can be popped
						// later.
						parent = new ReflectedNamespace(identifier.Text, parent);
						namespaceStack.Push(parent);
						identifierCount++;
					}
				}
			}
			foreach (var member in namespaceDeclaration.Body.Members) {
				var typeDeclaration = member as TypeDeclaration;
				if (typeDeclaration != null) {
					// Handle type
					ConvertTypeDeclaration(declaredIn, null, typeDeclaration);
					continue;
				}
				var namespaceDeclaration2 = member as NamespaceDeclaration;
				if (namespaceDeclaration2 != null) {
					// Handle namespace
					ConvertNamespaceDeclaration(declaredIn, namespaceDeclaration2);
					continue;
				}
				// Using and extern alias directives attach to the innermost namespace pushed for
				// this declaration, or to the enclosing one when the name had no identifiers.
				AddDirectives(parent, member);
			}
		}
		// Exactly the namespaces pushed for this declaration's identifiers are popped and
		// completed, innermost first. An empty body pushes nothing and pops nothing.
		while (identifierCount-- > 0) {
			ReflectedNamespace reflectedNamespace = namespaceStack.Pop();
			reflectedNamespace.Complete();
		}
	}

	/// <summary>
	/// Converts a class, delegate, enumeration, interface, or structure.
	/// </summary>
	/// <param name="namespaceName">The fully qualified name of the namespace.</param>
	/// <param name="declaringType">The <see cref="ITypeDefinition"/> that contains the declaration.</param>
	/// <param name="typeDeclaration">A <see cref="TypeDeclaration" /> that specifies the type declaration.</param>
	/// <returns>An <see cref="ITypeDefinition" /> that represents the type declaration.</returns>
	private ITypeDefinition ConvertTypeDeclaration(string namespaceName, ITypeDefinition declaringType, TypeDeclaration typeDeclaration) {
		// Type declarations without a name are skipped entirely and produce no definition.
		if (typeDeclaration.Name is not null) {
			MemberType newTypeDef;
			if (GetTypeParameters(typeDeclaration) != null) {
				var genericTypeDef = new GenericMemberType();
				ConvertGenericTypeDeclaration(genericTypeDef, namespaceName, namespaceStack.Peek(), declaringType, typeDeclaration);
				newTypeDef = genericTypeDef;
			} else {
				newTypeDef = new MemberType();
				ConvertTypeDeclaration(newTypeDef, namespaceName, namespaceStack.Peek(), declaringType, typeDeclaration);
			}
			var declaringMemberType = newTypeDef.DeclaringType as MemberType;
			if (declaringMemberType != null)
				declaringMemberType.AddNestedType(newTypeDef);
			typeDefinitions.Add(newTypeDef);
			return newTypeDef;
		}
		return null;
	}

	/// <summary>
	/// Converts the specified constructor declaration to a constructor.
	/// </summary>
	/// <param name="declaringType">The type that declares the constructor.</param>
	/// <param name="constructorDeclaration">The declaration that specifies the constructor.</param>
	/// <returns>An <see cref="ITypeMemberDefinition"/> that represents the constructor declaration.</returns>
	public ITypeMemberDefinition ConvertConstructor(ITypeDefinition declaringType, ConstructorDeclaration constructorDeclaration) {
		if (constructorDeclaration == null) throw new ArgumentNullException(nameof(constructorDeclaration));

		var constructor = new ConstructorMember();
		ConvertConstructorDeclaration(constructor, declaringType, constructorDeclaration);
		return constructor;
	}

	/// <summary>
	/// Converts the specified method declaration to a method.
	/// </summary>
	/// <param name="declaringType">The type that declares the method.</param>
	/// <param name="methodDeclaration">The declaration that specifies the method.</param>
	/// <returns>An <see cref="ITypeMemberDefinition"/> that represents the method declaration.</returns>
	public ITypeMemberDefinition ConvertMethod(ITypeDefinition declaringType, MethodDeclaration methodDeclaration) {
		if (methodDeclaration == null) throw new ArgumentNullException(nameof(methodDeclaration));

		if (methodDeclaration.HasTypeParameters) {
			var genericMethod = new GenericMethodMember();
			ConvertGenericMethodDeclaration(genericMethod, declaringType, methodDeclaration);
			return genericMethod;
		}

		var method = new MethodMember();
		ConvertMethodDeclaration(method, declaringType, methodDeclaration);
		return method;
	}

	/// <summary>
	/// Converts the specified operator declaration to a method.
	/// </summary>
	/// <param name="declaringType">The type that declares the operator.</param>
	/// <param name="operatorDeclaration">The declaration that specifies the operator.</param>
	/// <returns>An <see cref="ITypeMemberDefinition"/> that represents the operator declaration.</returns>
	public ITypeMemberDefinition ConvertOperator(ITypeDefinition declaringType, OperatorDeclaration operatorDeclaration) {
		if (operatorDeclaration == null) throw new ArgumentNullException(nameof(operatorDeclaration));

		var method = new OperatorMember();
		ConvertOperatorDeclaration(method, declaringType, operatorDeclaration);
		return method;
	}

	/// <summary>
	/// Converts the specified property declaration to a property.
	/// </summary>
	/// <param name="declaringType">The type that declares the property.</param>
	/// <param name="propertyDeclaration">The declaration that specifies the property.</param>
	/// <returns>An <see cref="ITypeMemberDefinition"/> that represents the property declaration.</returns>
	public ITypeMemberDefinition ConvertProperty(ITypeDefinition declaringType, PropertyDeclaration propertyDeclaration) {
		if (propertyDeclaration == null) throw new ArgumentNullException(nameof(propertyDeclaration));

		var property = new PropertyMember();
		ConvertPropertyDeclaration(property, declaringType, propertyDeclaration);
		return property;
	}

	/// <summary>
	/// Gets the qualified name of the specified type, including its namespace or declaring types and its type arguments or type parameters.
	/// </summary>
	/// <param name="typeDefinition">The type whose qualified name to get.</param>
	/// <returns>An <see cref="IQualifiedName"/> that identifies the type.</returns>
	public static IQualifiedName GetQualifiedName(ITypeDefinition typeDefinition) {
		if (typeDefinition == null) throw new ArgumentNullException(nameof(typeDefinition));

		// Type name with type arguments or type parameters
		ReflectionSimpleName simpleName;
		var typeArguments = (IList<ITypeReference>)typeDefinition.TypeArguments;
		// Constructed types are named by their type arguments and definitions by their type
		// parameters. Arity suffixes such as "List`1" are cut to "List".
		if (typeArguments.Count > 0) {
			var typeArgumentNames = new IQualifiedName[typeArguments.Count];
			for (var i = typeArgumentNames.Length - 1; i >= 0; i--)
				typeArgumentNames[i] = typeArguments[i].QualifiedName;
			simpleName = new ReflectionSimpleName(RemoveGenericArity(typeDefinition.Name), typeArgumentNames);
		} else {
			var typeParameterList = (IList<ITypeParameter>)typeDefinition.TypeParameters;
			var typeParameterNames = new IQualifiedName[typeParameterList.Count];
			for (var i = typeParameterNames.Length - 1; i >= 0; i--)
				typeParameterNames[i] = typeParameterList[i].QualifiedName;
			simpleName = new ReflectionSimpleName(RemoveGenericArity(typeDefinition.Name), typeParameterNames);
		}

		// Declaring type
		if (typeDefinition.DeclaringType != null) {
			var declaringTypeName = GetQualifiedName(typeDefinition.DeclaringType);
			if (declaringTypeName != null)
				return new ReflectionQualifiedName(declaringTypeName, simpleName);
		}

		// Namespace
		ISimpleName[] identifiers;
		if (string.IsNullOrEmpty(typeDefinition.Namespace)) {
			identifiers = new ISimpleName[] { simpleName };
		} else {
			// For example the namespace "A.B" and type "C" yield the global name A.B.C with three
			// identifiers.
			var namespaceIds = typeDefinition.Namespace.Split('.');
			identifiers = new ISimpleName[namespaceIds.Length + 1];
			for (int i = 0; i < namespaceIds.Length; i++)
				identifiers[i] = new ReflectionSimpleName(namespaceIds[i], Array.Empty<IQualifiedName>());
			identifiers[identifiers.Length - 1] = simpleName;
		}
		return new ReflectionQualifiedName((string)null, true, identifiers);
	}

	/// <summary>
	/// Converts a compilation unit.
	/// </summary>
	/// <param name="compilationUnit">The compilation unit to convert.</param>
	/// <returns>The reflected type definitions from the given compilation unit.</returns>
	public IEnumerable<ITypeDefinition> Convert(CompilationUnit compilationUnit) {
		if (compilationUnit == null) throw new ArgumentNullException(nameof(compilationUnit));

		ConvertMembers(compilationUnit);
		// The list is handed out before Reset swaps in a new one, so the caller keeps this run's
		// results and the converter can be reused.
		var result = typeDefinitions;
		Reset();
		return result;
	}

	/// <summary>
	/// Compares two <see cref="ITypeMemberDefinition"/> by name to see which one
	/// should get sorted before the other.
	/// </summary>
	/// <param name="left">A left value to compare.</param>
	/// <param name="right">A right value to compare.</param>
	/// <returns>The result of the comparison. Same as the return value from string.Compare.</returns>
	private int Compare(ITypeMemberDefinition left, ITypeMemberDefinition right) {
		return string.Compare(left.Name ?? string.Empty, right.Name ?? string.Empty, this.caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
	}
}
