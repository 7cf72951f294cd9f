namespace QuaneniaSoftware.UI.WinForms.Controls;

using System;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Defines parameters of a hit test.
/// </summary>
/// <remarks>
/// Derived classes define parameters of different hit test methods, for example, point hit test and rectangle geometry hit test.
/// </remarks>
public abstract class HitTestParameters : ICloneable
{
	/// <summary>
	/// Returns a deep copy of the <see cref="HitTestParameters"/>.
	/// </summary>
	/// <returns>
	/// A deep copy of the object.
	/// </returns>
	/// <remarks>
	/// Override this method to control what a deep copy means in a derived class. Typically, clone methods are
	/// protected, so only derived classes have access to them. The return type of this method must always be
	/// <see cref="HitTestParameters"/>, so that callers can rely on polymorphic behavior.
	/// </remarks>
	public abstract HitTestParameters Clone();

	/// <summary>
	/// Initializes a new instance of the <see cref="HitTestParameters"/> class.
	/// </summary>
	protected HitTestParameters()
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="HitTestParameters"/> class.
	/// </summary>
	/// <param name="copyFrom">
	/// The <see cref="HitTestParameters"/> object to copy from.
	/// </param>
	[SuppressMessage(category: "Style", checkId: "IDE0060:Remove unused parameter", Justification = "For future use for clone pattern.")]
	protected HitTestParameters(
		HitTestParameters copyFrom)
	{
	}

	/// <summary>
	/// The ICloneable call goes to the typed abstract Clone, so both ways of cloning return the
	/// same derived copy.
	/// </summary>
	object ICloneable.Clone()
	{
		// This base class holds no state and its copy constructor copies nothing, so the derived
		// Clone decides everything a copy carries.
		return Clone();
	}
}
