/*
 * Calls a .NET method loaded from an assembly file and stores its return value, converted to a DTS
 * value, in the command's Result. OnExecute first runs CallMethod. CallMethod loads the assembly,
 * finds the type by ClrTypeFullName and the method by MethodName, fills each method parameter from
 * the Parameter with the same name, converts those values to CLR values and invokes the method.
 * Each failure adds an error to the context and returns early. Only if the context is still free
 * of errors is the stored return value converted, using the type manager of the nearest IDtsScope
 * ancestor.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Cyledex.Dml;
using Cyledex.CyledexTypeSystem.Framework;
using Cyledex.CyledexTypeSystem.Metadata.Converters;
using Cyledex.ReportingServices.Data;

namespace Cyledex.ReportingServices.Programming.Commands
{
    public class DotNetMethodCallCommand : SingleResultCommand
    {
        /// <summary>
        /// Written only by a successful Invoke in CallMethod and read afterwards by OnExecute.
        /// </summary>
        private object _methodReturnValue;
        /// <summary>
        /// Created with this command as its owner and exposed read-only through Parameters, so
        /// callers can change its items but cannot replace the collection.
        /// </summary>
        private ManagedCollection<Parameter> _parameters;

        public DotNetMethodCallCommand()
        {
            _parameters = new ManagedCollection<Parameter>(this);
        }

        // Dependency property definition for the ClrType
        public static readonly ManagedProperty<Type> ClrTypeProperty =
            RegisterProperty((DotNetMethodCallCommand o) => o.ClrType);

        public Type ClrType
        {
            get { return GetValue(ClrTypeProperty); }
            set { SetValue(ClrTypeProperty, value); }
        }

        // Dependency property definition for the ClrTypeFullName
        public static readonly ManagedProperty<string> ClrTypeFullNameProperty =
            RegisterProperty((DotNetMethodCallCommand o) => o.ClrTypeFullName);

        public string ClrTypeFullName
        {
            get { return GetValue(ClrTypeFullNameProperty); }
            set { SetValue(ClrTypeFullNameProperty, value); }
        }

        public string AssemblyFileName { get; set; }
        public string MethodName { get; set; }

        public ObservableCollection<Parameter> Parameters
        {
            get { return _parameters; }
        }

        protected override void OnExecute(ExecutionContext context)
        {
            CallMethod(context);

            // IsExecutionErroneous belongs to the whole context, so an error left set by an
            // earlier node also skips the conversion here.
            if (context.IsExecutionErroneous)
            {
                return;
            }

            var dotNetToDtsConverter = new DotNetToDtsConverter(GetAncestorOrSelf<IDtsScope>().DtsTypeManager);
            ConversionError[] conversionErrors;
            // The code treats a non-null conversionErrors array as failure. In that case it
            // records one error listing every conversion error after a line break, even though the
            // method itself ran.
            Result.Value = dotNetToDtsConverter.GetDtsObjectFromClrObject(_methodReturnValue, out conversionErrors);

            if (conversionErrors != null)
            {
                var errorsString = ConversionError.ConcatenateArrayToString(conversionErrors);
                context.AddError(string.Format(
                    ".NET method executed successfully but the result was not converted to a DTS value dou to conversion errors:{0}{1}",
                    Environment.NewLine, errorsString));
            }
        }

        private void CallMethod(ExecutionContext context)
        {
            var dtsTypeManager = GetAncestorOrSelf<IDtsScope>().DtsTypeManager;

            Assembly assembly = null;
            try
            {
                // Any exception from loading, such as a missing file or a bad image, is caught and
                // reported with its full text instead of propagating.
                assembly = Assembly.LoadFrom(AssemblyFileName);
            }
            catch (Exception ex)
            {
                context.AddError(string.Format("Assembly ({0}) could not be loaded. Details: '{1}'.", AssemblyFileName,
                    ex));
                return;
            }

            // Assembly.GetType with only a name returns null when the type is not found, so the
            // lookup by ClrTypeFullName is checked instead of wrapped in a try block.
            var type = assembly.GetType(ClrTypeFullName);
            if (type == null)
            {
                context.AddError(string.Format("Assembly '{0}' does not define type '{1}'.", assembly.FullName,
                    ClrType));
                return;
            }

            // Type.GetMethod with only a name searches public methods.
            MethodInfo method = type.GetMethod(MethodName);
            if (method == null)
            {
                context.AddError(string.Format("Type '{0}' does not define method '{1}'.", ClrType, MethodName));
                return;
            }

            object[] methodArguments = new object[method.GetParameters().Length];

            ParameterInfo[] methodParams = method.GetParameters();
            // Arguments are matched by name, not position, and placed in the method's declared
            // order. For F(int a, string b) with Parameters listed as [b, a], methodArguments[0]
            // comes from a. If two Parameters share a name, SingleOrDefault throws.
            for (int i = 0; i < methodParams.Length; i++)
            {
                var methodParameterInfo = methodParams[i];
                var methodParameter =
                    Parameters.SingleOrDefault(p => p.Name.Equals(methodParams[i].Name));
                // Extra Parameters that the method doesn't name are ignored; a missing one stops
                // the call before anything is invoked.
                if (methodParameter == null)
                {
                    context.AddError(string.Format("Method '{0}' expects parameter '{1}' which was not provided.",
                        MethodName, methodParameterInfo.Name));
                    return;
                }

                methodArguments[i] =
                    DotNetToDtsConverter.ConvertDtsValueToDotNetValue(methodParameter.Value);
            }

            try
            {
                // The null target means only a static method can be invoked. An exception thrown
                // inside the method arrives wrapped by reflection and is reported with its full
                // text.
                _methodReturnValue = method.Invoke(null, methodArguments);
            }
            catch (Exception ex)
            {
                context.AddError(string.Format(".NET method in vocation exception occurred: {0}", ex));
            }
        }
    }
}
