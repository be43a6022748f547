using System;
using System.Reflection;
using System.Threading.Tasks;

namespace Cyledex.AX.Framework.Utilities
{
    /// <summary>
    /// Provides reflection-based utility methods to invoke methods, access fields, properties, and enums dynamically.
    /// </summary>
    public static class ReflectionHelper
    {
        #region Public Methods

        /// <summary>
        /// Invokes a static method of a type with no parameters.
        /// </summary>
        /// <param name="typeName">The fully qualified type name.</param>
        /// <param name="methodName">The method name.</param>
        /// <returns>The result of the method invocation.</returns>
        public static object InvokeStaticMethod(string typeName, string methodName)
        {
            return InvokeStaticMethod(typeName, methodName, null);
        }

        /// <summary>
        /// Invokes a static method of a type with parameters.
        /// </summary>
        /// <param name="typeName">The fully qualified type name.</param>
        /// <param name="methodName">The method name.</param>
        /// <param name="parameters">The method parameters.</param>
        /// <returns>The result of the method invocation.</returns>
        public static object InvokeStaticMethod(string typeName, string methodName, object[] parameters)
        {
            return InvokeStaticMethod(typeName, methodName, parameters, null);
        }

        /// <summary>
        /// Invokes a static method of a type with parameters and specific parameter types.
        /// </summary>
        /// <param name="typeName">The fully qualified type name.</param>
        /// <param name="methodName">The method name.</param>
        /// <param name="parameters">The method parameters.</param>
        /// <param name="types">The types of the parameters.</param>
        /// <returns>The result of the method invocation.</returns>
        public static object InvokeStaticMethod(string typeName, string methodName, object[] parameters, Type[] types)
        {
            // Exceptions thrown inside the invoked method reach the caller wrapped in
            // TargetInvocationException, while lookup failures arrive as plain Exception.
            return GetStaticMethod(typeName, methodName, types).Invoke(null, parameters);
        }

        /// <summary>
        /// Looks up a static method of a type.
        /// </summary>
        /// <param name="typeName">The fully qualified type name.</param>
        /// <param name="methodName">The method name.</param>
        /// <param name="types">The types of the parameters.</param>
        /// <returns>The method found.</returns>
        internal static MethodInfo GetStaticMethod(string typeName, string methodName, Type[] types)
        {
            // Type.GetType returns null rather than throwing for an unknown name, and a name that
            // is not assembly-qualified is only looked up in the calling assembly and mscorlib, so
            // callers reaching other assemblies must pass an assembly-qualified name.
            var type = Type.GetType(typeName);
            if (type == null)
            {
                throw new Exception(string.Format("Type '{0}' is not found.", typeName));
            }

            // Without a types array, GetMethod throws AmbiguousMatchException when the type has
            // several static overloads of that name, so overloaded methods need the types array to
            // pick one.
            var method = types != null
                ? type.GetMethod(methodName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, types, null)
                : type.GetMethod(methodName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);

            // An unmatched name or signature yields null here and is turned into a plain
            // Exception, so callers cannot tell a missing member from a failure inside the invoked
            // method by exception type alone.
            if (method == null)
            {
                throw new Exception(string.Format("Method '{0}' is not defined on type '{1}'.", methodName, type.FullName));
            }

            return method;
        }

        /// <summary>
        /// Invokes a method asynchronously.
        /// </summary>
        /// <param name="typeName">The fully qualified type name.</param>
        /// <param name="methodName">The method name.</param>
        /// <returns>The result of the method invocation.</returns>
        [Obsolete("Runs the X++ method on a thread-pool thread, outside the X++ session, which can crash the AOS. Call InvokeStaticMethod on the X++ session thread instead. This method will be removed.")]
        public static Task<object> InvokeStaticMethodAsync(string typeName, string methodName)
        {
            return InvokeStaticMethodAsync(typeName, methodName, null);
        }

