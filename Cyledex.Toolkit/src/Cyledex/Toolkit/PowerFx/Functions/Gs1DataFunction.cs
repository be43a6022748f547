/*
 * Builds a formula table out of one to ten GS1 elements. A reflection function has a fixed
 * parameter list, so each argument count is its own subclass, and all of them are registered under
 * the same Gs1Data name. Every parameter is declared as an empty record type, and the result as a
 * table of empty records, so element contents are not checked against a schema here. Each Execute
 * puts its elements into the table as rows, in argument order.
 */
using Microsoft.PowerFx;
using Microsoft.PowerFx.Texl;
using Microsoft.PowerFx.Types;

namespace Cyledex.Toolkit.PowerFx.Functions
{
    internal abstract class Gs1DataFunction : ReflectionFunction
    {
        /// <summary>
        /// The return type is a table whose rows are empty records. Subclasses pass only the
        /// parameter types, one empty record type per element.
        /// </summary>
        protected Gs1DataFunction(params FormulaType[] paramTypes) : base(Functions.Gs1Data, FormulaRecordType.Create().ToTable(), paramTypes)
        {
        }
    }

    internal class Gs1DataFunction1 : Gs1DataFunction
    {
        /// <summary>
        /// One parameter: Gs1Data(e) returns a table with one row.
        /// </summary>
        public Gs1DataFunction1() : base(FormulaRecordType.Create()) { }
  
        /// <summary>
        /// The row type given to NewTable is the same empty record type declared in the return
        /// type, so the value returned agrees with the declared table type.
        /// </summary>
        public TableValue Execute(Gs1Element element1) => 
            FormulaValue.NewTable(FormulaRecordType.Create(), element1);
    }

    internal class Gs1DataFunction2 : Gs1DataFunction
    {
        /// <summary>
        /// Two parameters. The number of declared types must equal the number of Execute
        /// parameters, or the reflection call will not line up.
        /// </summary>
        public Gs1DataFunction2() : base(FormulaRecordType.Create(), FormulaRecordType.Create()) { }
  
        /// <summary>
        /// Rows keep argument order, so Gs1Data(a, b) returns a table with a first and b second.
        /// </summary>
        public TableValue Execute(Gs1Element element1, Gs1Element element2) => 
            FormulaValue.NewTable(FormulaRecordType.Create(), element1, element2);
    }

    internal class Gs1DataFunction3 : Gs1DataFunction
    {
        /// <summary>
        /// Three parameters, one empty record type for each element.
        /// </summary>
        public Gs1DataFunction3() : base(FormulaRecordType.Create(), FormulaRecordType.Create(), FormulaRecordType.Create()) { }
        
        /// <summary>
        /// Three elements become three rows. To add a new argument count, copy this pattern, extend
        /// both the constructor's type list and Execute, and add an instance to
        /// CustomFunctionFactory.
        /// </summary>
        public TableValue Execute(Gs1Element element1, Gs1Element element2, Gs1Element element3) => 
            FormulaValue.NewTable(FormulaRecordType.Create(), element1, element2, element3);
    }

    internal class Gs1DataFunction4 : Gs1DataFunction {
        /// <summary>
        /// Four-element overload. The constructor lists four empty record types to match the four
        /// Execute parameters.
        /// </summary>
        public Gs1DataFunction4() : base(FormulaRecordType.Create(), FormulaRecordType.Create(), 
            FormulaRecordType.Create(), FormulaRecordType.Create()) { }
        
        /// <summary>
        /// Returns a table with four rows, in argument order.
        /// </summary>
        public TableValue Execute(Gs1Element element1, Gs1Element element2, Gs1Element element3, Gs1Element element4) => 
            FormulaValue.NewTable(FormulaRecordType.Create(), element1, element2, element3, element4);
    }

    internal class Gs1DataFunction5 : Gs1DataFunction
    {
        /// <summary>
        /// Five-element overload, built the same way as the smaller ones.
        /// </summary>
        public Gs1DataFunction5() : base(FormulaRecordType.Create(), FormulaRecordType.Create(), 
            FormulaRecordType.Create(), FormulaRecordType.Create(), FormulaRecordType.Create()) { }
        
        /// <summary>
        /// element5 becomes the last of the five rows.
        /// </summary>
        public TableValue Execute(Gs1Element element1, Gs1Element element2, Gs1Element element3, 
            Gs1Element element4, Gs1Element element5) => 
            FormulaValue.NewTable(FormulaRecordType.Create(), element1, element2, element3, element4, element5);
    }

