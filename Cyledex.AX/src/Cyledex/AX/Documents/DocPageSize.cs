/*
 * Named paper sizes from the ISO A, B and C series plus several traditional and North American
 * formats, numbered consecutively from zero.
 */
namespace Cyledex.AX.Documents
{
    public enum DocPageSize
    {
        /// <summary>
        /// Custom is zero, so an unset page size reads as Custom rather than as any named format.
        /// </summary>
        Custom = 0,
        A0 = 1,
        A1 = 2,
        A2 = 3,
        A3 = 4,
        A4 = 5,
        A5 = 6,
        A6 = 7,
        B0 = 8,
        B1 = 9,
        B2 = 10,
        B3 = 11,
        B4 = 12,
        B5 = 13,
        B6 = 14,
        C0 = 15,
        C1 = 16,
        C2 = 17,
        C3 = 18,
        C4 = 19,
        C5 = 20,
        C6 = 21,
        Foolscap = 22,
        Executive = 23,
        GovernmentLetter = 24,
        GovernmentLegal = 25,
        Letter = 26,
        Legal = 27,
        Ledger = 28,
        Tabloid = 29,
        Post = 30,
        Crown = 31,
        Demy = 32,
        Medium = 33,
        Royal = 34,
        Elephant = 35,
        DoubleDemy = 36,
        QuadDemy = 37,
        Folio = 38,
        Statement = 39
    }
}
