/// <summary>
/// Holds three values that are given once to the constructor and only read after that, and formats
/// them as a single string.
/// </summary>
internal sealed class CloneReference
{
    private Cyledex.Toolkit.Documents.DocumentObject firstObject;
    private FormatOverride middleValue;
    private Cyledex.Toolkit.Documents.DocumentObject lastObject;
    public CloneReference(Cyledex.Toolkit.Documents.DocumentObject first, FormatOverride middle, Cyledex.Toolkit.Documents.DocumentObject last)
    {
        SetFirstObject(first);
        SetMiddleValue(middle);
        SetLastObject(last);
    }
    public Cyledex.Toolkit.Documents.DocumentObject GetFirstObject()
    {
        return (this.firstObject);
    }
    private void SetFirstObject(Cyledex.Toolkit.Documents.DocumentObject value)
    {
        firstObject = value;
    }
    public FormatOverride GetMiddleValue()
    {
        return (this.middleValue);
    }
    private void SetMiddleValue(FormatOverride value)
    {
        middleValue = value;
    }
    public Cyledex.Toolkit.Documents.DocumentObject GetLastObject()
    {
        return (this.lastObject);
    }
    private void SetLastObject(Cyledex.Toolkit.Documents.DocumentObject value)
    {
        lastObject = value;
    }
    public override string ToString()
    {
        // Joins the three values' ToString results with two resource strings between them. The
        // constructor doesn't check for null, so a null value throws NullReferenceException here.
        return GetFirstObject().ToString() + ResourceStrings2.GetString(1197393201) + GetMiddleValue().ToString() + ResourceStrings2.GetString(1197356871) + GetLastObject().ToString();
    }
}
