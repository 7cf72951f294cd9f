/*
 * Reads and writes code snippets in the Visual Studio Code Snippet XML format. LoadFromStream
 * walks each CodeSnippet element under the document root and fills a CodeSnippet from its Header
 * and Snippet children, trimming every text value through the two SafeGet helpers. SaveToStream
 * writes the same layout back with an XmlWriter, leaving out empty values. The file methods only
 * open a FileStream and hand it to the stream methods. The class keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Linq;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation {
	/// <summary>
	/// Serializes and deserializes snippets to and from XML in the Visual Studio Code Snippet XML standard.
	/// </summary>
	public class CodeSnippetSerializer {
		
        /// <summary>
        /// Returns the attribute's text with surrounding whitespace removed, or null when the
        /// attribute is missing or holds only whitespace, so callers can treat "absent" and "blank"
        /// the same way.
        /// </summary>
        private static String SafeGetAttributeValue(XAttribute attribute) {
					
			if (attribute != null) {
				var result = attribute.Value;
				if (result != null) {
					result = result.Trim();
					if (!String.IsNullOrEmpty(result))
						return result;
					}
				}
				
			return null;
			}
			
		/// <summary>
		/// Same contract as SafeGetAttributeValue, but XElement.Value joins the text of all
		/// descendants, so a wrapper such as an Import element yields the text of its inner
		/// Namespace element.
		/// </summary>
		private static String SafeGetElementValue(XElement element) {
			
			if (element != null) {
				var result = element.Value;
				if (result != null) {
					result = result.Trim();
					if (!String.IsNullOrEmpty(result))
						return result;
				}
			}
			
			return null;
		}

		/// <summary>
		/// Loads a set of <see cref="ICodeSnippet"/> instances from a file.
		/// </summary>
		/// <param name="path">The path of the file to load from.</param>
        /// <returns>A collection of loaded <see cref="ICodeSnippet"/> instances.</returns>
        public IEnumerable<ICodeSnippet> LoadFromFile(String path) {
			if (path == null)
				throw new ArgumentNullException("path");
				
			// FileMode.Open throws if the file does not exist. Returning from inside the using
			// block is fine because LoadFromStream hands back a fully built list before the stream
			// is disposed.
			using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read)) {
				if (fileStream != null)
					return LoadFromStream(fileStream);
				}

            return null;
		}
		
		/// <summary>
		/// Loads a set of <see cref="ICodeSnippet"/> instances from a stream.
		/// </summary>
		/// <param name="stream">The <see cref="Stream"/> to load from.</param>
        /// <returns>A collection of loaded <see cref="ICodeSnippet"/> instances.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		public IEnumerable<ICodeSnippet> LoadFromStream(Stream stream) {
			if (stream == null) {
				throw new ArgumentNullException("stream");
				}

			// Every element lookup below is qualified with this namespace, so elements written
			// without it are not found. Attributes are looked up by bare name because unqualified
			// attributes carry no namespace.
			XNamespace xmlNamespace = "http://schemas.microsoft.com/VisualStudio/2005/CodeSnippet";
			// XDocument.Load reads the whole stream from its current position. Malformed XML
			// throws here, before any snippet is built.
			XElement rootElement = XDocument.Load(stream).Root;
			List<ICodeSnippet> result = new List<ICodeSnippet>();
			if (rootElement != null) {
				// Only direct children of the root named CodeSnippet are read. Any other element
				// at that level is ignored.
				foreach (XElement snippetElement in rootElement.Elements(xmlNamespace.GetName("CodeSnippet"))) {

					#region Header

					XElement headerElement = snippetElement.Element(xmlNamespace.GetName("Header"));
					// A snippet element without a Header is skipped entirely, even if it has code.
					if (headerElement != null) {
						CodeSnippet codeSnippet = new CodeSnippet();

						codeSnippet.Author = SafeGetElementValue(headerElement.Element(xmlNamespace.GetName("Author")));
                        codeSnippet.Description = SafeGetElementValue(headerElement.Element(xmlNamespace.GetName("Description")));
                        codeSnippet.HelpUrl = SafeGetElementValue(headerElement.Element(xmlNamespace.GetName("HelpUrl")));
                        codeSnippet.Shortcut = SafeGetElementValue(headerElement.Element(xmlNamespace.GetName("Shortcut")));
                        codeSnippet.Title = SafeGetElementValue(headerElement.Element(xmlNamespace.GetName("Title")));

						// Keywords
						XElement keywordsElement = headerElement.Element(xmlNamespace.GetName("Keywords"));
						if (keywordsElement != null) {
							// Every child is taken as a keyword whatever its element name. Blank
							// values are dropped.
							foreach (var keyword in keywordsElement.Elements()) {
								String s = SafeGetElementValue(keyword);
								if (!String.IsNullOrEmpty(s))
									codeSnippet.Keywords.Add(s);
								}
							}
						
						// SnippetTypes
						XElement snippetTypesElement = headerElement.Element(xmlNamespace.GetName("SnippetTypes"));
						if (snippetTypesElement != null) {
							foreach (var snippetTypeElement in snippetTypesElement.Elements()) {
								String s = SafeGetElementValue(snippetTypeElement);
								if (!String.IsNullOrEmpty(s)) {
									// Matching is case-insensitive, and unknown type names are
									// ignored. Because the flags are OR-ed together, a repeated
									// SnippetType element has no further effect.
									switch (s.ToUpperInvariant()) {
										case "EXPANSION":
											codeSnippet.SnippetTypes |= CodeSnippetTypes.Expansion;
											break;
										case "REFACTORING":
											codeSnippet.SnippetTypes |= CodeSnippetTypes.Refactoring;
											break;
										case "SURROUNDSWITH":
											codeSnippet.SnippetTypes |= CodeSnippetTypes.SurroundsWith;
											break;
										}
									}
								}
							}
						
						#endregion
						
						XElement snippetElement2 = snippetElement.Element(xmlNamespace.GetName("Snippet"));
						if (snippetElement2 != null) {
							
							#region Snippet > Code
							
							XElement codeElement = snippetElement2.Element(xmlNamespace.GetName("Code"));
							// The snippet is added to the result only inside this block, so a
							// snippet with a Header but no Snippet > Code element is dropped.
							if (codeElement != null) {
								codeSnippet.CodeDelimiter = SafeGetAttributeValue(codeElement.Attribute("Delimiter"));
								codeSnippet.CodeLanguage = SafeGetAttributeValue(codeElement.Attribute("Language"));
								// The code text is kept untrimmed and includes CDATA content. The
								// default just below relies on it being non-empty: a file with no
								// SnippetTypes and code "x" loads with SnippetTypes = Expansion |
								// SurroundsWith.
								codeSnippet.CodeText = codeElement.Value;
								
								// Force to default of Expansion + Surrounds With
								if ((codeSnippet.SnippetTypes == CodeSnippetTypes.None) && (!String.IsNullOrEmpty(codeSnippet.CodeText)))
									codeSnippet.SnippetTypes |= CodeSnippetTypes.Expansion | CodeSnippetTypes.SurroundsWith;
									
								String codeKindValue = SafeGetAttributeValue(codeElement.Attribute("Kind"));
								if (!String.IsNullOrEmpty(codeKindValue)) {
									// Kind is compared case-insensitively, so "Method Body"
									// becomes MemberBody. Any other non-blank value maps to Any,
									// while a missing or blank Kind leaves CodeKind at whatever
									// CodeSnippet starts with.
									switch (codeKindValue.ToUpperInvariant()) {
										case "METHOD BODY":
											codeSnippet.CodeKind = CodeSnippetKind.MemberBody;
											break;
										case "METHOD DECL":
											codeSnippet.CodeKind = CodeSnippetKind.MemberDeclaration;
											break;
										case "TYPE DECL":
											codeSnippet.CodeKind = CodeSnippetKind.TypeDeclaration;
											break;
										case "FILE":
											codeSnippet.CodeKind = CodeSnippetKind.File;
											break;
										default:
											codeSnippet.CodeKind = CodeSnippetKind.Any;
											break;
										}
									}
								#endregion
								
								#region Snippet > Declarations
	 
								XElement declarationsElement = snippetElement2.Element(xmlNamespace.GetName("Declarations"));
								if (declarationsElement != null) {
									// Children are matched on local name only, ignoring namespace.
									// Elements other than Literal and Object produce no
									// declaration and are skipped.
									foreach (var declarationsElement2 in declarationsElement.Elements()) {
										CodeSnippetDeclarationBase codeSnippetDeclaration = null;
										switch (declarationsElement2.Name.LocalName) {
											case "Literal":
												codeSnippetDeclaration = new CodeSnippetLiteralDeclaration();
												break;
											case "Object":
												codeSnippetDeclaration = new CodeSnippetObjectDeclaration() { Type = SafeGetElementValue(declarationsElement2.Element(xmlNamespace.GetName("Type"))) };
												break;
											}

										if (codeSnippetDeclaration != null) {
											// Only the value "false" (any casing) makes a
											// declaration non-editable. Any other non-blank value
											// sets true, and a missing attribute keeps the
											// declaration's default. For example, "False" written
											// by SaveToStream reads back as false.
											var editableValue = SafeGetAttributeValue(declarationsElement2.Attribute("Editable"));
											if (!String.IsNullOrEmpty(editableValue))
												codeSnippetDeclaration.IsEditable = editableValue.ToUpperInvariant() != "FALSE";
											
											codeSnippetDeclaration.DefaultText = SafeGetElementValue(declarationsElement2.Element(xmlNamespace.GetName("Default")));
	                                        codeSnippetDeclaration.FunctionInvocation = SafeGetElementValue(declarationsElement2.Element(xmlNamespace.GetName("Function")));
	                                        codeSnippetDeclaration.Id = SafeGetElementValue(declarationsElement2.Element(xmlNamespace.GetName("ID")));
	                                        codeSnippetDeclaration.ToolTip = SafeGetElementValue(declarationsElement2.Element(xmlNamespace.GetName("ToolTip")));

											// Declarations keep document order, and declarations
											// with the same ID are all added.
											codeSnippet.Declarations.Add(codeSnippetDeclaration);
											}
										}
									}
								#endregion

								#region Snippet > Imports
								
								XElement importsElement = snippetElement2.Element(xmlNamespace.GetName("Imports"));
								if (importsElement != null) {
									// Each child's full text becomes one namespace. For
									// <Import><Namespace>System</Namespace></Import>,
									// SafeGetElementValue returns "System", which matches what
									// SaveToStream writes.
									foreach (var importElement in importsElement.Elements()) {
										String s = SafeGetElementValue(importElement);
										if (!String.IsNullOrEmpty(s))
											codeSnippet.ImportedNamespaces.Add(s);
										}
									}
								#endregion
								
								#region Snippet > References
								
								XElement referencesElement = snippetElement2.Element(xmlNamespace.GetName("References"));
								if (referencesElement != null) {
									// Every child element becomes a reference, even when both
									// Assembly and Url are blank, in which case both properties
									// are null.
									foreach (var referencesElement2 in referencesElement.Elements()) {
										CodeSnippetAssemblyReference reference = new CodeSnippetAssemblyReference();
										reference.Assembly = SafeGetElementValue(referencesElement2.Element(xmlNamespace.GetName("Assembly")));
										reference.Url = SafeGetElementValue(referencesElement2.Element(xmlNamespace.GetName("Url")));

										codeSnippet.References.Add(reference);
										}
									}
								#endregion
								
								result.Add(codeSnippet);
								}
							}
						}
					}
				}
			
			// When the root is missing or no snippet qualifies, the result is an empty list, not
			// null.
			return result;
		}
		
		/// <summary>
		/// Saves one or more <see cref="ICodeSnippet"/> instances to a file.
		/// </summary>
		/// <param name="path">The path of the file to save to.</param>
		/// <param name="codeSnippets">One or more <see cref="ICodeSnippet"/> instances to save.</param>
		public void SaveToFile(String path, params ICodeSnippet[] codeSnippets) {
			// The check runs before the file is opened. Once open, FileMode.Create truncates any
			// existing file, so calling with no snippets leaves a zero-length file, because
			// SaveToStream writes nothing in that case.
			if (path == null) {
				throw new ArgumentNullException("path");
				}
				
			// Create the filestream within a using block to ensure disposal of resources
			using (FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None)) {
				// Pass the stream to the other method
				if (fileStream != null)
					SaveToStream(fileStream, codeSnippets);
				}
			}
		
		/// <summary>
		/// Saves one or more <see cref="ICodeSnippet"/> instances to a stream.
		/// </summary>
		/// <param name="stream">The <see cref="Stream"/> to save to.</param>
		/// <param name="codeSnippets">One or more <see cref="ICodeSnippet"/> instances to save.</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		public void SaveToStream(Stream stream, params ICodeSnippet[] codeSnippets) {
			if (stream == null) {
				throw new ArgumentNullException("stream");
				}
				
			// With no snippets the method returns before creating the writer, so not even an XML
			// declaration reaches the stream.
			if ((codeSnippets == null) || (codeSnippets.Length == 0))
				return;
			
			// Don't use "using" statements because the stream is an external instance and shouldn't be closed/disposed
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			// Nested elements are indented with one tab per level.
			settings.IndentChars = "\t";
			// The writer is never closed, so the caller's stream stays open. The explicit Flush at
			// the end is what pushes the buffered XML into the stream.
			XmlWriter writer = XmlWriter.Create(stream, settings);

			#region Snippets wrapper

			writer.WriteStartDocument();
			// The root declares the default namespace. Child elements written with a null
			// namespace resolve the empty prefix to it, so LoadFromStream finds them under the
			// same namespace.
			writer.WriteStartElement("CodeSnippets", "http://schemas.microsoft.com/VisualStudio/2005/CodeSnippet");

			#endregion

			#region Code snippet data	
			
			for (int i = 0; i < codeSnippets.Length; i++) {
				ICodeSnippet codeSnippet = codeSnippets[i];
				// Null entries in the array are skipped without writing anything for them.
				if (codeSnippet != null) {

					#region Snippet

					writer.WriteStartElement("CodeSnippet");
					// Each snippet is stamped with Format 1.0.0, which LoadFromStream does not
					// read.
					writer.WriteAttributeString("Format", "1.0.0");

					#endregion

					#region Snippet > Header

					{
						writer.WriteStartElement("Header");
		
						// Title
						if (!String.IsNullOrEmpty(codeSnippet.Title))
							writer.WriteElementString("Title", null, codeSnippet.Title);

						// Shortcut
						if (!String.IsNullOrEmpty(codeSnippet.Shortcut))
							writer.WriteElementString("Shortcut", null, codeSnippet.Shortcut);

						// Description
						if (!String.IsNullOrEmpty(codeSnippet.Description))
							writer.WriteElementString("Description", null, codeSnippet.Description);

						// Author
						if (!String.IsNullOrEmpty(codeSnippet.Author))
							writer.WriteElementString("Author", null, codeSnippet.Author);

						// HelpUrl
						if (!String.IsNullOrEmpty(codeSnippet.HelpUrl))
							writer.WriteElementString("HelpUrl", null, codeSnippet.HelpUrl);

						// SnippetTypes
						writer.WriteStartElement("SnippetTypes");
						// Each set flag becomes its own SnippetType element. With no flags set, an
						// empty SnippetTypes element is still written, and on reload the
						// non-empty-code default turns that into Expansion | SurroundsWith.
						if ((codeSnippet.SnippetTypes & CodeSnippetTypes.Expansion) == CodeSnippetTypes.Expansion)
							writer.WriteElementString("SnippetType", null, "Expansion");
						if ((codeSnippet.SnippetTypes & CodeSnippetTypes.Refactoring) == CodeSnippetTypes.Refactoring)
							writer.WriteElementString("SnippetType", null, "Refactoring");
						if ((codeSnippet.SnippetTypes & CodeSnippetTypes.SurroundsWith) == CodeSnippetTypes.SurroundsWith)
							writer.WriteElementString("SnippetType", null, "SurroundsWith");
						writer.WriteEndElement();

						// Keywords
						if ((codeSnippet.Keywords != null) && (codeSnippet.Keywords.Any())) {
							// Blank keywords are skipped, so a collection holding only blanks
							// yields an empty Keywords element.
							writer.WriteStartElement("Keywords");
							foreach (string keyword in codeSnippet.Keywords) {
								if (!String.IsNullOrEmpty(keyword))
									writer.WriteElementString("Keyword", null, keyword);
								}
							writer.WriteEndElement();
							}

						writer.WriteEndElement();					
						}
					#endregion
					
					#region Snippet > Snippet
					
					{
						writer.WriteStartElement("Snippet");

						#region Snippet > Snippet > Declarations

						// Declarations
						if ((codeSnippet.Declarations != null) && (codeSnippet.Declarations.Any())) {
							writer.WriteStartElement("Declarations");
							foreach (var declaration in codeSnippet.Declarations) {
								if (declaration == null)
									continue;
								var objectDeclaration = declaration as CodeSnippetObjectDeclaration;
								// The element name comes from the declaration's runtime type: only
								// CodeSnippetObjectDeclaration gets Object and a Type child, and
								// every other subtype is written as Literal.
								writer.WriteStartElement(objectDeclaration == null ? "Literal" : "Object");
								// Editable is written only when it is false. bool.ToString gives
								// "False", which the loader's case-insensitive check turns back
								// into false.
								if (!declaration.IsEditable)
									writer.WriteAttributeString("Editable", declaration.IsEditable.ToString(CultureInfo.InvariantCulture));
								if (objectDeclaration != null) {
									if (!String.IsNullOrEmpty(objectDeclaration.Type))
										writer.WriteElementString("Type", null, objectDeclaration.Type);
									}
								if (!String.IsNullOrEmpty(declaration.Id))
									writer.WriteElementString("ID", null, declaration.Id);
								if (!String.IsNullOrEmpty(declaration.ToolTip))
									writer.WriteElementString("ToolTip", null, declaration.ToolTip);
								if (!String.IsNullOrEmpty(declaration.DefaultText))
									writer.WriteElementString("Default", null, declaration.DefaultText);
								if (!String.IsNullOrEmpty(declaration.FunctionInvocation))
									writer.WriteElementString("Function", null, declaration.FunctionInvocation);
							
								writer.WriteEndElement();
								}
							writer.WriteEndElement();
							}
						#endregion

						#region Snippet > Snippet > Code
						
						// Code
						if (!String.IsNullOrEmpty(codeSnippet.CodeText)) {
							// An empty CodeText omits the whole Code element. LoadFromStream only
							// adds snippets that have a Code element, so such a snippet is not
							// read back.
							writer.WriteStartElement("Code");
							// Delimiter
							if (!String.IsNullOrEmpty(codeSnippet.CodeDelimiter))
								writer.WriteAttributeString("Delimiter", codeSnippet.CodeDelimiter);

							// Language
							if (!String.IsNullOrEmpty(codeSnippet.CodeLanguage))
								writer.WriteAttributeString("Language", codeSnippet.CodeLanguage);

							// Kind
							switch (codeSnippet.CodeKind) {
								// CodeKind.Any and any other value have no case here, so no Kind
								// attribute is written. On reload CodeKind keeps its default. The
								// code itself is then written as a CDATA section, so it is stored
								// verbatim without escaping.
								case CodeSnippetKind.MemberBody:
									writer.WriteAttributeString("Kind", "method body");
									break;
								case CodeSnippetKind.MemberDeclaration:
									writer.WriteAttributeString("Kind", "method decl");
									break;
								case CodeSnippetKind.TypeDeclaration:
									writer.WriteAttributeString("Kind", "type decl");
									break;
								case CodeSnippetKind.File:
									writer.WriteAttributeString("Kind", "file");
									break;
								}

							// CDATA
							writer.WriteCData(codeSnippet.CodeText);

							writer.WriteEndElement();					
							}
						#endregion
						
						#region Snippet > Snippet > Imports

						// Imports
						if ((codeSnippet.ImportedNamespaces != null) && (codeSnippet.ImportedNamespaces.Any())) {
							writer.WriteStartElement("Imports");
							foreach (string importedNamespace in codeSnippet.ImportedNamespaces) {
								if (!String.IsNullOrEmpty(importedNamespace)) {
									// Each namespace is wrapped as Import > Namespace.
									// LoadFromStream reads it back by taking the Import element's
									// whole text.
									writer.WriteStartElement("Import");
									writer.WriteElementString("Namespace", null, importedNamespace);
									writer.WriteEndElement();
									}
								}
							writer.WriteEndElement();
							}
						#endregion
						
						#region Snippet > Snippet > References

						// References
						if ((codeSnippet.References != null) && (codeSnippet.References.Any())) {
							writer.WriteStartElement("References");
							foreach (var reference in codeSnippet.References) {
								// Null references are skipped. A reference whose Assembly and Url
								// are both blank still produces an empty Reference element.
								if (reference == null)
									continue;
								writer.WriteStartElement("Reference");
								if (!String.IsNullOrEmpty(reference.Assembly))
									writer.WriteElementString("Assembly", null, reference.Assembly);
								if (!String.IsNullOrEmpty(reference.Url))
									writer.WriteElementString("Url", null, reference.Url);
								writer.WriteEndElement();
								}
							writer.WriteEndElement();
							}
						#endregion

						// Closes the inner Snippet element.
						writer.WriteEndElement();					
						}
					#endregion

					// Closes this CodeSnippet element, so the next array entry starts as a
					// sibling.
					writer.WriteEndElement();
					}
				}

			#endregion
			
			// Closes the CodeSnippets root.
			writer.WriteEndElement();

			writer.WriteEndDocument();
			// Without this flush, output still buffered in the unclosed writer would never reach
			// the stream.
			writer.Flush();
			}
			
		}

	}
