/*
 * Splits a command-line string into arguments with a character-by-character state machine:
 * unquoted runs end at whitespace, and a straight double, straight single or right curly double
 * quote opens an argument that ends only at the same character. Arguments are cut out as raw
 * substrings, so the enclosing quote marks are dropped but backslashes stay.
 */
using System.Collections.Generic;

internal static class CommandLineSplitter
{
    /// <summary>
    /// QuoteOpened and QuoteClosed mark the position just after an opening or closing quote, where
    /// the next character decides whether content or a new argument starts.
    /// </summary>
    private enum SplitState
    {
        InArgument,
        BetweenArguments,
        InQuotes,
        QuoteOpened,
        QuoteClosed,
        Escaped
    }

    /// <summary>
    /// Text must not be null, because text.Length is read directly; an empty or all-whitespace
    /// string yields an empty array.
    /// </summary>
    private static string[] SplitArguments(string text)
    {
        CommandLineSplitter.SplitState state = CommandLineSplitter.SplitState.BetweenArguments;
        int index;
        int start = 0;
        List<string> arguments;
        char quote = '\0';
        arguments = new List<string>();
        for (index = 0; index < text.Length; index++)
        {
            if (char.IsWhiteSpace(text[index]))
            {
                if (state == CommandLineSplitter.SplitState.InArgument)
                {
                    arguments.Add(text.Substring(start, index - start));
                    state = CommandLineSplitter.SplitState.BetweenArguments;
                }
                else
                {
                    // Whitespace right after an opening quote is already content, so the quoted
                    // argument starts here.
                    if (state == CommandLineSplitter.SplitState.QuoteOpened)
                    {
                        start = index;
                        state = CommandLineSplitter.SplitState.InQuotes;
                    }
                    if (state == CommandLineSplitter.SplitState.QuoteClosed)
                    {
                        state = CommandLineSplitter.SplitState.BetweenArguments;
                    }
                }
            } 
            else if (text[index] == '\\' && state == CommandLineSplitter.SplitState.InQuotes)
            {
                // Escaped is tested before the quote branch, so the next non-whitespace character,
                // even the matching quote, stays content, and the backslash remains in the
                // substring.
                state = CommandLineSplitter.SplitState.Escaped;
            }
            else if (state == CommandLineSplitter.SplitState.Escaped)
            {
                state = CommandLineSplitter.SplitState.InQuotes;
            }
            else if (text[index] == '"' || text[index] == '\'' || text[index] == '”')
            {
                // Quote characters open a quote only between arguments; inside an unquoted
                // argument they are ordinary characters.
                if (state == CommandLineSplitter.SplitState.BetweenArguments)
                {
                    quote = text[index];
                    state = CommandLineSplitter.SplitState.QuoteOpened;
                }
                else if (state == CommandLineSplitter.SplitState.InQuotes)
                {
                    if (text[index] == quote)
                    {
                        // For run "a b", the quote at 4 opens, a at 5 sets start, and the quote at
                        // 8 adds Substring(5, 3), which is a b.
                        arguments.Add(text.Substring(start, index - start));
                        state = CommandLineSplitter.SplitState.QuoteClosed;
                    }
                }
                else if (state == CommandLineSplitter.SplitState.QuoteOpened)
                {
                    if (text[index] == quote)
                    {
                        state = CommandLineSplitter.SplitState.QuoteClosed;
                    }
                    else
                    {
                        start = index;
                        state = CommandLineSplitter.SplitState.InQuotes;
                    }
                }
            }
            else if (state == CommandLineSplitter.SplitState.BetweenArguments)
            {
                start = index;
                state = CommandLineSplitter.SplitState.InArgument;
            }
            else if (state == CommandLineSplitter.SplitState.QuoteOpened)
            {
                start = index;
                state = CommandLineSplitter.SplitState.InQuotes;
            }
            else if (state == CommandLineSplitter.SplitState.QuoteClosed)
            {
                // Text right after a closing quote begins a separate argument, so "ab"cd yields ab
                // and cd.
                start = index;
                state = CommandLineSplitter.SplitState.InArgument;
            }
        }
        // Only an unquoted argument is flushed here; text after a quote that was never closed is
        // not returned.
        if (state == CommandLineSplitter.SplitState.InArgument)
        {
            arguments.Add(text.Substring(start, text.Length - start));
        }
        return arguments.ToArray();
    }
}