        /// <summary>
        /// Invokes a method asynchronously with parameters.
        /// </summary>
        /// <param name="typeName">The fully qualified type name.</param>
        /// <param name="methodName">The method name.</param>
        /// <param name="parameters">The method parameters.</param>
        /// <returns>The result of the method invocation.</returns>
        [Obsolete("Runs the X++ method on a thread-pool thread, outside the X++ session, which can crash the AOS. Call InvokeStaticMethod on the X++ session thread instead. This method will be removed.")]
        public static Task<object> InvokeStaticMethodAsync(string typeName, string methodName, object[] parameters)
        {
            return InvokeStaticMethodAsync(typeName, methodName, parameters, null);
        }

        /// <summary>
        /// Invokes a method asynchronously with parameters and specific parameter types.
        /// </summary>
        /// <param name="typeName">The fully qualified type name.</param>
        /// <param name="methodName">The method name.</param>
        /// <param name="parameters">The method parameters.</param>
        /// <param name="types">The types of the parameters.</param>
        /// <returns>The result of the method invocation.</returns>
        [Obsolete("Runs the X++ method on a thread-pool thread, outside the X++ session, which can crash the AOS. Call InvokeStaticMethod on the X++ session thread instead. This method will be removed.")]
        public static Task<object> InvokeStaticMethodAsync(string typeName, string methodName, object[] parameters, Type[] types)
        {
            // The lookup runs on the calling thread, so a missing type or method throws here
            // immediately instead of faulting the returned task.
            var method = GetStaticMethod(typeName, methodName, types); // Synchronous

            // Only the invocation runs on a thread-pool thread, and failures inside the method
            // surface as a faulted task holding a TargetInvocationException.
            return Task.Factory.StartNew(() => method.Invoke(null, parameters)); // Asynchronous
        }

        /// <summary>
        /// Tries to invoke a static method.
        /// </summary>
        /// <param name="result">The result of the method invocation.</param>
        /// <param name="typeName">The fully qualified type name.</param>
        /// <param name="methodName">The method name.</param>
        /// <param name="parameters">The method parameters.</param>
        /// <param name="types">The types of the parameters.</param>
        /// <returns><c>true</c> if the method was successfully invoked; otherwise, <c>false</c>.</returns>
        public static bool TryInvokeStaticMethod(out object result, string typeName, string methodName, object[] parameters = null, Type[] types = null)
        {
            // The exception is discarded, so callers only learn that the lookup or the call
            // failed, not which one.
            return TryInvokeStaticMethodEx(out result, out _, typeName, methodName, parameters, types);
        }

        /// <summary>
        /// Tries to invoke a static method and captures any exception.
        /// </summary>
        /// <param name="result">The result of the method invocation.</param>
        /// <param name="ex">The exception that occurred during method invocation, if any.</param>
        /// <param name="typeName">The fully qualified type name.</param>
        /// <param name="methodName">The method name.</param>
        /// <param name="parameters">The method parameters.</param>
        /// <param name="types">The types of the parameters.</param>
        /// <returns><c>true</c> if the method was successfully invoked; otherwise, <c>false</c>.</returns>
        public static bool TryInvokeStaticMethodEx(out object result, out Exception ex, string typeName, string methodName, object[] parameters = null, Type[] types = null)
        {
            // Both outs are reset first so a false return always leaves result null, and a true
            // return always leaves ex null.
            result = null;
            ex = null;
            // Every failure is caught here, including a missing type, an ambiguous overload, wrong
            // argument counts and exceptions raised by the method itself.
            try
            {
                result = InvokeStaticMethod(typeName, methodName, parameters, types);
                return true;
            }
            catch (Exception e)
            {
                ex = e;
                return false;
            }
        }

        /// <summary>
        /// Invokes an instance method with no parameters.
        /// </summary>
        /// <param name="obj">The object instance.</param>
        /// <param name="methodName">The method name.</param>
        /// <returns>The result of the method invocation.</returns>
        public static object InvokeInstanceMethod(object obj, string methodName)
        {
            return InvokeInstanceMethod(obj, methodName, null);
        }

