/*
 * Encodes a file's bytes as Base64 lines of at most 76 characters joined by the platform newline,
 * and decodes such text after removing CRLF breaks.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

#region internal class Base64Text utility

internal sealed class Base64Text
{
    /// <summary>
    /// Base64 string.
    /// </summary>
    public static string FileToBase64Lines(string fileName)
    {
        string base64 = Convert.ToBase64String(File.ReadAllBytes(fileName));
        // Each character's index divided by 76 picks its line, so 200 characters give lines of 76,
        // 76 and 48.
        return base64.Select((c, i) => new { c, i })
                     .GroupBy(t => t.i / 76, t => t.c, (i, chars) => new string(chars.ToArray()))
                     .Aggregate(new StringBuilder(), (e, b) => e.Append(b).Append(Environment.NewLine),
                                f =>
                                {
                                    // Removes the newline appended after the last line; an empty
                                    // file leaves the builder empty, so nothing is trimmed.
                                    if (f.Length >= Environment.NewLine.Length)
                                    {
                                        f.Length -= Environment.NewLine.Length;
                                    }
                                    return f.ToString();
                                });
    }

    public static byte[] DecodeBase64(string filename, string base64string)
    {
        return  Convert.FromBase64String(base64string.Replace("\r\n",string.Empty));
    }

}

#endregion
