/// <summary>
/// Pairs an error flag with an integer code; outside code creates it only through Ok or Error,
/// though both fields stay writable within the assembly.
/// </summary>
internal sealed class DecodeOutcome
{
	internal bool isError;
	internal int errorCode;

	private DecodeOutcome(bool isError, int errorCode)
	{
		this.isError = isError;
		this.errorCode = errorCode;
	}

	public static DecodeOutcome Ok(int code)
	{
		return new DecodeOutcome(false, code);
	}

	public static DecodeOutcome Error(int code)
	{
		return new DecodeOutcome(true, code);
	}
}
