using System;
using System.Collections.Immutable;
using System.Globalization;
using System.Linq;
using Cyledex.Toolkit.PowerFx;
using Microsoft.PowerFx;
using Microsoft.PowerFx.Types;
using Xunit;
using Hdm = Cyledex.Toolkit.Reporting.Data.Hdm;
using HdmRecordType = Cyledex.Toolkit.Reporting.Data.Hdm.RecordType;

namespace Cyledex.Toolkit.Tests.Reporting
{
    public class PowerFxEngineTests
    {
        private static readonly PowerFxEngine Engine = new PowerFxEngine(ImmutableArray<OptionSet>.Empty);

        private static FormulaValue Eval(string expression) => Engine.EvaluateExpression(expression, null);

        [Fact]
        public void CustomFunctionsRoundTripBase64()
        {
            Assert.Equal("Grüße", ((StringValue)Eval("Base64ToString(StringToBase64(\"Grüße\"))")).Value);
            Assert.Equal("QUJD", ((StringValue)Eval("BinaryToBase64(Base64ToBinary(\"QUJD\"))")).Value);
        }

        [Fact]
        public void Base64ToStringOfMalformedTextGivesAnErrorValue()
        {
            var error = Assert.IsType<ErrorValue>(Eval("Base64ToString(\"not base64!\")"));
            Assert.Equal(ErrorKind.InvalidArgument, error.Errors.Single().Kind);
        }

        [Fact]
        public void DownloadTextFailureGivesNetworkErrorOrBlankWhenSuppressed()
        {
            // Nothing listens on loopback port 1, so the download fails at once.
            var error = Assert.IsType<ErrorValue>(Eval("DownloadText(\"http://127.0.0.1:1/none\")"));
            Assert.Equal(ErrorKind.Network, error.Errors.Single().Kind);
            Assert.IsType<BlankValue>(Eval("DownloadText(\"http://127.0.0.1:1/none\", true)"));
        }

        [Fact]
        public void FormatsNumbersAndDatesThroughText()
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Assert.True(Engine.TryFormatValue(FormulaValue.New(12.5m), "\"0.00\"", out var number));
            Assert.Equal("12.50", number);
            Assert.True(Engine.TryFormatValue(FormulaValue.New(new DateTime(2024, 3, 5, 14, 7, 0)), "\"yyyy-mm-dd hh:mm\"", out var date));
            Assert.Equal("2024-03-05 14:07", date);
            // Text takes no format; the value comes back with a failure.
            Assert.False(Engine.TryFormatValue(FormulaValue.New("abc"), "\"0.00\"", out var text));
            Assert.Equal("abc", text);
            Assert.True(Engine.CanFormatValueOfType(FormulaType.Decimal, "\"#,##0\""));
            Assert.False(Engine.CanFormatValueOfType(FormulaType.String, "\"#,##0\""));
        }

        [Fact]
        public void EvaluatesBindingsOverConvertedHdmData()
        {
            var status = new Hdm.EnumType("OrderStatus");
            var open = status.AddValue("Open");
            status.AddValue("Closed");
            var line = new HdmRecordType("Line");
            line.AddField(new Hdm.Field("Qty", Hdm.DecimalType.Instance));
            var order = new HdmRecordType("Order");
            order.AddField(new Hdm.Field("Name", Hdm.StringType.Instance));
            order.AddField(new Hdm.Field("Status", status));
            order.AddField(new Hdm.Field("Lines", line.ConstructCollectionType()));

            var record = new Hdm.Record(order);
            record[order["Name"]] = new Hdm.StringValue("A-1");
            record[order["Status"]] = open;
            var lines = new Hdm.Collection(line.ConstructCollectionType());
            foreach (var qty in new[] { 2m, 3.5m })
            {
                var item = new Hdm.Record(line);
                item[line["Qty"]] = new Hdm.DecimalValue(qty);
                lines.Add(item);
            }
            record[order["Lines"]] = lines;

            var type = (Microsoft.PowerFx.Types.RecordType)HdmToPowerFxTypeConverter.Convert(order, out var optionSets);
            var value = (RecordValue)HdmToPowerFxValueConverter.Convert(record, type, out var diagnostics);
            Assert.Empty(diagnostics);
            var engine = new PowerFxEngine(optionSets);

            Assert.Equal(FormulaType.Boolean, engine.CheckExpression("Status = OrderStatus.Open And Name <> \"\"", type).ReturnType);
            Assert.True(((BooleanValue)engine.EvaluateExpression("Status = OrderStatus.Open And Name <> \"\"", value)).Value);
            Assert.Equal("A-1: 5.5 in 2", ((StringValue)engine.EvaluateExpression("Name & \": \" & Sum(Lines, Qty) & \" in \" & CountRows(Lines)", value)).Value);
            Assert.Equal("Open", engine.FormatValueUsingDefaultFormatting(engine.EvaluateExpression("Status", value)));
        }

        [Fact]
        public void ConversionReportsValuesOfTheWrongType()
        {
            var type = (Microsoft.PowerFx.Types.RecordType)HdmToPowerFxTypeConverter.Convert(new HdmRecordType("Empty"), out _);
            var result = HdmToPowerFxValueConverter.Convert(new Hdm.StringValue("x"), type, out var diagnostics);
            Assert.IsType<BlankValue>(result);
            Assert.Single(diagnostics);
        }
    }
}
