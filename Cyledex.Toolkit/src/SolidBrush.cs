/*
 * Holds a color value and an enabled flag for a brush, with setters that throw ArgumentException
 * if the internal two-argument constructor made the instance read-only.
 */
using System;

internal sealed class SolidBrush : Brush2
{
    internal ColorValue2 Profile;

    internal bool Enabled;

    private readonly bool readOnly;

    public SolidBrush() { }

    public SolidBrush(ColorValue2 f) : this(f, false) { }

    internal SolidBrush(ColorValue2 f, bool u) { Profile = f; readOnly = u; }

    /// <summary>
    /// Copies only the profile, so the copy starts with Enabled false and stays writable.
    /// </summary>
    public SolidBrush(SolidBrush f) { Profile = f.GetProfile(); }

    public ColorValue2 GetProfile() => Profile;

    public void SetProfile(ColorValue2 f) {
        if (readOnly)
        {
            throw new ArgumentException(ResourceStrings.FormatTextMessage(ResourceStrings2.GetString(1197378354)));
        }

        Profile = f;
    }

    public bool IsEnabled() => Enabled;

    public void SetEnabled(bool f) {
        if (readOnly)
        {
            throw new ArgumentException(ResourceStrings.FormatTextMessage(ResourceStrings2.GetString(1197378354)));
        }

        Enabled = f;
    }
}
