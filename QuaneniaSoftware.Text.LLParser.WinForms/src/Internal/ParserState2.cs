/*
 * Concrete parser state that keeps Active, Enabled and Stage in plain backing fields, with no
 * extra logic.
 */
namespace QuaneniaSoftware.Internal;

internal class ParserState2 : ParserStateBase
{
	private bool active;

	private bool enabled;

	private ParseStage stage;

	public override bool Active
	{
		get
		{
			return active;
		}
		set
		{
			active = value;
		}
	}

	public override bool Enabled
	{
		get
		{
			return enabled;
		}
		set
		{
			enabled = value;
		}
	}

	public override ParseStage Stage
	{
		get
		{
			return stage;
		}
		set
		{
			stage = value;
		}
	}

	/// <summary>
	/// Fields keep their defaults: inactive, disabled, and the default stage value.
	/// </summary>
	public ParserState2()
	{
	}
}
