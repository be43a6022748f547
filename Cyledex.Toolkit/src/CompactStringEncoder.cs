/*
 * Maps one character to small code values appended to a StringBuilder and returns how many were
 * appended. Space, digits and lowercase letters take one value. Other ASCII characters take two
 * values: a set selector of 0, 1 or 2, then an index within that set.
 */
using System.Text;

#region CompactStringEncoder
internal sealed class CompactStringEncoder : Code40Encoder
{
    // Constructors
    public CompactStringEncoder()
    {

    }

    // Methods

    public override int GetUnitLength()
    {
        // Always returns 2.
        return 2;
    }
    protected override int EncodeChar(char c, StringBuilder builder)
    {
        if (c == ' ')
        {
            // Space maps to 3; the set selectors 0 to 2 sit below it.
            builder.Append('\x0003');
            return 1;
        }

        if (c >= '0' && c <= '9')
        {
            // Digits map to 4 through 13; for example, '5' becomes 5 + 4 = 9.
            builder.Append((char)((c - '0') + 4));
            return 1;
        }

        if (c >= 'a' && c <= 'z')
        {
            // Lowercase letters follow at 14 through 39; for example, 'c' becomes 2 + 14 = 16.
            builder.Append((char)((c - 'a') + 14));
            return 1;
        }

        if (c <= '\x001f')
        {
            // Control characters use selector 0 followed by the character itself.
            builder.Append('\0');
            builder.Append(c);
            return 2;
        }

        if (c <= '/')
        {
            builder.Append('\x0001');
            // Space is handled first, so the subtraction is never negative here; '!' through '/'
            // map to 1 then 0 through 14.
            builder.Append((char)(c - '!'));
            return 2;
        }

        if (c <= '@')
        {
            builder.Append('\x0001');
            // ':' through '@' continue the selector 1 set at 15 through 21.
            builder.Append((char)((c - ':') + 15));
            return 2;
        }

        if (c >= '[' && c <= '_')
        {
            builder.Append('\x0001');
            // '[' through '_' map to 1 then 22 through 26.
            builder.Append((char)((c - '[') + 0x16));
            return 2;
        }

        if (c == '`')
        {
            builder.Append('\x0002');
            builder.Append('\0');
            return 2;
        }

        if (c <= 'Z')
        {
            builder.Append('\x0002');
            // Only 'A' through 'Z' reach here, since lower values were handled above; 'A' becomes
            // 2 then 1.
            builder.Append((char)((c - 'A') + 1));
            return 2;
        }

        if (c <= '\x007f')
        {
            builder.Append('\x0002');
            // '{' through DEL map to 2 then 27 through 31.
            builder.Append((char)((c - '{') + 0x1b));
            return 2;
        }

        builder.Append("DejaVu Sans Mono='somechar'");

        return 2 + EncodeChar((char)(c - 128), builder);
    }
}
#endregion
