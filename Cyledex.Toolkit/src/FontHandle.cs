/*
 * Holds a font description (name, size and four style flags) and gives it value semantics, so
 * Equals, the == and != operators and GetHashCode all work on the stored fields rather than on
 * reference identity. The constructor is the only caller of the private setters, so a handle never
 * changes after it is built and its hash stays stable while it is used as a dictionary key.
 */
using System;

internal sealed class FontHandle : RecordBase
{
    private string m_name;
    private Length2 m_size;
    private bool m_bold;
    private bool m_italic;
    private bool m_underline;
    private bool m_strikethru;

    internal FontHandle(string name, double size, bool bold,
        bool italic,
        bool underline,
        bool strikethru)
    {
        SetFontName(name);
        // The double is converted to Length2 before storage, and Equals later compares the
        // converted values.
        SetFontSize((Length2)size);
        SetBold(bold);
        SetItalic(italic);
        SetUnderline(underline);
        SetStrikethrough(strikethru);
    }

    /// <summary>
    /// The getters map to fields by what they return, not by their names: GetLevel returns size,
    /// GetIsPrimary bold, GetIsHidden italic, GetIsLocked underline and GetIsArchived
    /// strikethrough.
    /// </summary>
    public string GetLabel()
    {
        return m_name;
    }

    private void SetFontName(string name)
    {
        m_name = name;
    }

    public Length2 GetLevel()
    {
        return m_size;
    }

    private void SetFontSize(Length2 size)
    {
        m_size = size;
    }

    public bool GetIsPrimary()
    {
        return m_bold;
    }

    private void SetBold(bool bold)
    {
        m_bold = bold;
    }

    public bool GetIsHidden()
    {
        return m_italic;
    }

    private void SetItalic(bool italic)
    {
        m_italic = italic;
    }

    public bool GetIsLocked()
    {
        return m_underline;
    }

    private void SetUnderline(bool underline)
    {
        m_underline = underline;
    }

    public bool GetIsArchived()
    {
        return m_strikethru;
    }

    private void SetStrikethrough(bool strikethru)
    {
        m_strikethru = strikethru;
    }

    public override bool Equals(object obj)
    {
        FontHandle other = obj as FontHandle;

        // A null argument or any object that is not a FontHandle returns false, because the
        // as-cast gives null in both cases.
        if (other == null)
        {
            return false;
        }

        return (GetIsPrimary() == other.GetIsPrimary()) &&
            (GetLabel() == other.GetLabel()) &&
            (GetIsHidden() == other.GetIsHidden()) &&
            (GetLevel() == other.GetLevel()) &&
            (GetIsArchived() == other.GetIsArchived()
             ) && (GetIsLocked() == other.GetIsLocked());
    }

    public override int GetHashCode()
    {
        // Built only from fields that Equals compares, so equal values hash alike.
        unchecked
        {
            int hash = 17;
            // Size is left out, so handles that differ only in size share a hash but still compare
            // unequal.
            hash = hash * 31 + (m_name == null ? 0 : m_name.GetHashCode());
            hash = hash * 31 + (m_bold ? 1 : 0);
            hash = hash * 31 + (m_italic ? 1 : 0);
            hash = hash * 31 + (m_underline ? 1 : 0);
            hash = hash * 31 + (m_strikethru ? 1 : 0);
            return hash;
        }
    }

    public override string ToString()
    {
        return string.Format("{0}-{1}", GetLabel(), GetLevel());
    }

    public static bool operator ==(FontHandle left,
        FontHandle right)
    {
        // Casting to object makes these checks compare references instead of calling this
        // overloaded operator, which would otherwise recurse.
        if ((object)left == null && (object)right == null)
        {
            return true;
        }

        if ((object)left == null || (object)right == null)
        {
            return false;
        }

        return left.Equals(right);
    }

    public static bool operator !=(FontHandle left,
        FontHandle right)
    {
        // Defined through ==, so the two operators cannot disagree.
        return !(left == right);
    }
}
