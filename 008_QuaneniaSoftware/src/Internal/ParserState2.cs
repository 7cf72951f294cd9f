namespace QuaneniaSoftware.Internal;

/// <summary>
/// Holds only flags and a stage; nothing shown here reads or changes them besides the property
/// accessors.
/// </summary>
internal class ParserState2 : ParserStateBase
{
	private bool active;

	private bool enabled;

	private ParseStage stage;

	public bool Active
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

	public bool Enabled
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

	public ParseStage Stage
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

	public ParserState2()
	{
	}
}
