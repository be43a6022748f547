namespace Cyledex.Toolkit.Documents
{
    public enum ListDepth
    {
        /// <summary>
        /// Values are zero-based level indexes: One is 0 and Nine is 8, giving nine levels. None
        /// (-1) lies outside that range and must be checked before the value is used as an index.
        /// </summary>
        None = -1,
        One = 0,
        Two = 1,
        Three = 2,
        Four = 3,
        Five = 4,
        Six = 5,
        Seven = 6,
        Eight = 7,
        Nine = 8,
    }

    public enum OutlineLevel
    {
        /// <summary>
        /// Unlike ListDepth, values here equal the level number (Level1 is 1), and 0 means body
        /// text.
        /// </summary>
        BodyText = 0,
        Level1 = 1,
        Level2 = 2,
        Level3 = 3,
        Level4 = 4,
        Level5 = 5,
        Level6 = 6,
        Level7 = 7,
        Level8 = 8,
        Level9 = 9,
    }
}
