using System;
using System.Collections.Generic;

/// <summary>Thrown where a value is used in a way it does not allow (DoubleValue.ToString).</summary>
internal sealed class InvalidUsageException : Exception
{
    public InvalidUsageException(string message) : base(message) { }
}

/// <summary>A parse error from ErrorReporter; the message holds the line and column.</summary>
internal sealed class ReportException : Exception
{
    public ReportException(string message) : base(message) { }
}

/// <summary>The Word file kinds, told by the extension with its dot (as FileInfo.Extension gives it).</summary>
internal static class WordFileExtensions
{
    public static bool IsDocument(string extension) => Is(extension, ".docx");

    public static bool IsMacroEnabledDocument(string extension) => Is(extension, ".docm");

    public static bool IsMacroEnabledTemplate(string extension) => Is(extension, ".dotm");

    private static bool Is(string extension, string kind) => string.Equals(extension, kind, StringComparison.OrdinalIgnoreCase);
}

/// <summary>The parts joined into one string, in order (XmlHelpers.RemoveControlChars).</summary>
internal static class StringHelpers
{
    public static string ConcatAll(IEnumerable<string> parts) => string.Concat(parts);
}
