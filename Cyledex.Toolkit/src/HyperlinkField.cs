/*
 * Field token whose target is cut from the field text between the owner's prefix and suffix,
 * computed on the first read, cached, and replaceable through SetTarget.
 */
using System;

internal sealed class HyperlinkField : Token
{
    private string m_CheckBoxFieldKey;

    internal HyperlinkField(FieldData fieldData)
        : base(fieldData, FieldFlags.None)
    { }

    public String GetTarget()
    {
        if (m_CheckBoxFieldKey == null)
        {
            // The length removes the suffix plus one more character: 20 characters with prefix 2
            // and suffix 1 yield characters 2 to 17. A leading _GoBack has its first character
            // replaced by CheckBoxPrefix.
            m_CheckBoxFieldKey = GetText().Substring(Owner.FieldPrefix.Length, GetText().Length - Owner.FieldSuffix.Length - Owner.FieldPrefix.Length - 1).Trim();
            if (m_CheckBoxFieldKey.StartsWith("_GoBack"))
            {
                m_CheckBoxFieldKey = Owner.CheckBoxPrefix + m_CheckBoxFieldKey.Substring(1, m_CheckBoxFieldKey.Length - 1);
            }
        }

        return m_CheckBoxFieldKey;
    }

    public void SetTarget(String value)
    {
        m_CheckBoxFieldKey = value;
    }
}
