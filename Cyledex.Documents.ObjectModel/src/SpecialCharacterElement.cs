// Moved out of DocumentConverter.BodyConverter.VmlShapes.cs (the older reader in Cyledex.Documents.ObjectModel, not in the build): the page or column break
// item of a paragraph's line.
using Cyledex.Documents.ObjectModel;

/// <summary>
/// Represents a special character insertion similar
/// to a tab or break except it does not have size
/// </summary>
internal sealed class SpecialCharacterElement : ElementBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="SpecialCharacterElement"/> class.
    /// </summary>
    /// <param name="element">The element represented.</param>
    /// <param name="specialType">Type of specialChar.</param>
    public SpecialCharacterElement(Element element, SpecialCharacterType specialType)
        : base(element)
    {
        // The type is fixed at construction because its setter is private.
        SetSpecialType(specialType);
    }

    /// <summary>
    /// Returns insert type.
    /// </summary>
    /// <returns>a type of inserted specialChar.</returns>
    public SpecialCharacterType GetSpecialType()
    {
        return specialType;
    }

    private void SetSpecialType(SpecialCharacterType value)
    {
        specialType = value;
    }

    private SpecialCharacterType specialType;
}
