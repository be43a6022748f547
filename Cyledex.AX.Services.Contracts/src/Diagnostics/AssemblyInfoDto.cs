/*
 * Describes one loaded assembly as a serializable record whose init-only properties can be set
 * only in an object initializer. Name and FullName start as empty strings, while Version and
 * Location may stay null.
 */
#pragma warning disable CS1591

#nullable enable

using System;

namespace Cyledex.AX.Services.Contracts.Diagnostics
{
    [Serializable]
    internal sealed class AssemblyInfoDto
    {
        public string Name
        {
            get;
            init;
        } = string.Empty;

        public string FullName
        {
            get;
            init;
        } = string.Empty;

        public string? Version
        {
            get;
            init;
        }

        public string? Location
        {
            get;
            init;
        }

        public bool IsLoaded
        {
            get;
            init;
        }

        public bool IsFrameworkAssembly
        {
            get;
            init;
        }
    }
}
