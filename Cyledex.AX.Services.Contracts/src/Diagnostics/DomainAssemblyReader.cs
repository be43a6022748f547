using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cyledex.AX.Services.Contracts.Documents;

namespace Cyledex.AX.Services.Contracts.Diagnostics;

/// <summary>
///     Reads the assemblies of the current AppDomain into an
///     <see cref="DomainAssembliesDto" /> for the diagnostics services.
/// </summary>
internal static class DomainAssemblyReader
{
    /// <summary>
    /// Builds one entry per simple name, compared case-insensitively, sorted by name so the output
    /// order does not depend on load order.
    /// </summary>
    public static DomainAssembliesDto Read()
    {
        var domain = AppDomain.CurrentDomain;

        // Report loaded assemblies ahead of reflection-only ones, so an assembly that appears
        // in both sets is described once, with its real version and load location.
        var byName = new Dictionary<string, AssemblyInfoDto>(StringComparer.OrdinalIgnoreCase);
        // Later duplicates of the same simple name overwrite earlier ones, so only the last loaded
        // assembly with that name is kept.
        foreach (var assembly in domain.GetAssemblies())
            byName[NameOf(assembly)] = Describe(assembly, isLoaded: true);

        // Yields an empty array when the domain cannot list reflection-only assemblies, so this
        // loop never fails the whole report.
        foreach (var assembly in ReflectionOnly(domain))
        {
            var name = NameOf(assembly);
            // A loaded entry always wins over a reflection-only entry with the same name.
            if (!byName.ContainsKey(name))
                byName[name] = Describe(assembly, isLoaded: false);
        }

        return new DomainAssembliesDto
        {
            DomainName = DomainName(domain),
            Assemblies = byName.Values
                .OrderBy(a => a.Name, StringComparer.OrdinalIgnoreCase)
                .ToArray()
        };
    }

    /// <summary>
    ///     The application name of the domain. The friendly name is used only when no
    ///     application name is set.
    /// </summary>
    private static string DomainName(AppDomain domain)
    {
        // Any failure reading the setup information yields null, which falls back to the friendly
        // name below.
        var applicationName = TryGet(() => domain.SetupInformation.ApplicationName);
        return string.IsNullOrWhiteSpace(applicationName) ? domain.FriendlyName : applicationName;
    }

    private static Assembly[] ReflectionOnly(AppDomain domain) =>
        TryGet(domain.ReflectionOnlyGetAssemblies) ?? Array.Empty<Assembly>();

    /// <summary>
    ///     Builds the DTO for one assembly, reading each member best-effort: a partial entry
    ///     beats losing the entry entirely.
    /// </summary>
    private static AssemblyInfoDto Describe(Assembly assembly, bool isLoaded) =>
        new AssemblyInfoDto
        {
            Name = NameOf(assembly),
            FullName = TryGet(() => assembly.FullName) ?? string.Empty,
            Version = VersionOf(assembly, isLoaded),
            Location = LocationOf(assembly),
            IsLoaded = isLoaded,
            IsFrameworkAssembly = TryGet(() => assembly.GlobalAssemblyCache)
        };

    /// <summary>
    ///     The assembly's simple name.
    /// </summary>
    private static string NameOf(Assembly assembly) => TryGet(() => assembly.GetName().Name) ?? string.Empty;

    /// <summary>
    ///     Version of a loaded assembly as read by <see cref="AssemblyVersionReader" />.
    ///     Reflection-only assemblies report the assembly version.
    /// </summary>
    private static string? VersionOf(Assembly assembly, bool isLoaded) =>
        isLoaded
            ? AssemblyVersionReader.Read(() => assembly)
            : TryGet(() => assembly.GetName().Version?.ToString());

    /// <summary>
    ///     Dynamic assemblies throw on <see cref="Assembly.Location" />, so they get null.
    /// </summary>
    private static string? LocationOf(Assembly assembly) =>
        TryGet(() => assembly.IsDynamic) ? null : TryGet(() => assembly.Location);

    /// <summary>
    /// Swallows every exception and returns default: null for references, false for bool. A failed
    /// IsDynamic read therefore counts as not dynamic.
    /// </summary>
    private static T? TryGet<T>(Func<T> read)
    {
        try
        {
            return read();
        }
        catch (Exception)
        {
            return default;
        }
    }
}
