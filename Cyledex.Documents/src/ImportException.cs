using System;

/// <summary>
/// Represents exceptional conditions that stop (cancel) an import operation.
/// </summary>
internal sealed class ImportException : ImportErrorBase
{
	/// <summary>
	/// Constructs a new instance of the <see cref="ImportException"/> class with default message.
	/// </summary>
	public ImportException()
	{
	}

	/// <summary>
	/// Constructs a new instance of the <see cref="ImportException"/> class with a specific message.
	/// </summary>
	/// <param name="message">The message to include in this exception.</param>
	public ImportException(string message)
		: base(message)
	{
	}

	/// <summary>
	/// Constructs a new instance of the <see cref="ImportException"/> class with a specific message param and specific inner exception.
	/// </summary>
	/// <param name="message">The message to include in this exception.</param>
	/// <param name="innerException">The inner exception to include in this exception.</param>
	public ImportException(string message, Exception innerException)
		: base(message, innerException)
	{
	}
}
