/*
 * Saves a DockManager's document-window layout to XML and restores it. Serialize writes a
 * version-1 windows root holding a locations element, with documentContainers (orientation, then
 * each container's size, selected guid and window key/guid) followed by floatingContainers (bounds
 * plus one window each). Deserialize records the active documents, closes them without disposing,
 * then reads the XML through a chain of methods, one per element type. Each method consumes its
 * own element's children. Windows are never created: each key is matched against the manager's
 * existing windows, and unmatched keys are skipped. Windows left unrestored are afterwards
 * disposed or deactivated, and deferred activation events are raised.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using QuaneniaSoftware.Products.Docking;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	internal class DocumentLayoutXmlSerializer
	{
		/// <summary>
		/// Returns the attribute of the reader's current element; name serves only the error
		/// message. A missing attribute (null) and an empty value both throw, so callers never
		/// receive an empty string.
		/// </summary>
		internal static string GetNodeValue(XmlTextReader reader, string name, string attribute)
		{
			// Attempts to get a non-empty string attribute from the current node
			string value = reader.GetAttribute(attribute);
			if ((value == null) || (value.Length == 0))
				// Raise an exception
				ThrowXmlException(reader, string.Format(SR.GetString(SRName.ParameterIsRequired), name, attribute));
    
			return value;
		}

		private void DeserializeWindowsNode(DockManager dockManager, XmlTextReader reader, List<TabbedMdiWindow> windowsToReactivate, TabbedMdiWindowCollection oldActiveDocuments)
		{
			// A missing version attribute yields null and fails this comparison too, so the root
			// must carry exactly version="1", as Serialize writes it.
			if (reader.GetAttribute("version") != "1")
				ThrowXmlException(reader, String.Format(SR.GetString(SRName.ValueIsRequired), "1"));

			// An empty element has no end tag, so reading into it would land on the next sibling
			// at the same depth; the loop would then stop there and the caller's Read would skip
			// that sibling.
			if (!reader.IsEmptyElement)
			{
				// The loop runs until the reader leaves this element's content at its end tag,
				// where the depth is back to this value. Nested calls stop on their own end tag,
				// and the trailing Read steps past it.
				int depth = reader.Depth;
				reader.Read();
				while (!reader.EOF && (reader.Depth > depth))
				{
					// Whitespace, comments and end tags of children are passed over; only child
					// elements are dispatched.
					if (reader.NodeType == XmlNodeType.Element)
					{
						switch (reader.Name)
						{
							case "locations":
								DeserializeLocationsNode(dockManager, reader, windowsToReactivate, oldActiveDocuments);
								break;

							default:
								ThrowInvalidXmlExceptionForNode(reader, "windows");
								break;
						}
					}
					reader.Read();
				}
			}
		}

		private void DeserializeFloatingContainerNode(DockManager dockManager, XmlTextReader reader, TabbedMdiWindowCollection oldActiveDocuments)
		{
			RectangleConverter rectangleConverter = new RectangleConverter();
			DocumentWindowFloatingContainerForm floatingContainer = new DocumentWindowFloatingContainerForm(dockManager);
			floatingContainer.SuspendLayout();
			// The bounds are four comma-separated integers (x, y, width, height) in invariant
			// format, matching what Serialize writes with the same converter.
			floatingContainer.Bounds = (Rectangle)rectangleConverter.ConvertFromInvariantString(GetNodeValue(reader, "floatingContainer", "bounds"));
    
			if (!reader.IsEmptyElement)
			{
				DocumentWindow documentWindow;

				int depth = reader.Depth;
				reader.Read();
				while (!reader.EOF && (reader.Depth > depth))
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
						switch (reader.Name)
						{
							// Only documentWindow children are accepted here; a toolWindow child
							// reaches the default branch and throws.
							case "documentWindow":
								// Attempt to retrieve the document window
								documentWindow = DeserializeWindow(dockManager, reader, oldActiveDocuments) as DocumentWindow;
								if (documentWindow != null)
								{
									// Raise this event to indicate we are de-serializing the document window
									if (!documentWindow.Active)
										dockManager.RaiseWindowActivatingEvent(new TabbedMdiWindowEventArgs(documentWindow));
        
									// Update the floating container
									floatingContainer.DocumentWindow = documentWindow;
    
									// Update the document window
									documentWindow.SetState(DocumentWindowState.Floating);
									// Windows already active get neither event. The others get
									// activating before they are placed and activated immediately
									// after, unlike tabbed windows, whose activated event is
									// deferred.
									if (!documentWindow.Active)
									{
										documentWindow.SetActive(true);
										dockManager.RaiseWindowActivatedEvent(new TabbedMdiWindowEventArgs(documentWindow));
									}
								}
								break;

							default:
								ThrowInvalidXmlExceptionForNode(reader, "floatingContainer");
								break;
						}
					}
					reader.Read();
				}
			}

			// Reached when no key matched an existing document window. The form is unregistered
			// from the manager before disposal, so no empty floating form remains.
			if (floatingContainer.DocumentWindow == null)
			{
				// No object was created or the type was of ToolWindow
				dockManager.NotifyFloatingContainerFormDisposed(floatingContainer);
				floatingContainer.Dispose();
				return;
			}

			floatingContainer.ResumeLayout();
    
			// Ensure the floating container is on screen
			if (dockManager.ToolWindowScreenBoundsCheckEnabled)
				floatingContainer.Bounds = DockManager.EnsureBoundsOnScreen(floatingContainer.Bounds);
    
			// Show the floating container
			floatingContainer.Show();
		}

		private void DeserializeFloatingContainersNode(DockManager dockManager, XmlTextReader reader, TabbedMdiWindowCollection oldActiveDocuments)
		{
			// Processes pending paints on the host before the floating forms are created and shown
			// over it.
			if (dockManager.HostContainerControl != null)
				dockManager.HostContainerControl.Update();

			if (!reader.IsEmptyElement)
			{
				int depth = reader.Depth;
				reader.Read();
				while (!reader.EOF && (reader.Depth > depth))
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
						switch (reader.Name)
						{
							case "floatingContainer":
								DeserializeFloatingContainerNode(dockManager, reader, oldActiveDocuments);
								break;

							default:
								ThrowInvalidXmlExceptionForNode(reader, "floatingContainers");
								break;
						}
					}
					reader.Read();
				}
			}
		}

		/// <summary>
		/// Children are handled in document order; Serialize writes documentContainers before
		/// floatingContainers.
		/// </summary>
		private void DeserializeLocationsNode(DockManager dockManager, XmlTextReader reader, List<TabbedMdiWindow> windowsToReactivate, TabbedMdiWindowCollection oldActiveDocuments)
		{
			if (!reader.IsEmptyElement)
			{
				int depth = reader.Depth;
				reader.Read();
				while (!reader.EOF && (reader.Depth > depth))
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
						switch (reader.Name)
						{
							case "floatingContainers":
								DeserializeFloatingContainersNode(dockManager, reader, oldActiveDocuments);
								break;

							case "documentContainers":
								DeserializeDocumentContainersNode(dockManager, reader, windowsToReactivate, oldActiveDocuments);
								break;

							default:
								ThrowInvalidXmlExceptionForNode(reader, "locations");
								break;
						}
					}
					reader.Read();
				}
			}
		}

		/// <summary>
		/// Windows are gathered first and only added to the new container after the whole element
		/// is read. The container is returned even when empty, and the caller drops it in that
		/// case.
		/// </summary>
		private TabbedMdiContainer DeserializeDocumentContainerNode(DockManager dockManager, XmlTextReader reader, List<TabbedMdiWindow> windowsToReactivate, TabbedMdiWindowCollection oldActiveDocuments)
		{
			// Create the container
			TabbedMdiWindowCollection addedWindows = new TabbedMdiWindowCollection();
			SizeConverter sizeConverter = new SizeConverter();
			TabbedMdiContainer container = new TabbedMdiContainer(dockManager);
			// The size is "width, height" in invariant format, as written by
			// SerializeContainerNode.
			container.Size = (Size)sizeConverter.ConvertFromInvariantString(GetNodeValue(reader, "documentContainer", "size"));
			string selectedKey = null;
			// The attribute is optional and is compared against each window's Guid, which
			// DeserializeWindow has just restored from its own guid attribute.
			if (reader.GetAttribute("selectedDocumentWindowGuid") != null)
				selectedKey = reader.GetAttribute("selectedDocumentWindowGuid");
			if (!reader.IsEmptyElement)
			{
				int depth = reader.Depth;
				reader.Read();
				while (!reader.EOF && (reader.Depth > depth))
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
						switch (reader.Name)
						{
							case "documentWindow":
								DocumentWindow documentWindow = DeserializeWindow(dockManager, reader, oldActiveDocuments) as DocumentWindow;
								if (documentWindow == null)
									break;
								documentWindow.SetState(DocumentWindowState.TabbedDocument);
								addedWindows.AddInternal(documentWindow);

								break;
							case "toolWindow":
								ToolWindow toolWindow = DeserializeWindow(dockManager, reader, oldActiveDocuments) as ToolWindow;
								if (toolWindow == null)
									break;
								// A tool window inside a document container is restored as a
								// tabbed document rather than docked.
								toolWindow.SetState(ToolWindowState.TabbedDocument);
								addedWindows.AddInternal(toolWindow);

								break;

							default:
								ThrowInvalidXmlExceptionForNode(reader, "documentContainer");
								break;
						}
					}
					reader.Read();
				}
			
			}
			// Add the window to the container
			foreach (TabbedMdiWindow wnd in addedWindows)
			{
				// Each not-yet-active window gets its activating event here and is marked active
				// below. Its activated event is queued in windowsToReactivate and raised only
				// after Deserialize finishes the whole layout.
				if (!wnd.Active)
					dockManager.RaiseWindowActivatingEvent(new TabbedMdiWindowEventArgs(wnd));

				container.AddTabbedMdiWindow(wnd, true);

				if (wnd.Guid == selectedKey)
					container.SelectedTabbedMdiWindow = wnd;

				if (!wnd.Active)
				{
					wnd.SetActive(true);
					windowsToReactivate.Add(wnd);
				}
			}
			return container;
		}

		private void DeserializeDocumentContainersNode(DockManager dockManager, XmlTextReader reader, List<TabbedMdiWindow> windowsToReactivate, TabbedMdiWindowCollection oldActiveDocuments)
		{
			// Create a collection of tabbed mdi containers
			TabbedMdiContainerCollection addedContainers = new TabbedMdiContainerCollection();
    
			// Setup the root container
			dockManager.TabbedMdiRootContainer.Orientation = (Orientation)Enum.Parse(typeof(Orientation), GetNodeValue(reader, "documentContainers", "orientation"));
    
			// Handle child nodes
			if (!reader.IsEmptyElement)
			{
				int depth = reader.Depth;
				reader.Read();
				while (!reader.EOF && (reader.Depth > depth))
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
						switch (reader.Name)
						{
							case "documentContainer":
								TabbedMdiContainer container = DeserializeDocumentContainerNode(dockManager, reader, windowsToReactivate, oldActiveDocuments);
								// A container whose keys all failed to match is discarded rather
								// than added to the root.
								if (container.TabbedMdiWindows.Count > 0)
									addedContainers.AddInternal(container);
        
								break;

							default:
								ThrowInvalidXmlExceptionForNode(reader, "documentContainers");
								break;
						}
					}
					reader.Read();
				}
			}

			// Layout is suspended while containers are appended. Each one is added at index Count,
			// so the document order is kept; the finally block resumes layout even if an add
			// throws.
			dockManager.TabbedMdiRootContainer.SuspendLayout();
			try
			{
				// Activate and layout the container
				foreach (TabbedMdiContainer container in addedContainers)
					dockManager.TabbedMdiRootContainer.AddTabbedMdiContainer(dockManager.TabbedMdiRootContainer.TabbedMdiContainers.Count, container);
			}
			finally
			{
				dockManager.TabbedMdiRootContainer.ResumeLayout();
			}
		}

		/// <summary>
		/// Looks up an existing window by key in the collection matching the element name and
		/// returns null when none matches. An active tool window is closed first so it can be
		/// re-placed.
		/// </summary>
		private TabbedMdiWindow DeserializeWindow(DockManager dockManager, XmlTextReader reader, TabbedMdiWindowCollection oldActiveDocuments)
		{
			TabbedMdiWindow window = null;
			string windowType = reader.Name;

			// Retreive its key
			string key = GetNodeValue(reader, windowType, "key");

			// Attempt to retrieve the existing window based on the type of the node
			switch (windowType)
			{
				case "documentWindow":
					window = dockManager.DocumentWindows[key];
					break;

				case "toolWindow":
					window = dockManager.ToolWindows[key];
					if ((window != null) && window.Active)
						window.Close(TabbedMdiWindowCloseReason.Programmatic);
					break;
			}

			// For a matched window, the guid is restored when present. The window is also removed
			// from oldActiveDocuments so Deserialize will not dispose or deactivate it, and it is
			// re-added to ActiveDocuments.
			if (window != null)
			{
				// For backwards compatibility we don't want to throw an error if missing
				string guid = reader.GetAttribute("guid");
				if (guid != null)
					window.Guid = guid;

				if (oldActiveDocuments.Contains(window))
					oldActiveDocuments.RemoveInternal(window);

				if (!dockManager.ActiveDocuments.Contains(window))
					dockManager.ActiveDocuments.AddInternal(window);
			}

			return window;
		}

		private void SerializeContainerNode(XmlTextWriter writer, TabbedMdiContainer container)
		{		
			if (container != null)
			{
				// Write the container node
				writer.WriteStartElement("documentContainer");
        
				// Write the container attributes
				SizeConverter sizeConverter = new SizeConverter();
				writer.WriteAttributeString("size", sizeConverter.ConvertToInvariantString(container.Size));
				// The selected-window guid is written only when there is a selection; the reader
				// treats the attribute as optional.
				if (container.TabbedMdiWindows.Count > 0 && container.SelectedTabbedMdiWindow != null)
					writer.WriteAttributeString("selectedDocumentWindowGuid", container.SelectedTabbedMdiWindow.Guid);

				// Write each child window node
				foreach (TabbedMdiWindow window in container.TabbedMdiWindows)
					SerializeWindowNode(writer, window);

				// End the container node
				writer.WriteEndElement();
			}
		}

		private void SerializeWindowNode(XmlTextWriter writer, TabbedMdiWindow window)
		{		
			// Write the window node (DocumentWindow or ToolWindow)
			writer.WriteStartElement(window is DocumentWindow ? "documentWindow" : "toolWindow");
        
			// Write the window attributes
			writer.WriteAttributeString("key", window.Key);
			writer.WriteAttributeString("guid", window.Guid);

			// End the window node
			writer.WriteEndElement();
		}

		internal static void ThrowXmlException(XmlTextReader reader, string message)
		{
			throw new ApplicationException("Error in the application's XML configuration: " + message + " Line " + reader.LineNumber.ToString() + ", position " + reader.LinePosition.ToString());
		}

		internal static void ThrowInvalidXmlExceptionForNode(XmlTextReader reader, string expectedNode)
		{
			ThrowXmlException(reader, "Node <" + expectedNode + "> expected, but got invalid node <" + reader.Name + ">.");
		}
    
		internal void Deserialize(DockManager dockManager, XmlTextReader reader)
		{
			// The layout is built inside TabbedMdiRootContainer, so the method cannot proceed
			// without it.
			if (dockManager.TabbedMdiRootContainer == null)
				throw new ApplicationException("DockManager requires the HostContainerControl to be a TabbedMdiRootContainer, which is a subclass of ContainerControl");

			// Captured before closing so focus can be restored at the end if this window comes
			// back in its container's selected tab.
			TabbedMdiWindow focusedWindow = dockManager.FocusedTabbedMdiWindow;

			// Save old document window activation
			TabbedMdiWindowCollection oldActiveDocuments = new TabbedMdiWindowCollection();
			// The copy survives CloseAllActiveDocuments. Restored windows are removed from it one
			// by one, so at the end it holds only windows absent from the XML.
			foreach (TabbedMdiWindow window in dockManager.ActiveDocuments)
				oldActiveDocuments.AddInternal(window);

			// Close all windows
			bool disposeWindows = dockManager.DisposeDocumentWindowsAfterClose;
			// Disposal is switched off so the closed windows stay alive for reuse by key. The
			// setting is restored straight away and applied later, only to windows that were not
			// restored.
			dockManager.DisposeDocumentWindowsAfterClose = false;
			dockManager.CloseAllActiveDocuments(true, TabbedMdiWindowCloseReason.Programmatic);
			dockManager.DisposeDocumentWindowsAfterClose = disposeWindows;

			// Create a list of document windows to reactivate once they are recreated
			List<TabbedMdiWindow> windowsToReactivate = new List<TabbedMdiWindow>();

			// Read all document containers
			if (reader != null)
			{
				// Any top-level element other than windows throws; non-element nodes such as the
				// XML declaration and comments are skipped.
				while (!reader.EOF)
				{
					reader.Read();
					if (reader.NodeType == XmlNodeType.Element)
					{
						switch (reader.Name)
						{
							case "windows":
								DeserializeWindowsNode(dockManager, reader, windowsToReactivate, oldActiveDocuments);
								break;

							default:
								ThrowInvalidXmlExceptionForNode(reader, "windows");
								break;
						}
					}
				}
			}
			// The first restored container becomes selected, or the selection is cleared when none
			// were restored.
			if (dockManager.TabbedMdiRootContainer.TabbedMdiContainers.Count > 0)
				dockManager.TabbedMdiRootContainer.SetSelectedTabbedMdiContainer(dockManager.TabbedMdiRootContainer.TabbedMdiContainers[0]);
			else
				dockManager.TabbedMdiRootContainer.SetSelectedTabbedMdiContainer(null);
			// Unrestored document windows are disposed only if the manager's setting asks for it;
			// unrestored tool windows are deactivated instead.
			foreach (TabbedMdiWindow window in oldActiveDocuments)
			{
				if (window is DocumentWindow)
				{
					if (dockManager.DisposeDocumentWindowsAfterClose)
						((DocumentWindow)window).Dispose();
				}
				else
				{
					ToolWindow toolWindow = window as ToolWindow;
					if (toolWindow != null)
						toolWindow.Activate(false);
				}
			}

			dockManager.ResequenceActiveDocuments();
			dockManager.ArrangeDockContainersOnHostContainerIfPossible(true);

			// Re-activate the old windows
			foreach (TabbedMdiWindow window in windowsToReactivate)
				dockManager.RaiseWindowActivatedEvent(new TabbedMdiWindowEventArgs(window));

			// Reset the previous selected window
			if ((focusedWindow != null) && dockManager.ActiveDocuments.Contains(focusedWindow) && (focusedWindow.TabbedMdiContainer != null) && (focusedWindow.TabbedMdiContainer.SelectedTabbedMdiWindow == focusedWindow))
				focusedWindow.Activate();
		}

		/// <summary>
		/// Sets the writer up and starts a layout document: its comment, and its root element with version 1.
		/// </summary>
		internal static void WriteStartLayout(XmlTextWriter writer, string comment, string rootElement)
		{
			// Setup writer
			writer.Formatting = Formatting.Indented;
			// One tab character per nesting level.
			writer.Indentation = 1;
			writer.IndentChar = '\t';

			// Setup document
			writer.WriteStartDocument();
			writer.WriteComment(comment);
			writer.WriteStartElement(rootElement);
			writer.WriteAttributeString("version", "1");
		}

		internal void Serialize(DockManager dockManager, XmlTextWriter writer)
		{
			// The version-1 root written here is the one DeserializeWindowsNode requires.
			WriteStartLayout(writer, "Auto-generated document window layout configuration.", "windows");
			writer.WriteStartElement("locations");

			// Write container nodes
			writer.WriteStartElement("documentContainers");
			if (dockManager.TabbedMdiRootContainer != null)
			{
				writer.WriteAttributeString("orientation", dockManager.TabbedMdiRootContainer.Orientation.ToString());
				foreach (TabbedMdiContainer container in dockManager.TabbedMdiRootContainer.TabbedMdiContainers)
					SerializeContainerNode(writer, container);
			}
			writer.WriteEndElement();

			// Write floating window nodes
			writer.WriteStartElement("floatingContainers");
			// Floating forms are owned by the top-level form, or by the MDI parent when the host
			// sits in an MDI child. Only forms belonging to this manager and holding a window are
			// written.
			Form topLevelForm = dockManager.HostContainerControl.FindForm();

			if ((topLevelForm != null) && topLevelForm.IsMdiChild && (topLevelForm.MdiParent != null))
				topLevelForm = topLevelForm.MdiParent;

			if (topLevelForm != null)
			{
				foreach (System.Windows.Forms.Form form in topLevelForm.OwnedForms)
				{
					DocumentWindowFloatingContainerForm floatingForm = form as DocumentWindowFloatingContainerForm;
					if ((floatingForm != null) && (floatingForm.DockManager == dockManager))
					{
						if (floatingForm.DocumentWindow != null)
						{
							RectangleConverter rectangleConverter = new RectangleConverter();

							writer.WriteStartElement("floatingContainer");
							writer.WriteAttributeString("bounds", rectangleConverter.ConvertToInvariantString(floatingForm.Bounds));
							SerializeWindowNode(writer, floatingForm.DocumentWindow);
							writer.WriteEndElement();
						}
					}
				}
			}

			// These close floatingContainers and locations, then the windows root opened by
			// WriteStartLayout.
			writer.WriteEndElement();
			writer.WriteEndElement();

			writer.WriteEndElement();
			writer.WriteEndDocument();
			writer.Flush();
		}
	}
}
