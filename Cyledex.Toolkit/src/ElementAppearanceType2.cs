/*
 * Gives EnumSerialization the lowercase text for each ElementAppearanceType member it knows: Box,
 * Tag and None.
 */
using System.Xml.Serialization;
using Cyledex;
using Cyledex.Toolkit.Reporting.TemplateManagement;
using Cyledex.Xml;

internal sealed class ElementAppearanceType2 : EnumSerialization<ElementAppearanceType2, ElementAppearanceType>
{
    protected override string Map(ElementAppearanceType value)
    {
        switch (value)
        {
            case ElementAppearanceType.Box:
                return "box";
            case ElementAppearanceType.Tag:
                return "tag";
            case ElementAppearanceType.None:
                return "none";
            default:
                // Any other value, such as an undefined integer cast to the enum, throws instead
                // of mapping to text.
                throw new InvalidValueException<ElementAppearanceType>(value);
        }
    }
}
