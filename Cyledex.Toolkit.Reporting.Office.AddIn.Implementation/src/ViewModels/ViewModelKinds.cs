namespace Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels
{
    public enum TreeViewItemFilteringResultType { NotMatched, Matched, DescendantMatched }

    public enum PowerFxTypeKind { None, Text, Number, Boolean, DateTime, Duration, Binary, BinaryBitmapImage, Enum, Record, RecordCollection }

    public enum LabelSourceViewModelType { DataSource, CustomLabelSection, UseLabelCode }

    public enum FieldSpecialKind { NormalField, GroupByKeyField, GroupItemsField }

    public enum DxsNodeSpecialRole { NormalNode, GroupByKeyAttribute }

    public enum DxsObjectViewModelKind { Element, Attribute, Value }

    public enum DxsObjectContentType { Complex, Text, Number, Boolean, DateTime, Binary, AxEnum, AxDimension, AxArrayEdt }
}
