using System;

namespace QuaneniaSoftware.UI.WinForms.Controls.Commands;

/// <summary>
/// Represents a command definition.
/// </summary>
[Serializable()]
public class Command
{

	/// <summary>
	/// The name is set only in the constructors, so it is fixed once the command exists. It can be
	/// null if null is passed in.
	/// </summary>
	private string cmdName;

	/// <summary>
	/// Initializes a new instance of the <c>Command</c> class.
	/// </summary>
	public Command()
	{
		// The parameterless constructor uses the runtime type's name, so a subclass gets its own
		// class name.
		cmdName = GetType().Name;
	}

	/// <summary>
	/// Initializes a new instance of the <c>Command</c> class.
	/// </summary>
	/// <param name="name">The name of the command.</param>
	public Command(string name)
	{
		cmdName = name;
	}

	/// <summary>
	/// Gets the name of the command.
	/// </summary>
	/// <value>The name of the command.</value>
	public string Name
	{
		get { return cmdName; }
	}
}
