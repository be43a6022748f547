/*
 * Turns each ProductType into its display string through the Map override of the EnumSerialization
 * base.
 */
using Cyledex;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.TemplateManagement;
using Cyledex.Xml;

internal sealed class ProductTypeSerializer : EnumSerialization<ProductTypeSerializer, ProductType>
        {
            protected override string Map(ProductType item)
            {
                switch (item)
                {
                    case ProductType.Toolkit:
                        return "Cyledex Toolkit";
                    case ProductType.CyledexAx:
                        return "Cyledex AX";
                    case ProductType.Unknown:
                        return "Unknown";
                    // Any value outside the three named members, such as an integer cast to
                    // ProductType, is rejected rather than written.
                    default:
                        throw new InvalidValueException<ProductType>(item);
                }
            }
        }