        /// <summary>
        /// Invokes an instance method with parameters.
        /// </summary>
        /// <param name="obj">The object instance.</param>
        /// <param name="methodName">The method name.</param>
        /// <param name="parameters">The method parameters.</param>
        /// <returns>The result of the method invocation.</returns>
        public static object InvokeInstanceMethod(object obj, string methodName, object[] parameters)
        {
            return InvokeInstanceMethod(obj, methodName, parameters, null);
        }

        /// <summary>
        /// Invokes an instance method with parameters and specific parameter types.
        /// </summary>
        /// <param name="obj">The object instance.</param>
        /// <param name="methodName">The method name.</param>
        /// <param name="parameters">The method parameters.</param>
        /// <param name="types">The types of the parameters.</param>
        /// <returns>The result of the method invocation.</returns>
        public static object InvokeInstanceMethod(object obj, string methodName, object[] parameters, Type[] types)
        {
            // A null obj throws NullReferenceException here rather than the descriptive exception
            // below.
            var type = obj.GetType();
            if (type == null)
            {
                throw new Exception(string.Format("Type '{0}' is not found.", obj));
            }

            // Lookup uses the runtime type of obj, so members declared only on a derived class are
            // found, but private members declared on a base class are not.
            var method = types != null
                ? type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, types, null)
                : type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

            if (method == null)
            {
                throw new Exception(string.Format("Method '{0}' is not defined on type '{1}'.", methodName, type.FullName));
            }

            // Parameters must match the method's signature in count and convertible types,
            // otherwise Invoke throws before the method runs.
            return method.Invoke(obj, parameters);
        }

        /// <summary>
        /// Tries to invoke an instance method.
        /// </summary>
        /// <param name="result">The result of the method invocation.</param>
        /// <param name="obj">The object instance.</param>
        /// <param name="methodName">The method name.</param>
        /// <param name="parameters">The method parameters.</param>
        /// <param name="types">The types of the parameters.</param>
        /// <returns><c>true</c> if the method was successfully invoked; otherwise, <c>false</c>.</returns>
        public static bool TryInvokeInstanceMethod(out object result, object obj, string methodName, object[] parameters = null, Type[] types = null)
        {
            return TryInvokeInstanceMethodEx(out result, out _, obj, methodName, parameters, types);
        }

        /// <summary>
        /// Tries to invoke an instance method and captures any exception.
        /// </summary>
        /// <param name="result">The result of the method invocation.</param>
        /// <param name="ex">The exception that occurred during method invocation, if any.</param>
        /// <param name="obj">The object instance.</param>
        /// <param name="methodName">The method name.</param>
        /// <param name="parameters">The method parameters.</param>
        /// <param name="types">The types of the parameters.</param>
        /// <returns><c>true</c> if the method was successfully invoked; otherwise, <c>false</c>.</returns>
        public static bool TryInvokeInstanceMethodEx(out object result, out Exception ex, object obj, string methodName, object[] parameters = null, Type[] types = null)
        {
            result = null;
            ex = null;
            // Any failure, including a null obj, is reported as false with the exception in ex
            // instead of being thrown.
            try
            {
                result = InvokeInstanceMethod(obj, methodName, parameters, types);
                return true;
            }
            catch (Exception e)
            {
                ex = e;
                return false;
            }
        }

        #endregion

        #region Fields and Properties

        /// <summary>
        /// Retrieves the value of an instance field.
        /// </summary>
        /// <param name="obj">The object instance.</param>
        /// <param name="fieldName">The field name.</param>
        /// <param name="throwError">If <c>true</c>, throws an exception if the field is not found.</param>
        /// <returns>The field value.</returns>
        public static object GetField(object obj, string fieldName, bool throwError = true)
        {
            // throwError only covers a missing member; a null obj still throws.
            var type = obj.GetType();
            if (type == null)
            {
                if (throwError)
                {
                    throw new Exception(string.Format("Type '{0}' is not found.", obj));
                }
                return null;
            }

