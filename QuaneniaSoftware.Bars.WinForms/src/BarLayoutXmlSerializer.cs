/*
 * Reads and writes a bar manager's layout as XML, in a complete form that rebuilds the commands,
 * toolbars and popup menus, or a differential form that stores keyboard shortcut changes, toolbar
 * state and command-link differences measured against the defaults. Deserialize scans the document
 * once and, for a complete layout, rewinds the stream and scans it again: the first pass recreates
 * the commands, and the second fills in their elements and the user interface. Each Deserialize
 * method consumes exactly its own element and leaves the reader on that element's last node, so
 * the caller's loop can step past it. The manager, reader and writer live in fields only for the
 * length of one Serialize or Deserialize call. Commands, command links, toolbars and popup menus
 * read and write their own parts through the public attribute helpers and the Reader and Writer
 * properties.
 */
using QuaneniaSoftware.UI.WinForms;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars;

/// <summary>Represents a serialization manager that allows control over a <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarManager" />'s layout definition.</summary>
/// <remarks><para>There are two distinct forms of serialization - complete and differential.  While the complete form serializes the entire manager's layout
/// definition, the differential form of serialization only serializes differences between the current layout and the default layout.</para></remarks>
public class BarLayoutXmlSerializer
{
    /// <summary>
    /// The names of the elements and attributes that the commands and popup menus read and write
    /// themselves. The schema prefix is passed as the tag name of an attribute read.
    /// </summary>
    internal const string MainSchemaPrefix = "";
    /// <summary>
    /// Unlike the other element and attribute names, which are fetched from resource strings at
    /// each use, these are plain literals. ButtonNameUTF16 and Tag_CommandLink hold the same text.
    /// </summary>
    internal const string Tag_CommandLink = "CommandLink";
    internal const string Tag_CommandLinks = "CommandLinks";
    internal const string Tag_ControlValue = "ControlValue";
    internal const string Tag_TextVisibleOnToolBars = "TextVisibleOnToolBars";
    internal const string Tag_Width = "Width";
    internal const string Tag_PopulationStyle = "PopulationStyle";
    internal const string Tag_UseToolBarStyleForPopupMenu = "UseToolBarStyleForPopupMenu";
    internal const string ElementsNameUTF16 = "Elements";
    internal const string AttributesName = "Attributes";
    internal const string ButtonNameUTF16 = "CommandLink";
    internal const string ToolBarStyledMenuWrapWidthName = "ToolBarStyledMenuWrapWidth";
    internal const string UseToolBarStyleName = "UseToolBarStyle";

    /// <summary>
    /// Set at the start of Serialize and Deserialize and cleared in their finally blocks, so the
    /// BarManager property returns null between calls.
    /// </summary>
    private BarManager barManager;

    /// <summary>
    /// Set from the layout element's attribute when reading and from the caller's argument when
    /// writing. It is not cleared afterwards, so IsComplete keeps reporting the mode of the last
    /// call.
    /// </summary>
    private bool isComplete;

    /// <summary>
    /// True during the first scan of a document. It is false only during the second scan, which
    /// happens only for complete layouts.
    /// </summary>
    private bool isFirstPass;

    /// <summary>
    /// Replaced by a fresh reader over the rewound stream for the second pass, and set to null when
    /// Deserialize ends.
    /// </summary>
    private XmlTextReader reader;

    /// <summary>
    /// Kept so the complete-layout path can reset Position to zero. That path needs a seekable
    /// stream.
    /// </summary>
    private Stream stream;

    /// <summary>
    /// Set only during Serialize. Commands and toolbars reach it through the Writer property while
    /// they write their own attributes and elements.
    /// </summary>
    private XmlTextWriter writer;

    /// <summary>
    /// Returned by GetDefaultInstance. IsDefaultInstanceMissing reports whether it is null.
    /// </summary>
    private static BarLayoutXmlSerializer defaultInstance;

    /// <summary>
    /// Internal, so instances come only from within the library. The module guard is initialized
    /// before the instance is used.
    /// </summary>
    internal BarLayoutXmlSerializer()
    {
        ModuleSupport.ModuleGuard.Initialize();
    }

    /// <summary>
    /// Both passes of Deserialize create their reader here, so both get the same settings.
    /// </summary>
    private static XmlTextReader CreateReader(Stream stream)
    {
        XmlTextReader xmlTextReader = new XmlTextReader(stream);
        // With DTD processing prohibited and no resolver, a document that declares a DTD fails to
        // load. It does not expand entities or fetch anything external.
        xmlTextReader.DtdProcessing = DtdProcessing.Prohibit;
        xmlTextReader.XmlResolver = null;
        return xmlTextReader;
    }

