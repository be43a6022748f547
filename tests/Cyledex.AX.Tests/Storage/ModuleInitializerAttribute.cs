namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// The compiler's module-initializer marker, which .NET Framework does not define.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
