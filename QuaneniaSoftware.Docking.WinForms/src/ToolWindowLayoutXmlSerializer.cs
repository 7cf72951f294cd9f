using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Writes and reads the tool window layout of a <see cref="DockManager"/> as XML: for each tool window its state, its sizes
	/// and the docked and auto-hide state information from which the dock manager puts it back in its place.
	/// </summary>
	internal class ToolWindowLayoutXmlSerializer
	{
		private ToolWindow.ToolWindowStatePreservationInfo DeserializeToolWindowNode(XmlTextReader reader)
		{
			SizeConverter sizeConverter = new SizeConverter();
			PointConverter pointConverter = new PointConverter();
			ToolWindow.ToolWindowStatePreservationInfo stateInfo = new ToolWindow.ToolWindowStatePreservationInfo();
			stateInfo.Guid = reader.GetAttribute("guid");
			stateInfo.State = (ToolWindowState)Enum.Parse(typeof(ToolWindowState), DocumentLayoutXmlSerializer.GetNodeValue(reader, "toolWindow", "state"));
			stateInfo.UnscaledAutoHideSize = (Size)sizeConverter.ConvertFromInvariantString(DocumentLayoutXmlSerializer.GetNodeValue(reader, "toolWindow", "autoHideSize"));
			stateInfo.UnscaledDockedSize = (Size)sizeConverter.ConvertFromInvariantString(DocumentLayoutXmlSerializer.GetNodeValue(reader, "toolWindow", "dockedSize"));
			stateInfo.FloatingLocation = (Point)pointConverter.ConvertFromInvariantString(DocumentLayoutXmlSerializer.GetNodeValue(reader, "toolWindow", "floatingLocation"));
			stateInfo.FloatingSize = (Size)sizeConverter.ConvertFromInvariantString(DocumentLayoutXmlSerializer.GetNodeValue(reader, "toolWindow", "floatingSize"));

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
							case "autoHide":
								stateInfo.AutoHideStateInfo.Deserialize(reader);
								break;

							case "dockedInsideHost":
								stateInfo.DockedInsideHostStateInfo.Deserialize(reader);
								break;

							case "dockedOutsideHost":
								stateInfo.DockedOutsideHostStateInfo.Deserialize(reader);
								break;

							default:
								DocumentLayoutXmlSerializer.ThrowInvalidXmlExceptionForNode(reader, "toolWindow");
								break;
						}
					}
					reader.Read();
				}
			}
			return stateInfo;
		}

		private void SerializeToolWindowNode(XmlTextWriter writer, ToolWindow toolWindow, bool saveTextProperties)
		{
			SizeConverter sizeConverter = new SizeConverter();
			PointConverter pointConverter = new PointConverter();
			writer.WriteStartElement("toolWindow");
			writer.WriteAttributeString("key", toolWindow.Key);
			writer.WriteAttributeString("guid", toolWindow.Guid);
			writer.WriteAttributeString("state", toolWindow.State.ToString());
			writer.WriteAttributeString("active", toolWindow.Active.ToString());
			// Sizes are written unscaled, so a layout saved at one DPI loads at another
			writer.WriteAttributeString("autoHideSize", sizeConverter.ConvertToInvariantString(DpiHelper.DescaleSize(toolWindow.AutoHideSize, toolWindow.DpiScaleFactor)));
			writer.WriteAttributeString("dockedSize", sizeConverter.ConvertToInvariantString(DpiHelper.DescaleSize(toolWindow.DockedSize, toolWindow.DpiScaleFactor)));
			writer.WriteAttributeString("floatingLocation", pointConverter.ConvertToInvariantString(toolWindow.FloatingLocation));
			writer.WriteAttributeString("floatingSize", sizeConverter.ConvertToInvariantString(toolWindow.FloatingSize));
			if (saveTextProperties)
			{
				writer.WriteAttributeString("text", toolWindow.Text);
				if (toolWindow.TitleBarText != null)
					writer.WriteAttributeString("titleBarText", toolWindow.TitleBarText);
			}

			writer.WriteStartElement("autoHide");
			toolWindow.AutoHideStateInfo.Serialize(writer);
			writer.WriteEndElement();
			writer.WriteStartElement("dockedInsideHost");
			toolWindow.DockedInsideHostStateInfo.Serialize(writer);
			writer.WriteEndElement();
			writer.WriteStartElement("dockedOutsideHost");
			toolWindow.DockedOutsideHostStateInfo.Serialize(writer);
			writer.WriteEndElement();

			writer.WriteEndElement();
		}

		/// <summary>
		/// Rebuilds the tool window layout from XML. The tool windows are closed, take the states and sizes of the layout, and
		/// those that were open when the layout was saved are opened again in the order of the layout, each restoring the place
		/// its state information describes. A key that no tool window has creates a tool window when
		/// <see cref="DockManager.AutoCreateToolWindowsForLayoutLoad"/> is set, or else is kept for a tool window created later
		/// when unknown tool window state preservation is enabled.
		/// </summary>
		internal void Deserialize(DockManager dockManager, XmlTextReader reader)
		{
			dockManager.RaiseToolWindowLayoutLoadingEvent(EventArgs.Empty);
			dockManager.CloseAllActiveToolWindows(true, TabbedMdiWindowCloseReason.Programmatic);

			List<ToolWindow> windowsToActivate = new List<ToolWindow>();
			while (!reader.EOF)
			{
				reader.Read();
				if (reader.NodeType != XmlNodeType.Element)
					continue;
				switch (reader.Name)
				{
					case "toolWindowLayout":
						if (reader.GetAttribute("version") != "1")
							DocumentLayoutXmlSerializer.ThrowXmlException(reader, "The tool window layout version must be 1.");
						break;

					case "toolWindows":
						break;

					case "toolWindow":
					{
						string key = DocumentLayoutXmlSerializer.GetNodeValue(reader, "toolWindow", "key");
						string text = reader.GetAttribute("text");
						string titleBarText = reader.GetAttribute("titleBarText");
						bool active = bool.Parse(DocumentLayoutXmlSerializer.GetNodeValue(reader, "toolWindow", "active"));
						ToolWindow.ToolWindowStatePreservationInfo stateInfo = this.DeserializeToolWindowNode(reader);

						ToolWindow toolWindow = dockManager.ToolWindows[key];
						if ((toolWindow == null) && dockManager.AutoCreateToolWindowsForLayoutLoad)
							toolWindow = new ToolWindow(dockManager, key, text ?? key, -1, null, null, TabbedMdiWindowCreationMethod.Layout);
						if (toolWindow == null)
						{
							if (dockManager.UnknownToolWindowStatePreservationEnabled)
								dockManager.ToolWindowStatePreservationInfo[key] = stateInfo;
							break;
						}

						stateInfo.DpiScaleFactor = toolWindow.DpiScaleFactor;
						if (text != null)
							toolWindow.Text = text;
						if (titleBarText != null)
							toolWindow.TitleBarText = titleBarText;
						if (stateInfo.Guid != null)
							toolWindow.Guid = stateInfo.Guid;
						toolWindow.AutoHideSize = stateInfo.ScaledAutoHideSize;
						toolWindow.DockedSize = stateInfo.ScaledDockedSize;
						toolWindow.FloatingLocation = stateInfo.FloatingLocation;
						toolWindow.FloatingSize = stateInfo.FloatingSize;
						toolWindow.StatePreservationInfo.AutoHideStateInfo = stateInfo.AutoHideStateInfo;
						toolWindow.StatePreservationInfo.DockedInsideHostStateInfo = stateInfo.DockedInsideHostStateInfo;
						toolWindow.StatePreservationInfo.DockedOutsideHostStateInfo = stateInfo.DockedOutsideHostStateInfo;
						toolWindow.State = stateInfo.State;
						if (active)
							windowsToActivate.Add(toolWindow);
						break;
					}

					case "customData":
						// The handlers read the custom data through a reader of its own that ends with the element
						XmlReader customDataReader = reader.ReadSubtree();
						dockManager.RaiseLoadCustomToolWindowLayoutDataEvent(new DockLoadCustomToolWindowLayoutDataEventArgs(customDataReader));
						customDataReader.Close();
						break;

					default:
						DocumentLayoutXmlSerializer.ThrowInvalidXmlExceptionForNode(reader, "toolWindowLayout");
						break;
				}
			}

			foreach (ToolWindow toolWindow in windowsToActivate)
				toolWindow.Activate(false);

			dockManager.ArrangeDockContainersOnHostContainerIfPossible(true);
			dockManager.RaiseToolWindowLayoutLoadedEvent(EventArgs.Empty);
		}

		/// <summary>
		/// Writes the tool window layout as XML.
		/// </summary>
		internal void Serialize(DockManager dockManager, XmlTextWriter writer, bool saveTextProperties)
		{
			// The docked sizes and the state information follow the current layout before they are written
			dockManager.UpdateAllToolWindowDesiredSizes(null, true);
			dockManager.UpdateAllToolWindowDockStateInfo();

			DocumentLayoutXmlSerializer.WriteStartLayout(writer, "Auto-generated tool window layout configuration.", "toolWindowLayout");

			writer.WriteStartElement("toolWindows");
			foreach (ToolWindow toolWindow in dockManager.ToolWindows)
				this.SerializeToolWindowNode(writer, toolWindow, saveTextProperties);
			writer.WriteEndElement();

			writer.WriteStartElement("customData");
			dockManager.RaiseSaveCustomToolWindowLayoutDataEvent(new DockSaveCustomToolWindowLayoutDataEventArgs(writer));
			writer.WriteEndElement();

			writer.WriteEndElement();
			writer.WriteEndDocument();
			writer.Flush();
		}
	}
}
