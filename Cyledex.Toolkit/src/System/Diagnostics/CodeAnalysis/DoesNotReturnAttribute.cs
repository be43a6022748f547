#if NETFRAMEWORK

using System.Diagnostics;

namespace System.Diagnostics.CodeAnalysis
{
  /// <summary>Applied to a method that will never return under any circumstance.</summary>
  [AttributeUsage(AttributeTargets.Method, Inherited = false)]
  [ExcludeFromCodeCoverage]
  [DebuggerNonUserCode]
  internal sealed class DoesNotReturnAttribute : Attribute
  {
    /// <summary>Initializes the <see cref="DoesNotReturnAttribute" /> class with the specified parameter value.</summary>
    public DoesNotReturnAttribute()
    {
    }
  }
}
#endif
