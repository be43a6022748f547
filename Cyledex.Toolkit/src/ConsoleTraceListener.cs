/*
 * Routes trace output to the console. Every overload ends in the two-argument Write, which prints
 * a decoded prefix, the category, a decoded separator and then the message. WriteLine appends a
 * decoded suffix to the message first, and Write without a category passes an empty one.
 */
using System;
using System.Diagnostics;

internal sealed class ConsoleTraceListener : TraceListener
{
    public override void Write(string message)
    {
        Write(message, string.Empty);
    }

    public override void Write(string message, string category)
    {
        Console.Write(ResourceStrings2.DecodeString(1197349583) + category + ResourceStrings2.DecodeString(1197406335) + message);
    }

    public override void WriteLine(string message)
    {
        Write(message + ResourceStrings2.DecodeString(1197406395));
    }

    public override void WriteLine(string message, string category)
    {
        Write(message + ResourceStrings2.DecodeString(1197406395), category);
    }
}
