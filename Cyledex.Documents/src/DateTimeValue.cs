/*
 * Holds a date-time for a PDF writer and writes it as a string prefixed with D: and built from the
 * universal sortable pattern.
 */
using System;

#region internal class DateTimeValue 

internal sealed class DateTimeValue : SerializableValue
{
    #region private fields

    private DateTime _value;

    #endregion

    #region constructors    

    public DateTimeValue()
    {

    }

    public DateTimeValue(string str)
    {
        _value = ObCv.Cdt_(str, DateTime.MinValue);
    }

    public DateTimeValue(DateTime value)
    {
        _value = value;
    }
    
    #endregion

    #region public methods and properties

    public DateTime Value()
    {
        return _value;
    }

    public override string ToString()
    {
        // The "u" pattern gives date, a space, time and a trailing Z; each colon becomes an
        // apostrophe before the D: prefix is added.
        var str = _value.ToString(@"u").Replace(':', '\'');
        return string.Format(@"D:{0}", str);
    }

    #endregion

    #region internal methods

    internal override void WriteObject(PdfWriter writer)
    {
        writer.Writestring(ToString());
    }

    #endregion
}

#endregion
