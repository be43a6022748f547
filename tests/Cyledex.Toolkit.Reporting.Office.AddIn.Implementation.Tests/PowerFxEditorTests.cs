using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Alternet.Editor.Wpf;
using Alternet.Syntax;
using Alternet.Syntax.CodeCompletion;
using Alternet.Syntax.Lexer;
using Cyledex.Toolkit.Reporting.Office.AddIn.SyntaxEditor.PowerFx;
using Microsoft.PowerFx;
using Microsoft.PowerFx.Types;
using Xunit;

namespace Cyledex.Toolkit.Reporting.Office.AddIn.Implementation.Tests
{
    /// <summary>
    /// The Power Fx binding editor's parser, run as the editor runs it: a text source prepares and reparses it.
    /// </summary>
    public class PowerFxEditorTests
    {
        private static PowerFxParser Parse(string text, out TextSource source)
        {
            var parser = new PowerFxParser();
            parser.SetContextRecordType(RecordType.Empty().Add("Price", FormulaType.Number).Add("Name", FormulaType.String));
            source = new TextSource { Lexer = parser };
            source.Text = text;
            return parser;
        }

        private static int[] Styles(PowerFxParser parser, string line)
        {
            var colorData = new StringItemInfo[line.Length];
            parser.ParseText(0, 0, line, ref colorData);
            return colorData.Select(c => c.Data - 1).ToArray();
        }

        [Fact]
        public void Colours_known_functions_literals_and_symbols()
        {
            const string text = "Sum(Price, 2) & \"x\"";
            var parser = Parse(text, out _);

            var styles = Styles(parser, text);

            Assert.Equal(15, styles[0]);                  // Sum: known function
            Assert.Equal(0, styles[text.IndexOf("Price")]); // a name
            Assert.Equal(1, styles[text.IndexOf('2')]);     // number
            Assert.Equal(5, styles[text.IndexOf('&')]);     // symbol
            Assert.Equal(7, styles[text.IndexOf('"')]);     // string
            Assert.Equal("knownfunction", parser.Scheme.Styles[15].Name);
        }

        [Fact]
        public void Reports_errors_at_their_place_in_the_text()
        {
            var parser = Parse("Price +\r\nNope", out _);

            var errors = new List<ISyntaxError>();
            parser.GetSyntaxErrors(errors);

            var error = Assert.Single(errors);
            Assert.Equal(new Point(0, 1), error.Position);
            Assert.Contains("Nope", error.Description);
        }

        [Fact]
        public void Suggests_the_names_starting_with_the_typed_word()
        {
            var parser = Parse("Pr", out _);
            var args = new CodeCompletionArgs { CompletionType = CodeCompletionType.ListMembers };

            parser.CodeCompletion("Pr", new StringItemInfo[2], new Point(2, 0), args);

            var members = Assert.IsType<ListMembers>(args.Provider);
            var member = Assert.Single(members);
            Assert.Equal("Price", member.Name);
            Assert.Equal(ParserConsts.VariableCategory, member.Category.Name);
            Assert.Equal(new Point(0, 0), args.StartPosition);
            Assert.True(args.NeedShow);
        }

        [Fact]
        public void Quick_info_gives_the_type_and_value_of_a_name()
        {
            var parser = new PowerFxParser { EvaluateQuickInfo = true };
            parser.PowerFxGlobals = FormulaValue.NewRecordFromFields(new NamedValue("Price", FormulaValue.New(2.5)));
            var source = new TextSource { Lexer = parser };
            source.Text = "Price * 2";
            var args = new CodeCompletionArgs { CompletionType = CodeCompletionType.QuickInfo };

            parser.CodeCompletion("Price * 2", new StringItemInfo[9], new Point(2, 0), args);

            var info = Assert.IsType<QuickInfo>(args.Provider);
            Assert.Equal("number Price\r\n2.5", info.Text);
            Assert.Equal(ParserConsts.NumberIndex, info.ImageIndex);
        }

        [Fact]
        public void Parameter_info_lists_the_signature_of_the_called_function()
        {
            var config = new PowerFxConfig();
            config.AddFunction(new TwiceFunction());
            var parser = new PowerFxParser(config);
            var source = new TextSource { Lexer = parser };
            source.Text = "Twice(1)";
            var args = new CodeCompletionArgs { CompletionType = CodeCompletionType.ParameterInfo };

            parser.CodeCompletion("Twice(1)", new StringItemInfo[8], new Point(6, 0), args);

            var info = Assert.IsType<PowerFxParameterInfo>(args.Provider);
            Assert.Equal("Twice", Assert.Single(info).Name);
            Assert.Equal(new Point(0, 0), args.StartPosition);
            Assert.Equal(new Point(8, 0), args.EndPosition);
        }

        [Fact]
        public void Token_colours_follow_an_edit_until_the_next_reparse()
        {
            var parser = Parse("Sum(1)", out _);

            // Two characters typed at the start of the line move the known-function colour along.
            parser.PositionChanged(0, 0, 2, 0);

            var styles = Styles(parser, "  Sum(1)");
            Assert.Equal(-1, styles[0]);
            Assert.Equal(15, styles[2]);
        }

        [Fact]
        public void Token_colours_follow_a_joined_line_and_a_string_running_on_to_the_next_line()
        {
            // Deleting the line break before the last line joins that line's colours onto the line before it.
            var parser = Parse("1 +\r\nSum(2)", out _);
            parser.PositionChanged(3, 0, 3, -1);
            Assert.Equal(15, Styles(parser, "1 +Sum(2)")[3]);

            // A character typed before a string that runs on to the next line moves its colour along.
            parser = Parse("1 & \"a\r\nb\"", out _);
            parser.PositionChanged(0, 0, 1, 0);
            Assert.Equal(7, Styles(parser, " 1 & \"a")[5]);
        }

        private sealed class TwiceFunction : ReflectionFunction
        {
            public TwiceFunction() : base("Twice", FormulaType.Number, FormulaType.Number) { }

            public NumberValue Execute(NumberValue value) => FormulaValue.New(value.Value * 2);
        }
    }
}
