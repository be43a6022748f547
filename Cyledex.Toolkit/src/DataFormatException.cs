using System;

/// <summary>
/// Exception thrown when data has an invalid format.
/// </summary>
internal sealed class DataFormatException :
    Exception
{
    /// <summary>
    /// Initializes a new instance of <c>DataFormatException</c> class with a specified error message.
    /// </summary>
    /// <param name="message">The message that describes the error.</param>
    public DataFormatException(string message) :
        base(string.Format(ResourceStrings2.GetString(1197129514), message))
    { }
}