    internal class Gs1DataFunction6 : Gs1DataFunction
    {
        /// <summary>
        /// Six-element overload. The declared types and the Execute parameters must stay in step
        /// when either one is edited.
        /// </summary>
        public Gs1DataFunction6() : base(FormulaRecordType.Create(), FormulaRecordType.Create(), 
            FormulaRecordType.Create(), FormulaRecordType.Create(), FormulaRecordType.Create(),
            FormulaRecordType.Create()) { }
        
        /// <summary>
        /// Returns a table with six rows, with element1 first.
        /// </summary>
        public TableValue Execute(Gs1Element element1, Gs1Element element2, Gs1Element element3, 
            Gs1Element element4, Gs1Element element5, Gs1Element element6) => 
            FormulaValue.NewTable(FormulaRecordType.Create(), element1, element2, element3, element4, element5, element6);
    }

    internal class Gs1DataFunction7 : Gs1DataFunction
    {
        /// <summary>
        /// Seven-element overload, built the same way as the others.
        /// </summary>
        public Gs1DataFunction7() : base(FormulaRecordType.Create(), FormulaRecordType.Create(), 
            FormulaRecordType.Create(), FormulaRecordType.Create(), FormulaRecordType.Create(),
            FormulaRecordType.Create(), FormulaRecordType.Create()) { }
        
        /// <summary>
        /// Returns a table with seven rows, in argument order.
        /// </summary>
        public TableValue Execute(Gs1Element element1, Gs1Element element2, Gs1Element element3, 
            Gs1Element element4, Gs1Element element5, Gs1Element element6, Gs1Element element7) => 
            FormulaValue.NewTable(FormulaRecordType.Create(), element1, element2, 
                element3, element4, element5, element6, element7);
    }

    internal class Gs1DataFunction8 : Gs1DataFunction
    {
        /// <summary>
        /// Eight-element overload, with eight empty record parameter types.
        /// </summary>
        public Gs1DataFunction8() : base(FormulaRecordType.Create(), FormulaRecordType.Create(), 
            FormulaRecordType.Create(), FormulaRecordType.Create(), FormulaRecordType.Create(), 
            FormulaRecordType.Create(), FormulaRecordType.Create(), FormulaRecordType.Create()) { }
        
        /// <summary>
        /// Returns a table with eight rows, in argument order.
        /// </summary>
        public TableValue Execute(Gs1Element element1, Gs1Element element2, Gs1Element element3, 
            Gs1Element element4, Gs1Element element5, Gs1Element element6, Gs1Element element7, Gs1Element element8) => 
            FormulaValue.NewTable(FormulaRecordType.Create(), element1, element2, element3, 
                element4, element5, element6, element7, element8);
    }

    internal class Gs1DataFunction9 : Gs1DataFunction
    {
        /// <summary>
        /// Nine-element overload, with nine empty record parameter types.
        /// </summary>
        public Gs1DataFunction9() : base(FormulaRecordType.Create(), FormulaRecordType.Create(), 
            FormulaRecordType.Create(), FormulaRecordType.Create(), FormulaRecordType.Create(), 
            FormulaRecordType.Create(), FormulaRecordType.Create(), FormulaRecordType.Create(), 
            FormulaRecordType.Create()) { }

        /// <summary>
        /// Returns a table with nine rows, in argument order.
        /// </summary>
        public TableValue Execute(Gs1Element element1, Gs1Element element2, Gs1Element element3, 
            Gs1Element element4, Gs1Element element5, Gs1Element element6, Gs1Element element7, Gs1Element element8, 
            Gs1Element element9) => 
            FormulaValue.NewTable(FormulaRecordType.Create(), element1, element2, element3, element4, 
                element5, element6, element7, element8, element9);
    }

    internal class Gs1DataFunction10 : Gs1DataFunction
    {
        /// <summary>
        /// Ten elements is the highest argument count the factory registers, so a Gs1Data call with
        /// more arguments has no matching overload.
        /// </summary>
        public Gs1DataFunction10() : base(FormulaRecordType.Create(), FormulaRecordType.Create(), 
            FormulaRecordType.Create(), FormulaRecordType.Create(), FormulaRecordType.Create(), 
            FormulaRecordType.Create(), FormulaRecordType.Create(), FormulaRecordType.Create(), 
            FormulaRecordType.Create(), FormulaRecordType.Create()) { }
        
        /// <summary>
        /// Returns a table with ten rows, with element1 first and element10 last.
        /// </summary>
        public TableValue Execute(Gs1Element element1, Gs1Element element2, Gs1Element element3, 
            Gs1Element element4, Gs1Element element5, Gs1Element element6, Gs1Element element7, Gs1Element element8, 
            Gs1Element element9, Gs1Element element10) => 
            FormulaValue.NewTable(FormulaRecordType.Create(), element1, element2, element3, 
                element4, element5, element6, element7, element8, element9, element10);
    }
}
