using Cyledex.Toolkit.PowerFx;
using Cyledex.Toolkit.Reporting.Model;

namespace Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels
{
    // The property grids of the element types every host shares; a host's UIArtifactProvider supplies its own first.

    internal class FieldElementPropertyGridViewModel : BindableElementPropertyGridViewModel<FieldElement>
    {
        public FieldElementPropertyGridViewModel(FieldElement element, OfficeTemplateController templateController)
            : base(element, templateController)
        {
        }

        public override string ElementType => "Field";

        /// <summary>
        /// Thousands separators and the given number of decimals, e.g. #,##0.00 for 2.
        /// </summary>
        public static NumberFormattingInfo GetNumberFormattingInfo(int precision) =>
            new NumberFormattingInfo(precision > 0 ? "#,##0." + new string('0', precision) : "#,##0");

        public static DateTimeFormattingInfo GetDateTimeFormattingInfo(DateTimeComponents dateTimeComponents) =>
            new DateTimeFormattingInfo(dateTimeComponents switch
            {
                DateTimeComponents.DateOnly => "ShortDate",
                DateTimeComponents.TimeOnly => "ShortTime",
                _ => "ShortDateTime",
            });
    }

    internal class ImageElementPropertyGridViewModel : BindableElementPropertyGridViewModel<ImageElement>
    {
        public ImageElementPropertyGridViewModel(ImageElement element, OfficeTemplateController templateController)
            : base(element, templateController)
        {
        }

        public override string ElementType => "Image";
    }

    internal class IfElementPropertyGridViewModel : CompositeElementPropertyGridViewModel<IfElement>
    {
        public IfElementPropertyGridViewModel(IfElement element, OfficeTemplateController templateController)
            : base(element, templateController)
        {
        }

        public override string ElementType => "If";
    }

    internal class ChartElementPropertyGridViewModel : BindableElementPropertyGridViewModel<ChartElement>
    {
        public ChartElementPropertyGridViewModel(ChartElement element, OfficeTemplateController templateController)
            : base(element, templateController)
        {
        }

        public override string ElementType => "Chart";
    }

    internal class HyperlinkElementPropertyGridViewModel : CompositeElementPropertyGridViewModel<HyperlinkElement>
    {
        public HyperlinkElementPropertyGridViewModel(HyperlinkElement element, OfficeTemplateController templateController)
            : base(element, templateController)
        {
        }

        public override string ElementType => "Hyperlink";
    }

    internal class BarcodeElementPropertyGridViewModel : BindableElementPropertyGridViewModel<BarcodeElement>
    {
        public BarcodeElementPropertyGridViewModel(BarcodeElement element, OfficeTemplateController templateController)
            : base(element, templateController)
        {
        }

        public override string ElementType => "Barcode";
    }

    internal class LabelElementPropertyGridViewModel : ElementPropertyGridViewModel<LabelElement>
    {
        public LabelElementPropertyGridViewModel(LabelElement element, OfficeTemplateController templateController)
            : base(element, templateController)
        {
        }

        public override string ElementType => "Label";
    }

    internal class ContextElementPropertyGridViewModel : CompositeElementPropertyGridViewModel<ContextElement>
    {
        public ContextElementPropertyGridViewModel(ContextElement element, OfficeTemplateController templateController)
            : base(element, templateController)
        {
        }

        public override string ElementType => "Context";
    }
}
