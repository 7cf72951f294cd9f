namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation {

	/// <summary>
	/// Specifies the kind of item that a <see cref="CommonImageSourceProvider"/> draws an image for.
	/// </summary>
	public enum CommonImageKind {

		/// <summary>
		/// The image of an assembly.
		/// </summary>
		Assembly,

		/// <summary>
		/// An image chosen from the item itself.
		/// </summary>
		Auto,

		/// <summary>
		/// The image of an internal class.
		/// </summary>
		ClassInternal,

		/// <summary>
		/// The image of a private class.
		/// </summary>
		ClassPrivate,

		/// <summary>
		/// The image of a protected class.
		/// </summary>
		ClassProtected,

		/// <summary>
		/// The image of a public class.
		/// </summary>
		ClassPublic,

		/// <summary>
		/// The image of a code snippet.
		/// </summary>
		CodeSnippet,

		/// <summary>
		/// The image of an internal constant.
		/// </summary>
		ConstantInternal,

		/// <summary>
		/// The image of a private constant.
		/// </summary>
		ConstantPrivate,

		/// <summary>
		/// The image of a protected constant.
		/// </summary>
		ConstantProtected,

		/// <summary>
		/// The image of a public constant.
		/// </summary>
		ConstantPublic,

		/// <summary>
		/// The image of an internal delegate.
		/// </summary>
		DelegateInternal,

		/// <summary>
		/// The image of a private delegate.
		/// </summary>
		DelegatePrivate,

		/// <summary>
		/// The image of a protected delegate.
		/// </summary>
		DelegateProtected,

		/// <summary>
		/// The image of a public delegate.
		/// </summary>
		DelegatePublic,

		/// <summary>
		/// The image of an internal enumeration.
		/// </summary>
		EnumerationInternal,

		/// <summary>
		/// The image of an enumeration item.
		/// </summary>
		EnumerationItem,

		/// <summary>
		/// The image of a private enumeration.
		/// </summary>
		EnumerationPrivate,

		/// <summary>
		/// The image of a protected enumeration.
		/// </summary>
		EnumerationProtected,

		/// <summary>
		/// The image of a public enumeration.
		/// </summary>
		EnumerationPublic,

		/// <summary>
		/// The image of an internal event.
		/// </summary>
		EventInternal,

		/// <summary>
		/// The image of a private event.
		/// </summary>
		EventPrivate,

		/// <summary>
		/// The image of a protected event.
		/// </summary>
		EventProtected,

		/// <summary>
		/// The image of a public event.
		/// </summary>
		EventPublic,

		/// <summary>
		/// The image of an internal extension method.
		/// </summary>
		ExtensionMethodInternal,

		/// <summary>
		/// The image of a private extension method.
		/// </summary>
		ExtensionMethodPrivate,

		/// <summary>
		/// The image of a protected extension method.
		/// </summary>
		ExtensionMethodProtected,

		/// <summary>
		/// The image of a public extension method.
		/// </summary>
		ExtensionMethodPublic,

		/// <summary>
		/// The image of an internal field.
		/// </summary>
		FieldInternal,

		/// <summary>
		/// The image of a private field.
		/// </summary>
		FieldPrivate,

		/// <summary>
		/// The image of a protected field.
		/// </summary>
		FieldProtected,

		/// <summary>
		/// The image of a public field.
		/// </summary>
		FieldPublic,

		/// <summary>
		/// The image of a closed folder.
		/// </summary>
		FolderClosed,

		/// <summary>
		/// The image of a generic argument.
		/// </summary>
		GenericArgument,

		/// <summary>
		/// The image of an internal interface.
		/// </summary>
		InterfaceInternal,

		/// <summary>
		/// The image of a private interface.
		/// </summary>
		InterfacePrivate,

		/// <summary>
		/// The image of a protected interface.
		/// </summary>
		InterfaceProtected,

		/// <summary>
		/// The image of a public interface.
		/// </summary>
		InterfacePublic,

		/// <summary>
		/// The image of a keyword.
		/// </summary>
		Keyword,

		/// <summary>
		/// The image of an internal method.
		/// </summary>
		MethodInternal,

		/// <summary>
		/// The image of a private method.
		/// </summary>
		MethodPrivate,

		/// <summary>
		/// The image of a protected method.
		/// </summary>
		MethodProtected,

		/// <summary>
		/// The image of a public method.
		/// </summary>
		MethodPublic,

		/// <summary>
		/// The image of a namespace.
		/// </summary>
		Namespace,

		/// <summary>
		/// The image of an operator.
		/// </summary>
		Operator,

		/// <summary>
		/// The image of a parameter.
		/// </summary>
		Parameter,

		/// <summary>
		/// The image of an internal property.
		/// </summary>
		PropertyInternal,

		/// <summary>
		/// The image of a private property.
		/// </summary>
		PropertyPrivate,

		/// <summary>
		/// The image of a protected property.
		/// </summary>
		PropertyProtected,

		/// <summary>
		/// The image of a public property.
		/// </summary>
		PropertyPublic,

		/// <summary>
		/// The image of an internal standard module.
		/// </summary>
		StandardModuleInternal,

		/// <summary>
		/// The image of a public standard module.
		/// </summary>
		StandardModulePublic,

		/// <summary>
		/// The image of an internal structure.
		/// </summary>
		StructureInternal,

		/// <summary>
		/// The image of a private structure.
		/// </summary>
		StructurePrivate,

		/// <summary>
		/// The image of a protected structure.
		/// </summary>
		StructureProtected,

		/// <summary>
		/// The image of a public structure.
		/// </summary>
		StructurePublic,

		/// <summary>
		/// The image of a warning.
		/// </summary>
		Warning,

		/// <summary>
		/// The image of an XML attribute.
		/// </summary>
		XmlAttribute,

		/// <summary>
		/// The image of an XML CDATA section.
		/// </summary>
		XmlCDataSection,

		/// <summary>
		/// The image of an XML comment.
		/// </summary>
		XmlComment,

		/// <summary>
		/// The image of an XML declaration.
		/// </summary>
		XmlDeclaration,

		/// <summary>
		/// The image of an XML processing instruction.
		/// </summary>
		XmlProcessingInstruction,

		/// <summary>
		/// The image of an XML tag.
		/// </summary>
		XmlTag,

	}

}
