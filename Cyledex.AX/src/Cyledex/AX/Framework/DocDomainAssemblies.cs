using Cyledex.AX.Framework.Collections;

namespace Cyledex.AX.Framework
{
    /// <summary>
    /// Contains detailed information about the assemblies in a specific AX domain.
    /// </summary>
    public sealed class DocDomainAssemblies
    {
        private readonly string domainName;
        private readonly DocReadOnlyCollection<DocAssemblyInfo> assemblies;
        private readonly string error;

        /// <summary>
        /// Internal so only framework code builds these; the instance is immutable after
        /// construction and any of the three values may be passed as null.
        /// </summary>
        internal DocDomainAssemblies(string domainName, DocReadOnlyCollection<DocAssemblyInfo> assemblies, string error)
        {
            this.domainName = domainName;
            // Stored as given; when Error is set the list may be empty or null, so callers should
            // check Error first.
            this.assemblies = assemblies;
            this.error = error;
        }

        /// <summary>
        /// The name of the AX domain.
        /// </summary>
        public string DomainName
        {
            get { return this.domainName; }
        }

        /// <summary>
        /// The list of assemblies in the specified AX domain.
        /// </summary>
        public DocReadOnlyCollection<DocAssemblyInfo> Assemblies
        {
            get { return this.assemblies; }
        }

        /// <summary>
        /// If an error was encountered while acquiring the list of assemblies, this holds the error message.
        /// </summary>
        public string Error
        {
            get { return this.error; }
        }
    }
}
