/// <summary>
/// Turns failures into ReportException. Positioned messages put line, column and text into
/// MessageFormat, and unpositioned ones pass the text through unchanged. No method here returns
/// normally, because each one ends by throwing. ThrowFromCode first maps a numeric code to a stored
/// message before formatting. RaiseError and ThrowFailure with matching parameters throw the same
/// exception.
/// </summary>
internal sealed class ErrorReporter {
    public int ErrorIndex;
    /// <summary>
    /// string.Format fills this with line as argument 0, column as 1 and message as 2. As a public
    /// field it can be replaced per instance before throwing. A format item beyond index 2 makes
    /// string.Format throw FormatException instead of ReportException.
    /// </summary>
    public string MessageFormat = ResourceStrings2.GetString(1197322372);
    public ErrorReporter() {
    }
    /// <summary>
    /// Codes 0 through 61 each select one stored message, which is then placed into MessageFormat
    /// with the given position. For example, ThrowFromCode(3, 14, 2) throws a ReportException built
    /// from MessageFormat with 3, 14 and the text stored for code 2.
    /// </summary>
    public void ThrowFromCode(int line, int column, int code) {
        string str;
        switch (code) {
        case 0:
            str = ResourceStrings2.GetString(1197322481);
            break;
        case 1:
            str = ResourceStrings2.GetString(1197322436);
            break;
        case 2:
            str = ResourceStrings2.GetString(1197322274);
            break;
        case 3:
            str = ResourceStrings2.GetString(1197322293);
            break;
        case 4:
            str = ResourceStrings2.GetString(1197322270);
            break;
        case 5:
            str = ResourceStrings2.GetString(1197322340);
            break;
        case 6:
            str = ResourceStrings2.GetString(1197322318);
            break;
        case 7:
            str = ResourceStrings2.GetString(1197322323);
            break;
        case 8:
            str = ResourceStrings2.GetString(1197322662);
            break;
        case 9:
            str = ResourceStrings2.GetString(1197322677);
            break;
        case 10:
            str = ResourceStrings2.GetString(1197322654);
            break;
        case 11:
            str = ResourceStrings2.GetString(1197322733);
            break;
        case 12:
            str = ResourceStrings2.GetString(1197322736);
            break;
        case 13:
            str = ResourceStrings2.GetString(1197322693);
            break;
        case 14:
            str = ResourceStrings2.GetString(1197322540);
            break;
        case 15:
            str = ResourceStrings2.GetString(1197322549);
            break;
        case 16:
            str = ResourceStrings2.GetString(1197322515);
            break;
        case 17:
            str = ResourceStrings2.GetString(1197322617);
            break;
        case 18:
            str = ResourceStrings2.GetString(1197322560);
            break;
        case 19:
            str = ResourceStrings2.GetString(1197323948);
            break;
        case 20:
            str = ResourceStrings2.GetString(1197323956);
            break;
        case 21:
            str = ResourceStrings2.GetString(1197323929);
            break;
        case 22:
            str = ResourceStrings2.GetString(1197324013);
            break;
        case 23:
            str = ResourceStrings2.GetString(1197324016);
            break;
        case 24:
            str = ResourceStrings2.GetString(1197323975);
            break;
        case 25:
            str = ResourceStrings2.GetString(1197323818);
            break;
        case 26:
            str = ResourceStrings2.GetString(1197323833);
            break;
        case 27:
            str = ResourceStrings2.GetString(1197323788);
            break;
        case 28:
            str = ResourceStrings2.GetString(1197323795);
            break;
        case 29:
            str = ResourceStrings2.GetString(1197323878);
            break;
        case 30:
            str = ResourceStrings2.GetString(1197323893);
            break;
        case 31:
            str = ResourceStrings2.GetString(1197323864);
            break;
        case 32:
            str = ResourceStrings2.GetString(1197324207);
            break;
        case 33:
            str = ResourceStrings2.GetString(1197324210);
            break;
        case 34:
            str = ResourceStrings2.GetString(1197324161);
            break;
        case 35:
            str = ResourceStrings2.GetString(1197324180);
            break;
        case 36:
            str = ResourceStrings2.GetString(1197324283);
            break;
        case 37:
            str = ResourceStrings2.GetString(1197324238);
            break;
        case 38:
            str = ResourceStrings2.GetString(1197324242);
            break;
        case 39:
            str = ResourceStrings2.GetString(1197324070);
            break;
        case 40:
            str = ResourceStrings2.GetString(1197324042);
            break;
        case 41:
            str = ResourceStrings2.GetString(1197324062);
            break;
        case 42:
            str = ResourceStrings2.GetString(1197324130);
            break;
        case 43:
            str = ResourceStrings2.GetString(1197324145);
            break;
        case 44:
            str = ResourceStrings2.GetString(1197324100);
            break;
        case 45:
            str = ResourceStrings2.GetString(1197323435);
            break;
        case 46:
            str = ResourceStrings2.GetString(1197323446);
            break;
        case 47:
            str = ResourceStrings2.GetString(1197323397);
            break;
        case 48:
            str = ResourceStrings2.GetString(1197323502);
            break;
        case 49:
            str = ResourceStrings2.GetString(1197323517);
            break;
        case 50:
            str = ResourceStrings2.GetString(1197323456);
            break;
        case 51:
            str = ResourceStrings2.GetString(1197323304);
            break;
        case 52:
            str = ResourceStrings2.GetString(1197323319);
            break;
        case 53:
            str = ResourceStrings2.GetString(1197323269);
            break;
        case 54:
            str = ResourceStrings2.GetString(1197323374);
            break;
        case 55:
            str = ResourceStrings2.GetString(1197323377);
            break;
        case 56:
            str = ResourceStrings2.GetString(1197323346);
            break;
        case 57:
            // Codes 57 through 60 all look up the same stored id, so they yield identical text.
            str = ResourceStrings2.GetString(1197323687);
            break;
        case 58:
            str = ResourceStrings2.GetString(1197323687);
            break;
        case 59:
            str = ResourceStrings2.GetString(1197323687);
            break;
        case 60:
            str = ResourceStrings2.GetString(1197323687);
            break;
        case 61:
            str = ResourceStrings2.GetString(1197323658);
            break;
        default:
            // Any code outside 0 to 61 gets a stored prefix followed by the code in decimal, so 62
            // appends "62" and 100 appends "100".
            str = ResourceStrings2.GetString(1197323677) + code.ToString();
            break;
        }
        // The switch only selects text. Formatting and throwing happen once here for every code.
        throw new ReportException(string.Format(this.MessageFormat, line, column, str));
    }

    /// <summary>
    /// message is inserted as a format argument, not parsed as a format string, so braces inside it
    /// need no escaping.
    /// </summary>
    public void RaiseError(int line, int column, string message) {
        throw new ReportException(string.Format(this.MessageFormat, line, column, message));
    }

    /// <summary>
    /// The message becomes the exception text as given, without MessageFormat.
    /// </summary>
    public void RaiseError(string message) {
        throw new ReportException(message);
    }

    /// <summary>
    /// Same formatting and exception as the three-argument RaiseError.
    /// </summary>
    public void ThrowFailure(int line, int column, string message) {
        throw new ReportException(string.Format(this.MessageFormat, line, column, message));
    }

    /// <summary>
    /// Same as the one-argument RaiseError: the message is used unchanged.
    /// </summary>
    public void ThrowFailure(string message) {
        throw new ReportException(message);
    }
}
