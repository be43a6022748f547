/*
 * Names three character-format resolve modes, Normal, ParagraphMark and Bullet, numbered 0 to 2.
 */
namespace Cyledex.Toolkit.Documents
{
    internal enum CharacterFormatResolveMode
    {
        Normal,
        ParagraphMark,
        Bullet
    }
}
