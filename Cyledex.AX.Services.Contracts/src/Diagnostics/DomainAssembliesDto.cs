/*
 * Groups the assembly records of one application domain under its name, with an optional error
 * text. Assemblies starts as an empty array rather than null.
 */
#pragma warning disable CS1591

#nullable enable

using System;

namespace Cyledex.AX.Services.Contracts.Diagnostics
{
    [Serializable]
    internal sealed class DomainAssembliesDto
    {
        public string DomainName
        {
            get;
            init;
        } = string.Empty;

        public AssemblyInfoDto[] Assemblies
        {
            get;
            init;
        } = Array.Empty<AssemblyInfoDto>();

        public string? Error
        {
            get;
            init;
        }
    }
}
