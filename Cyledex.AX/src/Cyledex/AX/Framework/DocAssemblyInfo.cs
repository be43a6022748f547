using System;

namespace Cyledex.AX.Framework
{
    /// <summary>
    /// Represents a wrapper class over the System.Reflection.Assembly type.
    /// </summary>
    public sealed class DocAssemblyInfo
    {
        private readonly string _name;
        private readonly string _fullName;
        private readonly string _version;
        private readonly string _location;
        private readonly bool _isLoaded;
        private readonly bool _isFrameworkAssembly;

        internal DocAssemblyInfo(string name, string fullName, string version, string location, bool isLoaded, bool isFrameworkAssembly)
        {
            _name = name;
            _fullName = fullName;
            _version = version;
            _location = location;
            _isLoaded = isLoaded;
            _isFrameworkAssembly = isFrameworkAssembly;
        }

        /// <summary>
        /// Gets the name of the assembly.
        /// </summary>
        public string Name => _name;

        /// <summary>
        /// Gets the fully qualified name of the assembly.
        /// </summary>
        public string FullName => _fullName;

        /// <summary>
        /// Gets the version of the assembly.
        /// </summary>
        public string Version => _version;

        /// <summary>
        /// Gets the location of the assembly.
        /// </summary>
        public string Location => _location;

        /// <summary>
        /// Gets the value indicating whether the assembly is loaded into the current AppDomain.
        /// </summary>
        public bool IsLoaded => _isLoaded;

        /// <summary>
        /// Gets the value indicating whether the assembly is a .NET framework assembly.
        /// </summary>
        public bool IsFrameworkAssembly => _isFrameworkAssembly;

        /// <inheritdoc />
        /// <summary>
        /// Returns a <see cref="T:System.String" /> that represents the current <see cref="T:System.Object" />.
        /// </summary>
        /// <returns>A <see cref="T:System.String" /> that represents the current <see cref="T:System.Object" />.</returns>
        public override string ToString()
        {
            return Name + " - " + Version + " - "  + FullName;
        }
    }
}