    /// <summary>
    /// Called with the reader on the root layout element. It validates the root, fixes the
    /// serialization mode, then dispatches each child section. It returns with the reader on the
    /// root's end tag, or on the root itself if the root is empty.
    /// </summary>
    private void DeserializeLayout()
    {
        // The format attribute must equal one exact expected value. Anything else, including a
        // missing attribute, stops the load with an exception naming the expected value.
        if (reader.GetAttribute(ResourceStrings.GetString(5374)) != ResourceStrings.GetString(5392))
        {
            ThrowException(string.Format(ResourceStrings.GetString(5402), (object)ResourceStrings.GetString(5392)));
        }
        // This is the flag that Serialize writes with isComplete.ToString. An absent or empty
        // attribute makes the document differential.
        isComplete = ReadBooleanAttribute(ResourceStrings.GetString(5482), ResourceStrings.GetString(5504), false);
        if (reader.IsEmptyElement)
        {
            return;
        }
        // This is the child-walking pattern used by every reader method here. Record the parent's
        // depth, step inside, and loop while deeper than the parent. The trailing Read at the
        // bottom of the loop moves past whatever node the previous step ended on.
        int depth = reader.Depth;
        reader.Read();
        while (!reader.EOF && reader.Depth > depth)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string localName = reader.Name;
                if (localName == ResourceStrings.GetString(2508))
                {
                    DeserializeCommands();
                }
                else if (localName == ResourceStrings.GetString(5524))
                {
                    // On the first pass of a complete load, only the commands are built. The user
                    // interface section is skipped whole, so every command exists before toolbar
                    // and popup command links look commands up by full name on the second pass.
                    if (isComplete && isFirstPass)
                    {
                        reader.Skip();
                    }
                    else
                    {
                        DeserializeUserInterface();
                    }
                }
                else
                {
                    // Any other child element aborts the load. Text and whitespace nodes are
                    // ignored, because only element nodes are checked.
                    ThrowUnrecognizedTagException(ResourceStrings.GetString(5482));
                }
            }
            // A child handler leaves the reader on the child's end tag, or on the child itself if
            // it was empty. This Read moves to the next sibling.
            reader.Read();
        }
    }

    /// <summary>
    /// Used only on the first pass of a complete load. It builds one command from its type,
    /// category, name and two optional constructor values, then lets the command read its own
    /// attributes. Child elements are skipped here and read on the second pass by
    /// DeserializeCommandCompleteLoop2.
    /// </summary>
    internal BarCommand DeserializeCommandCompleteLoop1()
    {
        BarCommand result = default(BarCommand);
        string attribute = ReadRequiredAttribute(ResourceStrings.GetString(5548), ResourceStrings.GetString(5566));
        string attribute2 = ReadRequiredAttribute(ResourceStrings.GetString(5548), ResourceStrings.GetString(5578));
        string attribute3 = ReadRequiredAttribute(ResourceStrings.GetString(5548), ResourceStrings.GetString(5598));
        string attribute4 = ReadStringAttribute(ResourceStrings.GetString(5548), ResourceStrings.GetString(5610), null);
        // The optional integer defaults to -1 when absent. The optional string defaults to null.
        int attribute5 = ReadIntegerAttribute(ResourceStrings.GetString(5548), ResourceStrings.GetString(5622), -1);
        // A type name without a comma is the short form that SerializeCommand writes for command
        // types from this assembly. It is expanded into a full name before resolution. For
        // example, an assembly FullName of "Lib, Culture=neutral" is cut to "Lib" and appended
        // after the separator.
        if (attribute.IndexOf(',') == -1)
        {
            string fullName = GetType().Assembly.FullName;
            int commaIndex = fullName.IndexOf(',');
            if (commaIndex > 0)
            {
                fullName = fullName.Substring(0, commaIndex);
            }
            attribute = ResourceStrings.GetString(5646) + attribute + ResourceStrings.GetString(5734) + fullName;
        }
        Type type = null;
        try
        {
            // ResolveType returns null for a name without a comma, and the name cannot lack one at
            // this point. A null type would make Activator.CreateInstance throw, which the next
            // catch turns into a layout error.
            type = ResolveType(attribute);
        }
        catch
        {
            ThrowException(string.Format(ResourceStrings.GetString(5742), (object)attribute));
        }
        try
        {
            // The command type needs a public constructor taking category, name, the optional
            // string and the optional integer, in that order. A missing constructor or one that
            // throws is reported as a layout error naming the type.
            result = (BarCommand)Activator.CreateInstance(type, attribute2, attribute3, attribute4, attribute5);
        }
        catch
        {
            ThrowException(string.Format(ResourceStrings.GetString(5842), (object)attribute));
        }
        result.ReadAttributesFromXml(this);
        // The content is consumed without being read, so the reader ends on the end tag as the
        // caller's loop expects.
        if (!reader.IsEmptyElement)
        {
            int depth = reader.Depth;
            reader.Read();
            while (!reader.EOF && reader.Depth > depth)
            {
                reader.Read();
            }
        }
        return result;
    }

    /// <summary>
    /// Used on the second pass of a complete load. It finds the command made on the first pass by
    /// joining category and name with a separator, which has to match the key form the Commands
    /// indexer uses. Then it passes each child element to that command.
    /// </summary>
    internal BarCommand DeserializeCommandCompleteLoop2()
    {
        string attribute = ReadRequiredAttribute(ResourceStrings.GetString(5548), ResourceStrings.GetString(5578));
        string attribute2 = ReadRequiredAttribute(ResourceStrings.GetString(5548), ResourceStrings.GetString(5598));
        BarCommand barCommand = barManager.Commands[attribute + ResourceStrings.GetString(5944) + attribute2];
        if (!reader.IsEmptyElement)
        {
            int depth = reader.Depth;
            reader.Read();
            while (!reader.EOF && reader.Depth > depth)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    barCommand.ReadElementFromXml(this);
                }
                reader.Read();
            }
        }
        return barCommand;
    }

    /// <summary>
    /// Differential command entries carry only keyboard shortcut changes. Any other child element
    /// aborts the load.
    /// </summary>
    private void DeserializeCommandDifferential()
    {
        string attribute = ReadRequiredAttribute(ResourceStrings.GetString(5548), ResourceStrings.GetString(5578));
        string attribute2 = ReadRequiredAttribute(ResourceStrings.GetString(5548), ResourceStrings.GetString(5598));
        BarCommand barCommand = barManager.Commands[attribute + ResourceStrings.GetString(5944) + attribute2];
        if (reader.IsEmptyElement)
        {
            return;
        }
        int depth = reader.Depth;
        reader.Read();
        while (!reader.EOF && reader.Depth > depth)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.Name == ResourceStrings.GetString(5950))
                {
                    DeserializeKeyboardShortcuts(barCommand);
                }
                else
                {
                    ThrowUnrecognizedTagException(ResourceStrings.GetString(5548));
                }
            }
            reader.Read();
        }
    }

    /// <summary>
    /// Callers can pass an existing link to have it filled in. With null, the link is created from
    /// the command named by the element's attribute. If no such command exists, the element's
    /// content is still consumed and null is returned, so callers must accept a null result.
    /// </summary>
    internal BarCommandLink DeserializeCommandLink(BarCommandLink commandLink)
    {
        if (commandLink == null)
        {
            string attribute = ReadRequiredAttribute(ResourceStrings.GetString(5988), ResourceStrings.GetString(5548));
            BarCommand barCommand = barManager.Commands[attribute];
            if (barCommand != null)
            {
                commandLink = barCommand.CreateCommandLink();
            }
        }
        if (commandLink != null)
        {
            commandLink.ReadAttributesFromXml(this);
        }
        if (!reader.IsEmptyElement)
        {
            int depth = reader.Depth;
            reader.Read();
            while (!reader.EOF && reader.Depth > depth)
            {
                // Children are still read past when no link exists, which keeps the reader in step
                // with the document.
                if (commandLink != null && reader.NodeType == XmlNodeType.Element)
                {
                    commandLink.ReadElementFromXml(this);
                }
                reader.Read();
            }
        }
        return commandLink;
    }

    /// <summary>
    /// In a differential load, every command's shortcuts are reset first, so the file's add and
    /// remove entries apply to the defaults and not to earlier user changes. In a complete load,
    /// the first pass clears the layout and the command collection before rebuilding them. The
    /// second pass leaves the collection as the first pass left it.
    /// </summary>
    private void DeserializeCommands()
    {
        if (!isComplete)
        {
            foreach (BarCommand command in barManager.Commands)
            {
                command.ResetKeyboardShortcuts();
            }
        }
        else if (isFirstPass)
        {
            barManager.ClearLayout();
            barManager.Commands.Clear();
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        int depth = reader.Depth;
        reader.Read();
        while (!reader.EOF && reader.Depth > depth)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.Name == ResourceStrings.GetString(5548))
                {
                    // The pass and mode pick the handler. Differential goes to shortcut changes
                    // only, the complete second pass fills in existing commands, and the complete
                    // first pass creates and adds new ones.
                    if (!isComplete)
                    {
                        DeserializeCommandDifferential();
                    }
                    else if (!isFirstPass)
                    {
                        DeserializeCommandCompleteLoop2();
                    }
                    else
                    {
                        BarCommand barCommand = DeserializeCommandCompleteLoop1();
                        if (barCommand != null)
                        {
                            barManager.Commands.Add(barCommand);
                        }
                    }
                }
                else
                {
                    ThrowUnrecognizedTagException(ResourceStrings.GetString(2508));
                }
            }
            reader.Read();
        }
    }

    /// <summary>
    /// A complete layout always builds a fresh toolbar, choosing MenuBar when the type attribute
    /// matches the value SerializeDockableToolBar writes for menu bars. A differential layout
    /// reuses and resets a toolbar with the same key if one exists; otherwise it makes a new
    /// toolbar marked Custom, which DeserializeUserInterface removes again on the next load.
    /// </summary>
    private DockableToolBar DeserializeDockableToolBar()
    {
        string attribute = ReadRequiredAttribute(ResourceStrings.GetString(6014), ResourceStrings.GetString(6048));
        DockableToolBar dockableToolBar;
        if (isComplete)
        {
            dockableToolBar = ((!(ReadRequiredAttribute(ResourceStrings.GetString(6014), ResourceStrings.GetString(5566)) == ResourceStrings.GetString(6058))) ? new DockableToolBar(attribute) : new MenuBar(attribute));
        }
        else if (barManager.DockableToolBars.Contains(attribute))
        {
            dockableToolBar = barManager.DockableToolBars[attribute];
            dockableToolBar.Reset();
        }
        else
        {
            dockableToolBar = new DockableToolBar(attribute);
            dockableToolBar.CreationStyle = DockableToolBarCreationStyle.Custom;
        }
        // Enum.Parse ignores case here. An unknown position name throws ArgumentException, not the
        // layout exception.
        dockableToolBar.Position = (DockableToolBarPosition)Enum.Parse(typeof(DockableToolBarPosition), ReadRequiredAttribute(ResourceStrings.GetString(6014), ResourceStrings.GetString(6076)), true);
        // An absent Guid attribute keeps the toolbar's current Guid. An empty one replaces it,
        // because ReadStringAttribute returns empty strings as they are.
        dockableToolBar.Guid = ReadStringAttribute(ResourceStrings.GetString(6014), ResourceStrings.GetString(6096), dockableToolBar.Guid);
        dockableToolBar.ReadAttributesFromXml(this);
        // The docked state is first refreshed from the toolbar as it stands. A saved docked-state
        // child element read below then overrides it.
        dockableToolBar.DockedStateInfo.Update(dockableToolBar);
        if (!reader.IsEmptyElement)
        {
            int depth = reader.Depth;
            reader.Read();
            while (!reader.EOF && reader.Depth > depth)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // The docked-state element is parsed straight from the reader by
                    // DockedStateInfo. Every other child goes to the toolbar itself.
                    if (reader.Name == ResourceStrings.GetString(6108))
                    {
                        dockableToolBar.DockedStateInfo.Deserialize(reader);
                    }
                    else
                    {
                        dockableToolBar.ReadElementFromXml(this);
                    }
                }
                reader.Read();
            }
        }
        return dockableToolBar;
    }

    /// <summary>
    /// Toolbars are added and restored in document order, which is the order Serialize wrote them.
    /// </summary>
    private void DeserializeToolBars()
    {
        if (reader.IsEmptyElement)
        {
            return;
        }
        int depth = reader.Depth;
        reader.Read();
        while (!reader.EOF && reader.Depth > depth)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.Name == ResourceStrings.GetString(6014))
                {
                    DockableToolBar dockableToolBar = DeserializeDockableToolBar();
                    if (dockableToolBar != null)
                    {
                        // In a differential load, DeserializeDockableToolBar may return a toolbar
                        // that is already in the collection, so it is added only when missing.
                        if (!barManager.DockableToolBars.Contains(dockableToolBar))
                        {
                            barManager.DockableToolBars.Add(dockableToolBar);
                        }
                        // A toolbar tied to modes is shown only if the current mode is one of
                        // them, and is deactivated otherwise. A toolbar without modes is restored
                        // only when its saved state is active.
                        if (dockableToolBar.AutoShowForMode && dockableToolBar.Modes.Count > 0)
                        {
                            if (dockableToolBar.Modes.Contains(barManager.SelectedMode))
                            {
                                barManager.ToolBarRestore(dockableToolBar);
                                dockableToolBar.EnsureAllCommandLinksVisibleIfApplicable();
                            }
                            else
                            {
                                dockableToolBar.SetActive(false);
                            }
                        }
                        else if (dockableToolBar.Active)
                        {
                            barManager.ToolBarRestore(dockableToolBar);
                            dockableToolBar.EnsureAllCommandLinksVisibleIfApplicable();
                        }
                    }
                }
                else
                {
                    ThrowUnrecognizedTagException(ResourceStrings.GetString(6142));
                }
            }
            reader.Read();
        }
    }

    /// <summary>
    /// The defaults mirror what SerializeKeyboardShortcut leaves out. An absent mode means null, an
    /// absent chord key means 0, and an absent enabled flag means true. The description attribute
    /// that the writer emits is not read here. A shortcut element may not have child elements.
    /// </summary>
    internal BarKeyboardShortcut DeserializeKeyboardShortcut()
    {
        string stringAttribute = ReadStringAttribute(ResourceStrings.GetString(6178), ResourceStrings.GetString(6214), null);
        int integerAttribute = ReadIntegerAttribute(ResourceStrings.GetString(6178), ResourceStrings.GetString(6226), 0);
        int integerAttribute2 = ReadIntegerAttribute(ResourceStrings.GetString(6178), ResourceStrings.GetString(6048), 0);
        bool booleanAttribute = ReadBooleanAttribute(ResourceStrings.GetString(6178), ResourceStrings.GetString(6246), true);
        BarKeyboardShortcut result = new BarKeyboardShortcut(stringAttribute, integerAttribute, integerAttribute2, booleanAttribute);
        if (!reader.IsEmptyElement)
        {
            int depth = reader.Depth;
            reader.Read();
            while (!reader.EOF && reader.Depth > depth)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    ThrowUnrecognizedTagException(ResourceStrings.GetString(6178));
                }
                reader.Read();
            }
        }
        return result;
    }

    /// <summary>
    /// The shortcut is parsed before the null check, so the reader still moves past the entry when
    /// no command matched.
    /// </summary>
    private void DeserializeKeyboardShortcutEntry(BarCommand command)
    {
        BarKeyboardShortcut barKeyboardShortcut;
        // The compared value is the marker SerializeKeyboardShortcut writes for a removed
        // shortcut. Any other value, or no marker, adds the shortcut.
        if (reader.GetAttribute(ResourceStrings.GetString(6264)) == ResourceStrings.GetString(4632))
        {
            barKeyboardShortcut = DeserializeKeyboardShortcut();
            // Both branches test membership with the collection's Contains. A removal of a
            // shortcut the command lacks does nothing, and an addition of one it already has is
            // not duplicated.
            if (command != null && command.KeyboardShortcuts.Contains(barKeyboardShortcut))
            {
                command.KeyboardShortcuts.Remove(barKeyboardShortcut);
            }
        }
        else
        {
            barKeyboardShortcut = DeserializeKeyboardShortcut();
            if (command != null && !command.KeyboardShortcuts.Contains(barKeyboardShortcut))
            {
                command.KeyboardShortcuts.Add(barKeyboardShortcut);
            }
        }
    }

    private void DeserializeKeyboardShortcuts(BarCommand command)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }
        int depth = reader.Depth;
        reader.Read();
        while (!reader.EOF && reader.Depth > depth)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.Name == ResourceStrings.GetString(6178))
                {
                    DeserializeKeyboardShortcutEntry(command);
                }
                else
                {
                    ThrowUnrecognizedTagException(ResourceStrings.GetString(5950));
                }
            }
            reader.Read();
        }
    }

    /// <summary>
    /// Before reading the saved toolbars, every active toolbar is hidden and every Custom toolbar
    /// is dropped. The loop runs backward, so a removal does not shift the toolbars still to be
    /// visited.
    /// </summary>
    private void DeserializeUserInterface()
    {
        for (int index = barManager.DockableToolBars.Count - 1; index >= 0; index--)
        {
            DockableToolBar dockableToolBar = barManager.DockableToolBars[index];
            if (dockableToolBar.Active)
            {
                barManager.ToolBarHide(dockableToolBar, true, false);
            }
            if (dockableToolBar.CreationStyle == DockableToolBarCreationStyle.Custom)
            {
                barManager.DockableToolBars.Remove(dockableToolBar);
            }
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        int depth = reader.Depth;
        reader.Read();
        while (!reader.EOF && reader.Depth > depth)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.Name;
                if (name == ResourceStrings.GetString(6142))
                {
                    DeserializeToolBars();
                }
                else if (name == ResourceStrings.GetString(6280))
                {
                    DeserializePopupMenus();
                }
                else
                {
                    ThrowUnrecognizedTagException(ResourceStrings.GetString(5524));
                }
            }
            reader.Read();
        }
    }

    /// <summary>
    /// A new popup menu is always created from the key attribute. Existing menus are not looked up.
    /// </summary>
    private PopupMenu DeserializePopupMenu()
    {
        PopupMenu popupMenu = new PopupMenu(ReadRequiredAttribute(ResourceStrings.GetString(6304), ResourceStrings.GetString(6048)));
        popupMenu.ReadAttributesFromXml(this);
        if (!reader.IsEmptyElement)
        {
            int depth = reader.Depth;
            reader.Read();
            while (!reader.EOF && reader.Depth > depth)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    popupMenu.ReadElementFromXml(this);
                }
                reader.Read();
            }
        }
        return popupMenu;
    }

    /// <summary>
    /// Popup menus are written only in complete layouts. In a complete load this section is skipped
    /// on the first pass, so menus are added on the second pass only.
    /// </summary>
    private void DeserializePopupMenus()
    {
        if (reader.IsEmptyElement)
        {
            return;
        }
        int depth = reader.Depth;
        reader.Read();
        while (!reader.EOF && reader.Depth > depth)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.Name == ResourceStrings.GetString(6304))
                {
                    PopupMenu popupMenu = DeserializePopupMenu();
                    if (popupMenu != null)
                    {
                        barManager.PopupMenus.Add(popupMenu);
                    }
                }
                else
                {
                    ThrowUnrecognizedTagException(ResourceStrings.GetString(6280));
                }
            }
            reader.Read();
        }
    }

    /// <summary>
    /// Splits the name at its first comma into a type name and an assembly name. For example,
    /// "Ns.Cmd, MyLib" gives "Ns.Cmd" and "mylib", which has the suffix appended because it has no
    /// comma of its own. The first loaded assembly whose lowercased full name starts with that text
    /// supplies the type, with case ignored. If none matches, Type.GetType is tried with the
    /// original string.
    /// </summary>
    private Type ResolveType(string typeFullName)
    {
        int commaIndex = typeFullName.IndexOf(',');
        if (commaIndex == -1)
        {
            // Returns null rather than throwing. The caller's CreateInstance then fails, and that
            // failure is reported as a layout error.
            return null;
        }
        string typeName = typeFullName.Substring(0, commaIndex).Trim();
        string assemblyName = typeFullName.Substring(commaIndex + 1).Trim().ToLower();
        if (assemblyName.IndexOf(',') == -1)
        {
            assemblyName += ResourceStrings.GetString(6326);
        }
        Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
        for (int i = 0; i < assemblies.Length; i++)
        {
            Assembly assembly = assemblies[i];
            if (assembly.FullName.ToLower().StartsWith(assemblyName))
            {
                // The first matching assembly decides the result, even when it lacks the type and
                // GetType returns null. Type.GetType is not tried in that case.
                return assembly.GetType(typeName, false, true);
            }
        }
        return Type.GetType(typeFullName, false, true);
    }

    /// <summary>
    /// The type is written as its full name plus the assembly's simple name. For command types from
    /// this assembly, only the short type name is written, which DeserializeCommandCompleteLoop1
    /// expands.
    /// </summary>
    private void SerializeCommand(BarCommand command, bool isDifferential)
    {
        string fullName = command.GetType().Assembly.FullName;
        int commaIndex = fullName.IndexOf(',');
        if (commaIndex > 0)
        {
            fullName = fullName.Substring(0, commaIndex);
        }
        string text = command.GetType().FullName + ResourceStrings.GetString(5734) + fullName;
        if (command.GetType().Assembly == Assembly.GetExecutingAssembly())
        {
            text = command.GetType().Name;
        }
        writer.WriteStartElement(ResourceStrings.GetString(5548));
        writer.WriteAttributeString(ResourceStrings.GetString(5566), text);
        writer.WriteAttributeString(ResourceStrings.GetString(5578), command.Category);
        writer.WriteAttributeString(ResourceStrings.GetString(5598), command.Name);
        // In differential mode the element is left open. Serialize writes the shortcut changes
        // into it and closes it. Complete mode writes everything and closes it here.
        if (!isDifferential)
        {
            command.WriteAttributesToXml(this);
            command.WriteElementsToXml(this);
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes a standalone link with no default to compare against and an index of -1. In a
    /// differential layout this also writes the marker used for links without a default
    /// counterpart.
    /// </summary>
    internal void SerializeBarCommandLink(BarCommandLink commandLink)
    {
        SerializeCommandLink(commandLink, null, false, -1);
    }

    /// <summary>
    /// In a differential layout, each link carries a marker and its position. The marker has three
    /// cases: a removed default link, a link with no default counterpart, or a changed link with a
    /// default counterpart. The index is the position in the default list for removed links and in
    /// the current list for the others.
    /// </summary>
    private void SerializeCommandLink(BarCommandLink commandLink, BarCommandLink defaultCommandLink, bool isDefault, int index)
    {
        writer.WriteStartElement(ResourceStrings.GetString(5988));
        if (!isComplete)
        {
            if (isDefault)
            {
                // This is the same marker value SerializeKeyboardShortcut writes for a removed
                // shortcut.
                writer.WriteAttributeString(ResourceStrings.GetString(6264), ResourceStrings.GetString(4632));
            }
            else if (defaultCommandLink == null)
            {
                // This is the same marker value SerializeKeyboardShortcut writes for an added
                // shortcut.
                writer.WriteAttributeString(ResourceStrings.GetString(6264), ResourceStrings.GetString(6332));
            }
            else
            {
                writer.WriteAttributeString(ResourceStrings.GetString(6264), ResourceStrings.GetString(6342));
            }
            writer.WriteAttributeString(ResourceStrings.GetString(6358), index.ToString(CultureInfo.InvariantCulture));
        }
        writer.WriteAttributeString(ResourceStrings.GetString(5548), commandLink.CommandCore.FullName);
        // A removed default link records only its identity and, when it should be serialized, its
        // default text. Other links write their attributes and elements relative to their default
        // counterpart, or to null when there is none.
        if (!isDefault)
        {
            commandLink.WriteAttributesToXml(this, defaultCommandLink);
            commandLink.WriteElementsToXml(this, defaultCommandLink);
        }
        else if (commandLink.ShouldSerializeDefaultText())
        {
            writer.WriteAttributeString(ResourceStrings.GetString(6372), commandLink.DefaultText);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Walks the current links against the default links with a single cursor into the defaults.
    /// The result is a list of removed defaults and a list of changed or inserted links, and
    /// nothing is written when both are empty. For example, with defaults A, B, C and current A, C,
    /// D: A matches at the cursor; C is found further on, so B is removed and C is examined again;
    /// D comes after the defaults run out and is recorded as inserted at index 2.
    /// </summary>
    internal void SerializeDifferentialCommandLinkCollection(BarCommandLinkCollection commandLinks, BarCommandLinkCollection defaultCommandLinks)
    {
        BarCommandLinkCollection changedCommandLinks = new BarCommandLinkCollection(null, false);
        ArrayList changedIndices = new ArrayList();
        ArrayList changedDefaultIndices = new ArrayList();
        BarCommandLinkCollection removedCommandLinks = new BarCommandLinkCollection(null, false);
        int defaultIndex = 0;
        for (int i = 0; i < ((QuaneniaSoftware.UI.WinForms.LogicalTreeNodeCollection)(object)commandLinks).Count; i++)
        {
            // Links that cannot be saved are skipped entirely. They neither match defaults nor
            // move the cursor.
            if (!commandLinks[i].CanSaveToLayoutXml)
            {
                continue;
            }
            if (defaultIndex < ((QuaneniaSoftware.UI.WinForms.LogicalTreeNodeCollection)(object)defaultCommandLinks).Count)
            {
                // The search starts at the cursor and matches on command full name and default
                // text. Defaults before the cursor are never matched again.
                int matchIndex = defaultCommandLinks.IndexOf(commandLinks[i].CommandCore.FullName, commandLinks[i].DefaultText, defaultIndex, false);
                if (matchIndex == defaultIndex)
                {
                    // A link at its expected default position is written only if it differs from
                    // that default. The cursor advances either way.
                    if (commandLinks[i].IsDifferentFromDefault(defaultCommandLinks[defaultIndex]))
                    {
                        changedCommandLinks.Add(commandLinks[i]);
                        changedIndices.Add(i);
                        changedDefaultIndices.Add(defaultIndex);
                    }
                    defaultIndex++;
                }
                else if (matchIndex > defaultIndex)
                {
                    // Every default between the cursor and the match has no current counterpart in
                    // order, so each one is recorded as removed.
                    for (; defaultIndex < matchIndex; defaultIndex++)
                    {
                        removedCommandLinks.Add(defaultCommandLinks[defaultIndex]);
                    }
                    // Stepping i back re-examines the same current link in the next iteration. It
                    // now matches at the moved cursor.
                    i--;
                }
                else
                {
                    // Any result below the cursor is treated as an insertion with no default
                    // counterpart, recorded with -1.
                    changedCommandLinks.Add(commandLinks[i]);
                    changedIndices.Add(i);
                    changedDefaultIndices.Add(-1);
                }
            }
            else
            {
                changedCommandLinks.Add(commandLinks[i]);
                changedIndices.Add(i);
                changedDefaultIndices.Add(-1);
            }
        }
        // Defaults left after the current links run out were removed.
        while (defaultIndex < ((QuaneniaSoftware.UI.WinForms.LogicalTreeNodeCollection)(object)defaultCommandLinks).Count)
        {
            removedCommandLinks.Add(defaultCommandLinks[defaultIndex]);
            defaultIndex++;
        }
        if (((QuaneniaSoftware.UI.WinForms.LogicalTreeNodeCollection)(object)changedCommandLinks).Count + ((QuaneniaSoftware.UI.WinForms.LogicalTreeNodeCollection)(object)removedCommandLinks).Count <= 0)
        {
            return;
        }
        writer.WriteStartElement(ResourceStrings.GetString(6398));
        // Removed links are written in reverse, so the highest default position comes first. Each
        // one looks up its position again in the default collection.
        for (int index = ((QuaneniaSoftware.UI.WinForms.LogicalTreeNodeCollection)(object)removedCommandLinks).Count - 1; index >= 0; index--)
        {
            BarCommandLink barCommandLink = removedCommandLinks[index];
            SerializeCommandLink(barCommandLink, null, isDefault: true, defaultCommandLinks.IndexOf((IUIElement)barCommandLink));
        }
        for (int index = 0; index < ((QuaneniaSoftware.UI.WinForms.LogicalTreeNodeCollection)(object)changedCommandLinks).Count; index++)
        {
            BarCommandLink commandLink = changedCommandLinks[index];
            // A changed link gets its default counterpart from the recorded default index, or null
            // for an insertion. It is written with its position in the current collection.
            SerializeCommandLink(commandLink, ((int)changedDefaultIndices[index] != -1) ? defaultCommandLinks[(int)changedDefaultIndices[index]] : null, isDefault: false, (int)changedIndices[index]);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// The element carries the key, position and Guid that DeserializeDockableToolBar reads. The
    /// docked state goes in its own child element, written before the toolbar's other elements.
    /// </summary>
    private void SerializeDockableToolBar(DockableToolBar dockableToolBar)
    {
        writer.WriteStartElement(ResourceStrings.GetString(6014));
        if (isComplete)
        {
            // Only complete layouts name the toolbar type, because only a complete load constructs
            // toolbars by type. Differential loads reuse toolbars by key.
            writer.WriteAttributeString(ResourceStrings.GetString(5566), (dockableToolBar is MenuBar) ? ResourceStrings.GetString(6058) : ResourceStrings.GetString(6426));
        }
        writer.WriteAttributeString(ResourceStrings.GetString(6048), dockableToolBar.Key);
        DockableToolBarPosition position = dockableToolBar.Position;
        writer.WriteAttributeString(ResourceStrings.GetString(6076), position.ToString());
        writer.WriteAttributeString(ResourceStrings.GetString(6096), dockableToolBar.Guid);
        dockableToolBar.WriteAttributesToXml(this);
        writer.WriteStartElement(ResourceStrings.GetString(6108));
        dockableToolBar.DockedStateInfo.Serialize(writer);
        writer.WriteEndElement();
        dockableToolBar.WriteElementsToXml(this);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Optional parts are left out when they hold the values DeserializeKeyboardShortcut assumes: a
    /// null mode, a chord key of 0, and an enabled shortcut. Keys are written as invariant-culture
    /// integers.
    /// </summary>
    internal void SerializeKeyboardShortcut(BarKeyboardShortcut shortcut, bool isAdded, bool isRemoved)
    {
        writer.WriteStartElement(ResourceStrings.GetString(6178));
        if (isAdded)
        {
            writer.WriteAttributeString(ResourceStrings.GetString(6264), ResourceStrings.GetString(6332));
        }
        if (isRemoved)
        {
            writer.WriteAttributeString(ResourceStrings.GetString(6264), ResourceStrings.GetString(4632));
        }
        if (shortcut.Mode != null)
        {
            writer.WriteAttributeString(ResourceStrings.GetString(6214), shortcut.Mode);
        }
        if ((int)shortcut.ChordKey != 0)
        {
            writer.WriteAttributeString(ResourceStrings.GetString(6226), ((int)shortcut.ChordKey).ToString(CultureInfo.InvariantCulture));
        }
        writer.WriteAttributeString(ResourceStrings.GetString(6048), ((int)shortcut.Key).ToString(CultureInfo.InvariantCulture));
        writer.WriteAttributeString(ResourceStrings.GetString(4648), shortcut.Description);
        if (!shortcut.Enabled)
        {
            // Only a disabled shortcut writes the enabled flag, as "False". Convert.ToBoolean
            // reads that back.
            writer.WriteAttributeString(ResourceStrings.GetString(6246), shortcut.Enabled.ToString(CultureInfo.InvariantCulture));
        }
        writer.WriteEndElement();
    }

    private void SerializePopupMenu(PopupMenu popup)
    {
        writer.WriteStartElement(ResourceStrings.GetString(6304));
        writer.WriteAttributeString(ResourceStrings.GetString(6048), popup.Key);
        popup.WriteAttributesToXml(this);
        popup.WriteElementsToXml(this);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Every top-level element must be the layout element. In a complete layout the whole stream is
    /// read twice, so the stream must support seeking back to position zero. After the second pass
    /// the manager is told to update command link designer defaults. Manager, stream and reader are
    /// cleared even when an exception escapes.
    /// </summary>
    internal void Deserialize(BarManager barManager, Stream stream)
    {
        this.barManager = barManager;
        this.stream = stream;
        reader = CreateReader(stream);
        isFirstPass = true;
        try
        {
            // Read is called before the node is checked. The loop ends once the reader reports end
            // of file.
            while (!reader.EOF)
            {
                reader.Read();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Name == ResourceStrings.GetString(5482))
                    {
                        DeserializeLayout();
                    }
                    else
                    {
                        ThrowUnrecognizedTagException(ResourceStrings.GetString(6444));
                    }
                }
            }
            // isComplete was set by DeserializeLayout during the first pass, so the second pass
            // runs only for complete documents.
            if (isComplete)
            {
                stream.Position = 0L;
                reader = CreateReader(stream);
                isFirstPass = false;
                while (!reader.EOF)
                {
                    reader.Read();
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name == ResourceStrings.GetString(5482))
                        {
                            DeserializeLayout();
                        }
                        else
                        {
                            ThrowUnrecognizedTagException(ResourceStrings.GetString(6444));
                        }
                    }
                }
                barManager.Process(new BarProcessEventArgs(BarProcessFlag.UpdateCommandLinkDesignerDefaults, null));
            }
        }
        finally
        {
            this.barManager = null;
            this.stream = null;
            reader = null;
        }
    }

    /// <summary>
    /// Writes the root with its format and mode attributes, then the commands section, then the
    /// user interface section. Toolbars are grouped by dock area and popup menus are written only
    /// in complete mode. The caller owns the writer. Its formatting is changed to one-tab
    /// indentation, and it is flushed but not closed.
    /// </summary>
    internal void Serialize(BarManager barManager, XmlTextWriter writer, bool isComplete)
    {
        this.barManager = barManager;
        this.writer = writer;
        this.isComplete = isComplete;
        try
        {
            writer.Formatting = Formatting.Indented;
            writer.Indentation = 1;
            writer.IndentChar = '\t';
            writer.WriteStartDocument();
            writer.WriteComment(ResourceStrings.GetString(6460));
            writer.WriteStartElement(ResourceStrings.GetString(5482));
            writer.WriteAttributeString(ResourceStrings.GetString(5374), ResourceStrings.GetString(5392));
            writer.WriteAttributeString(ResourceStrings.GetString(5504), isComplete.ToString(CultureInfo.InvariantCulture));
            if (isComplete)
            {
                writer.WriteStartElement(ResourceStrings.GetString(2508));
                // A complete layout writes every command in full, which lets the first load pass
                // recreate each one by type.
                foreach (BarCommand command in barManager.Commands)
                {
                    SerializeCommand(command, isDifferential: false);
                }
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteStartElement(ResourceStrings.GetString(2508));
                foreach (BarCommand command2 in barManager.Commands)
                {
                    // A differential layout writes a command only when it has shortcut changes
                    // from its defaults. Removals come before additions, and each entry carries
                    // its own marker for the load side.
                    command2.GetDifferentialKeyboardShortcuts(out var addedList, out var removedList);
                    if (addedList.Count + removedList.Count > 0)
                    {
                        SerializeCommand(command2, isDifferential: true);
                        writer.WriteStartElement(ResourceStrings.GetString(5950));
                        foreach (BarKeyboardShortcut item in removedList)
                        {
                            SerializeKeyboardShortcut(item, isAdded: false, isRemoved: true);
                        }
                        foreach (BarKeyboardShortcut item2 in addedList)
                        {
                            SerializeKeyboardShortcut(item2, isAdded: true, isRemoved: false);
                        }
                        writer.WriteEndElement();
                        // This closes the command element that SerializeCommand left open in
                        // differential mode.
                        writer.WriteEndElement();
                    }
                }
                writer.WriteEndElement();
            }
            writer.WriteStartElement(ResourceStrings.GetString(5524));
            writer.WriteStartElement(ResourceStrings.GetString(6142));
            BarDockArea dockArea = null;
            // Docked toolbars are written area by area in the order left, top, right, bottom, and
            // row by row within each area. DeserializeToolBars restores them in this same order.
            dockArea = barManager.GetDockAreaForDockableToolBarPosition(DockableToolBarPosition.Left);
            if (dockArea != null)
            {
                foreach (DockableToolBarRow row in (QuaneniaSoftware.UI.WinForms.LogicalTreeNodeCollection)dockArea.Rows)
                {
                    foreach (DockableToolBar toolBar in (QuaneniaSoftware.UI.WinForms.LogicalTreeNodeCollection)row.ToolBars)
                    {
                        SerializeDockableToolBar(toolBar);
                    }
                }
            }
            dockArea = barManager.GetDockAreaForDockableToolBarPosition(DockableToolBarPosition.Top);
            if (dockArea != null)
            {
                foreach (DockableToolBarRow row in (QuaneniaSoftware.UI.WinForms.LogicalTreeNodeCollection)dockArea.Rows)
                {
                    foreach (DockableToolBar toolBar in (QuaneniaSoftware.UI.WinForms.LogicalTreeNodeCollection)row.ToolBars)
                    {
                        SerializeDockableToolBar(toolBar);
                    }
                }
            }
            dockArea = barManager.GetDockAreaForDockableToolBarPosition(DockableToolBarPosition.Right);
            if (dockArea != null)
            {
                foreach (DockableToolBarRow row in (QuaneniaSoftware.UI.WinForms.LogicalTreeNodeCollection)dockArea.Rows)
                {
                    foreach (DockableToolBar toolBar in (QuaneniaSoftware.UI.WinForms.LogicalTreeNodeCollection)row.ToolBars)
                    {
                        SerializeDockableToolBar(toolBar);
                    }
                }
            }
            dockArea = barManager.GetDockAreaForDockableToolBarPosition(DockableToolBarPosition.Bottom);
            if (dockArea != null)
            {
                foreach (DockableToolBarRow row in (QuaneniaSoftware.UI.WinForms.LogicalTreeNodeCollection)dockArea.Rows)
                {
                    foreach (DockableToolBar toolBar in (QuaneniaSoftware.UI.WinForms.LogicalTreeNodeCollection)row.ToolBars)
                    {
                        SerializeDockableToolBar(toolBar);
                    }
                }
            }
            // After the dock areas, toolbars that are inactive or floating are written from the
            // collection.
            foreach (DockableToolBar dockableToolBar in barManager.DockableToolBars)
            {
                if (!dockableToolBar.Active || dockableToolBar.Position == DockableToolBarPosition.Floating)
                {
                    SerializeDockableToolBar(dockableToolBar);
                }
            }
            writer.WriteEndElement();
            if (isComplete)
            {
                writer.WriteStartElement(ResourceStrings.GetString(6280));
                foreach (PopupMenu popupMenu in barManager.PopupMenus)
                {
                    SerializePopupMenu(popupMenu);
                }
                writer.WriteEndElement();
            }
            // The first end closes the user interface section and the second closes the root
            // element.
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
        }
        finally
        {
            this.barManager = null;
            this.writer = null;
        }
    }

    /// <summary>
    /// Returns true when no manager is set or when the named command exists. Otherwise it consumes
    /// the current element's content, leaving the reader on its end tag so the caller's loop
    /// continues, and returns false so the caller can drop the entry.
    /// </summary>
    internal bool ValidateCommandName(string commandFullName)
    {
        if (barManager == null)
        {
            return true;
        }
        if (barManager.Commands[commandFullName] != null)
        {
            return true;
        }
        if (!reader.IsEmptyElement)
        {
            int depth = reader.Depth;
            reader.Read();
            while (!reader.EOF && reader.Depth > depth)
            {
                reader.Read();
            }
        }
        return false;
    }

    /// <summary>Gets a reference to the current bar manager.</summary>
    /// <value>A <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarManager" />.</value>
    public BarManager BarManager
    {
        // Null outside a Serialize or Deserialize call, since both clear the field in their
        // finally blocks.
        get
        {
            return barManager;
        }
    }

    /// <summary>Converts a string to an image.</summary>
    /// <param name="imageData">A <see cref="T:System.String" />.</param>
    /// <returns>An <see cref="T:System.Drawing.Image" />.</returns>
    public Image GetImageFromString(string imageData)
    {
        // Invalid Base64 throws FormatException. The memory stream is left open, as a Bitmap built
        // from a stream needs that stream for the image's lifetime.
        return new Bitmap(new MemoryStream(Convert.FromBase64String(imageData)));
    }

    /// <summary>Converts an image to a string.</summary>
    /// <param name="image">An <see cref="T:System.Drawing.Image" />.</param>
    /// <returns>A <see cref="T:System.String" />.</returns>
    public string GetStringFromImage(Image image)
    {
        // The image is always stored as PNG, whatever its original format, so GetImageFromString
        // gets PNG bytes back.
        MemoryStream memoryStream = new MemoryStream();
        image.Save(memoryStream, ImageFormat.Png);
        byte[] inArray = memoryStream.ToArray();
        memoryStream.Close();
        return Convert.ToBase64String(inArray);
    }

    /// <summary>Gets a value indicating whether the layout XML being deserialized is complete or differential.</summary>
    /// <value>
    ///   <see langword="true" /> if the layout XML being deserialized is complete; otherwise, <see langword="false" />.</value>
    public bool IsComplete
    {
        // During Serialize this reflects the caller's argument. During Deserialize it becomes
        // meaningful once the root layout element has been read.
        get
        {
            return isComplete;
        }
    }

    /// <summary>Reads a boolean value from a specified attribute, or the specified default value if the attribute does not have a value.</summary>
    /// <param name="tagName">The name of the tag owning the attribute being read.</param>
    /// <param name="attributeName">The name of the attribute to read.</param>
    /// <param name="defaultValue">A <see cref="T:System.Boolean" /> value representing the default value if the attribute does not have a value.</param>
    /// <returns>A <see cref="T:System.Boolean" />.</returns>
    public bool ReadBooleanAttribute(string tagName, string attributeName, bool defaultValue)
    {
        // Missing and empty attributes both give the default. Other text must be a boolean word
        // Convert.ToBoolean accepts, such as "True" or "false", or a FormatException escapes.
        string attribute = reader.GetAttribute(attributeName);
        if (attribute == null || attribute.Length == 0)
        {
            return defaultValue;
        }
        return Convert.ToBoolean(attribute, CultureInfo.InvariantCulture);
    }

    /// <summary>Reads a <see cref="T:QuaneniaSoftware.UI.WinForms.DefaultableBoolean" /> value from a specified attribute, or the specified default value if the attribute does not have a value.</summary>
    /// <param name="tagName">The name of the tag owning the attribute being read.</param>
    /// <param name="attributeName">The name of the attribute to read.</param>
    /// <param name="defaultValue">A <see cref="T:QuaneniaSoftware.UI.WinForms.DefaultableBoolean" /> value representing the default value if the attribute does not have a value.</param>
    /// <returns>A <see cref="T:QuaneniaSoftware.UI.WinForms.DefaultableBoolean" />.</returns>
    public DefaultableBoolean ReadDefaultableBooleanAttribute(string tagName, string attributeName, DefaultableBoolean defaultValue)
    {
        string attribute = reader.GetAttribute(attributeName);
        if (attribute == null || attribute.Length == 0)
        {
            return defaultValue;
        }
        // Parsing ignores case. Text matching no member name throws ArgumentException.
        return (DefaultableBoolean)Enum.Parse(typeof(DefaultableBoolean), attribute, ignoreCase: true);
    }

    /// <summary>Reads an integer value from a specified attribute, or the specified default value if the attribute does not have a value.</summary>
    /// <param name="tagName">The name of the tag owning the attribute being read.</param>
    /// <param name="attributeName">The name of the attribute to read.</param>
    /// <param name="defaultValue">An integer value representing the default value if the attribute does not have a value.</param>
    /// <returns>An integer.</returns>
    public int ReadIntegerAttribute(string tagName, string attributeName, int defaultValue)
    {
        string attribute = reader.GetAttribute(attributeName);
        if (attribute == null || attribute.Length == 0)
        {
            return defaultValue;
        }
        // Parsed with the invariant culture. Non-numeric text throws FormatException, and values
        // outside the Int32 range throw OverflowException.
        return Convert.ToInt32(attribute, CultureInfo.InvariantCulture);
    }

    /// <summary>Reads a <see cref="T:System.Drawing.Point" /> value from a specified attribute, or the specified default value if the attribute does not have a value.</summary>
    /// <param name="tagName">The name of the tag owning the attribute being read.</param>
    /// <param name="attributeName">The name of the attribute to read.</param>
    /// <param name="defaultValue">A <see cref="T:System.Drawing.Point" /> value representing the default value if the attribute does not have a value.</param>
    /// <returns>A <see cref="T:System.Drawing.Point" />.</returns>
    public Point ReadPointAttribute(string tagName, string attributeName, Point defaultValue)
    {
        string attribute = reader.GetAttribute(attributeName);
        if (attribute == null || attribute.Length == 0)
        {
            return defaultValue;
        }
        // The invariant string form separates the components with commas. For example, "3, 4"
        // gives Point(3, 4).
        PointConverter pointConverter = new PointConverter();
        return (Point)pointConverter.ConvertFromInvariantString(attribute);
    }

    /// <summary>Reads a <see cref="T:System.Drawing.Rectangle" /> value from a specified attribute, or the specified default value if the attribute does not have a value.</summary>
    /// <param name="tagName">The name of the tag owning the attribute being read.</param>
    /// <param name="attributeName">The name of the attribute to read.</param>
    /// <param name="defaultValue">A <see cref="T:System.Drawing.Rectangle" /> value representing the default value if the attribute does not have a value.</param>
    /// <returns>A <see cref="T:System.Drawing.Rectangle" />.</returns>
    public Rectangle ReadRectangleAttribute(string tagName, string attributeName, Rectangle defaultValue)
    {
        string attribute = reader.GetAttribute(attributeName);
        if (attribute == null || attribute.Length == 0)
        {
            return defaultValue;
        }
        // The invariant form lists x, y, width and height separated by commas. For example, "0, 0,
        // 100, 20" is a 100 by 20 rectangle at the origin.
        RectangleConverter rectangleConverter = new RectangleConverter();
        return (Rectangle)rectangleConverter.ConvertFromInvariantString(attribute);
    }

    /// <summary>Reads a required string attribute.</summary>
    /// <param name="tagName">The name of the tag owning the attribute being read.</param>
    /// <param name="attributeName">The name of the attribute to read.</param>
    /// <returns>A <see cref="T:System.String" />.</returns>
    public string ReadRequiredAttribute(string tagName, string attributeName)
    {
        string attribute = reader.GetAttribute(attributeName);
        // An empty value counts as missing. Either way the load stops with a message naming the
        // attribute, its tag and the reader's current position.
        if (attribute == null || attribute.Length == 0)
        {
            ThrowException(ResourceStrings.GetString(6744) + attributeName + ResourceStrings.GetString(6756) + tagName + ResourceStrings.GetString(6822));
        }
        return attribute;
    }

    /// <summary>Reads a <see cref="T:System.Drawing.Size" /> value from a specified attribute, or the specified default value if the attribute does not have a value.</summary>
    /// <param name="tagName">The name of the tag owning the attribute being read.</param>
    /// <param name="attributeName">The name of the attribute to read.</param>
    /// <param name="defaultValue">A <see cref="T:System.Drawing.Size" /> value representing the default value if the attribute does not have a value.</param>
    /// <returns>A <see cref="T:System.Drawing.Size" />.</returns>
    public Size ReadSizeAttribute(string tagName, string attributeName, Size defaultValue)
    {
        string attribute = reader.GetAttribute(attributeName);
        if (attribute == null || attribute.Length == 0)
        {
            return defaultValue;
        }
        // The invariant form is width and height separated by a comma. For example, "16, 16" gives
        // Size(16, 16).
        SizeConverter sizeConverter = new SizeConverter();
        return (Size)sizeConverter.ConvertFromInvariantString(attribute);
    }

    /// <summary>Reads a string value from a specified attribute, or the specified default value if the attribute does not have a value.</summary>
    /// <param name="tagName">The name of the tag owning the attribute being read.</param>
    /// <param name="attributeName">The name of the attribute to read.</param>
    /// <param name="defaultValue">A <see cref="T:System.String" /> value representing the default value if the attribute does not have a value.</param>
    /// <returns>A <see cref="T:System.String" />.</returns>
    public string ReadStringAttribute(string tagName, string attributeName, string defaultValue)
    {
        string attribute = reader.GetAttribute(attributeName);
        // Unlike the other readers, an empty attribute is returned as an empty string. Only an
        // absent attribute falls back to the default.
        if (attribute != null)
        {
            return attribute;
        }
        return defaultValue;
    }

    /// <summary>Gets a reference to the current reader.</summary>
    /// <value>An <see cref="T:System.Xml.XmlReader" />.</value>
    public XmlReader Reader
    {
        // Null outside Deserialize. Commands and toolbars read their child elements through it
        // while the serializer walks the document.
        get
        {
            return reader;
        }
    }

    /// <summary>Throws an exception that indicates a layout serialization error occurred.</summary>
    /// <param name="message">The error message.</param>
    public void ThrowException(string message)
    {
        // Every layout error goes through here as an ApplicationException. The reader's line and
        // position locate where reading stopped, so this needs a reader to be set.
        throw new ApplicationException(ResourceStrings.GetString(6830) + message + ResourceStrings.GetString(6934) + reader.LineNumber.ToString() + ResourceStrings.GetString(7004) + reader.LinePosition.ToString());
    }

    /// <summary>Throws an exception that indicates the currently read tag is unrecognized.</summary>
    /// <param name="parentTagName">The name of the parent tag containing the unrecognized tag.</param>
    public void ThrowUnrecognizedTagException(string parentTagName)
    {
        // The message names both the parent tag and the element the reader is on, which is the one
        // that was not recognized.
        ThrowException(ResourceStrings.GetString(7030) + parentTagName + ResourceStrings.GetString(7052) + reader.Name + ResourceStrings.GetString(7108));
    }

    /// <summary>Gets a reference to the current writer.</summary>
    /// <value>An <see cref="T:System.Xml.XmlWriter" />.</value>
    public XmlWriter Writer
    {
        // Null outside Serialize.
        get
        {
            return writer;
        }
    }

    /// <summary>
    /// Reports whether GetDefaultInstance would return null.
    /// </summary>
    internal static bool IsDefaultInstanceMissing()
    {
        return defaultInstance == null;
    }

    internal static BarLayoutXmlSerializer GetDefaultInstance()
    {
        return defaultInstance;
    }
}
