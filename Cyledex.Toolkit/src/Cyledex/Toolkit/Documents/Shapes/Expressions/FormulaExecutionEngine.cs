/*
 * Evaluates geometry formulas for one shape, given its position, its size and its path size. The
 * constructor stores these values and compiles the shape's formula set once. CalculateValue then
 * turns each argument into a number. A literal argument is returned as is. A named argument goes
 * to the compiled set, with this engine passed along. Built-in names are measured in the shape's
 * own box: left and top are zero, while right and bottom equal the width and height.
 */
using System;

namespace Cyledex.Toolkit.Documents.Shapes.Expressions
{
    internal class FormulaExecutionEngine : FormulaBase
    {
        /// <summary>
        /// Right and bottom are derived as left plus width and top plus height, so a box at x 10
        /// with width 50 has its right edge at 60.
        /// </summary>
        public FormulaExecutionEngine(Shape shape, double shapeX, double shapeY, double shapeWidth, double shapeHeight,
            double pathWidth, double pathHeight)
        {
            _shape = shape;
            _shapeLeft = shapeX;
            _shapeTop = shapeY;
            _shapeWidth = shapeWidth;
            _shapeHeight = shapeHeight;
            _shapeRight = _shapeLeft + _shapeWidth;
            _shapeBottom = _shapeTop + _shapeHeight;
            _pathWidth = pathWidth;
            _pathHeight = pathHeight;

            // Built once per engine from the shape, then reused by every CalculateValue call.
            _formulaExpressionSet = FormulaCompiler.Create(shape);
        }

        internal const double DEG_TO_BIGDEG = 60000.0;
        /// <summary>
        /// Equals 60000 × 180 / π, so one radian is about 3437746.77 units at 60000 units per
        /// degree.
        /// </summary>
        internal const double RAD_TO_BIGDEG = 3437746.770784939;
        /// <summary>
        /// The reciprocal of RAD_TO_BIGDEG, for turning those units back into radians.
        /// </summary>
        internal const double BIGDEG_TO_RAD = 2.9088820866572157E-07;

        #region protected

        public double CalculateValue(Argument value)
        {
            if (value.Kind == ArgumentKind.Literal)
            {
                return value.LiteralValue;
            }

            return _formulaExpressionSet.Evaluate(value.FormulaName, this);
        }

        /// <summary>
        /// The "ss" names use the smaller side: width 200 and height 100 give ss 100 and ssd4 25.
        /// The angle names are multiples of 60000 per degree, so cd2 is 180 × 60000 = 10,800,000.
        /// Any other name throws.
        /// </summary>
        public double GetBuiltInVariableValue(string builtInFormulaName)
        {
            return builtInFormulaName switch
            {
                "l" => 0.0,
                "t" => 0.0,
                "r" => _shapeWidth,
                "b" => _shapeHeight,
                "w" => _shapeWidth,
                "wd2" => _shapeWidth / 2.0,
                "wd3" => _shapeWidth / 3.0,
                "wd4" => _shapeWidth / 4.0,
                "wd8" => _shapeWidth / 8.0,
                "wd16" => _shapeWidth / 16.0,
                "wd32" => _shapeWidth / 32.0,
                "h" => _shapeHeight,
                "hd2" => _shapeHeight / 2.0,
                "hd3" => _shapeHeight / 3.0,
                "hd4" => _shapeHeight / 4.0,
                "hd8" => _shapeHeight / 8.0,
                "vc" => _shapeHeight / 2.0,
                "hc" => _shapeWidth / 2.0,
                "ss" => _shapeWidth < _shapeHeight ? _shapeWidth : _shapeHeight,
                "ssd2" => (_shapeWidth < _shapeHeight ? _shapeWidth : _shapeHeight) / 2.0,
                "ssd4" => (_shapeWidth < _shapeHeight ? _shapeWidth : _shapeHeight) / 4.0,
                "ssd6" => (_shapeWidth < _shapeHeight ? _shapeWidth : _shapeHeight) / 6.0,
                "ssd8" => (_shapeWidth < _shapeHeight ? _shapeWidth : _shapeHeight) / 8.0,
                "ssd16" => (_shapeWidth < _shapeHeight ? _shapeWidth : _shapeHeight) / 16.0,
                "ssd32" => (_shapeWidth < _shapeHeight ? _shapeWidth : _shapeHeight) / 32.0,
                "cd2" => 1.08E+07,
                "cd4" => 5400000.0,
                "cd8" => 2700000.0,
                "3cd4" => 1.62E+07,
                "3cd8" => 8100000.0,
                "5cd8" => 1.35E+07,
                "7cd8" => 1.89E+07,
                _ => throw new Exception("Unknown formula variable '" + builtInFormulaName + "'."),
            };
        }

        #endregion protected

        #region private

        private FormulaCompiler _formulaExpressionSet;

        private Shape _shape;
        private double _shapeLeft;
        private double _shapeTop;
        private double _shapeRight;
        private double _shapeBottom;
        private double _shapeWidth;
        private double _shapeHeight;
        private double _pathWidth;
        private double _pathHeight;
        #endregion private
    }
}