            // Only the runtime type is searched, so private fields declared on a base class return
            // null here.
            FieldInfo field = type.GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

            if (field == null)
            {
                if (throwError)
                {
                    throw new Exception(string.Format("Field '{0}' is not defined on type '{1}'.", fieldName, type.FullName));
                }
                return null;
            }

            // Value-type fields come back boxed.
            return field.GetValue(obj);
        }

        /// <summary>
        /// Retrieves the value of an instance property.
        /// </summary>
        /// <param name="obj">The object instance.</param>
        /// <param name="propertyName">The property name.</param>
        /// <param name="throwError">If <c>true</c>, throws an exception if the property is not found.</param>
        /// <returns>The property value.</returns>
        public static object GetProperty(object obj, string propertyName, bool throwError = true)
        {
            var type = obj.GetType();
            if (type == null)
            {
                if (throwError)
                {
                    throw new Exception(string.Format("Type '{0}' is not found.", obj));
                }
                return null;
            }

            // GetProperty throws AmbiguousMatchException when more than one property of that name
            // exists, such as a new property hiding a base one, and that is not covered by
            // throwError.
            PropertyInfo property = type.GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

            if (property == null)
            {
                if (throwError)
                {
                    throw new Exception(string.Format("Property '{0}' is not defined on type '{1}'.", propertyName, type.FullName));
                }
                return null;
            }

            // This call is for non-indexed properties; an indexer needs index arguments and throws
            // here.
            return property.GetValue(obj);
        }

        /// <summary>
        /// Tries to get the value of a property.
        /// </summary>
        /// <param name="result">The property value.</param>
        /// <param name="obj">The object instance.</param>
        /// <param name="propertyName">The property name.</param>
        /// <returns><c>true</c> if the property was found; otherwise, <c>false</c>.</returns>
        public static bool TryGetProperty(out object result, object obj, string propertyName)
        {
            result = null;
            // Any failure, including a null obj, an ambiguous name or an exception from the
            // getter, gives false instead of an exception.
            try
            {
                var property = obj.GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (property == null)
                {
                    return false;
                }
                result = property.GetValue(obj);
                return true;
            }
            catch
            {
                // A false return cannot tell a missing property apart from a getter that threw.
                return false;
            }
        }

        /// <summary>
        /// Tries to get the value of a field.
        /// </summary>
        /// <param name="result">The field value.</param>
        /// <param name="obj">The object instance.</param>
        /// <param name="fieldName">The field name.</param>
        /// <returns><c>true</c> if the field was found; otherwise, <c>false</c>.</returns>
        public static bool TryGetField(out object result, object obj, string fieldName)
        {
            result = null;
            try
            {
                // A null obj lands in the catch below and gives false.
                var field = obj.GetType().GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (field == null)
                {
                    return false;
                }
                result = field.GetValue(obj);
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region Enums

        /// <summary>
        /// Tries to get an enum value by its type and value name.
        /// </summary>
        /// <param name="result">The parsed enum value.</param>
        /// <param name="enumTypeName">The enum type name.</param>
        /// <param name="enumValueName">The enum value name.</param>
        /// <returns><c>true</c> if the enum value was found; otherwise, <c>false</c>.</returns>
        public static bool TryGetEnumValue(out Enum result, string enumTypeName, string enumValueName)
        {
            result = null;
            try
            {
                // The same assembly-qualified naming rule as for static methods applies to the
                // enum type name.
                var enumType = Type.GetType(enumTypeName);
                if (enumType == null || !enumType.IsEnum)
                {
                    return false;
                }
                // Enum.Parse is case-sensitive here and also accepts numeric strings and
                // comma-separated flag names, so "2" parses even when no member has that value.
                result = (Enum)Enum.Parse(enumType, enumValueName);
                return true;
            }
            catch
            {
                // Unknown value names, null or empty input all end up as false.
                return false;
            }
        }

        #endregion
    }
}
