/*
 * Selects among three character format resolution modes: normal, paragraph mark, or bullet.
 */
namespace Cyledex.Documents.ObjectModel
{
    internal enum CharacterFormatResolveMode
    {
        Normal = 0,
        ParagraphMark = 1,
        Bullet = 2,
    }
}
