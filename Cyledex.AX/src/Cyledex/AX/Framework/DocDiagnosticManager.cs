using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cyledex.AX.CompositionRoot;
using Cyledex.AX.Framework.Collections;
using Cyledex.AX.Services.Contracts.Diagnostics;
using Cyledex.AX.Services.Diagnostics;

namespace Cyledex.AX.Framework
{
    /// <summary>
    /// Provides a series of information that can be used by Cyledex AX diagnostics, support, and advanced users.
    /// </summary>
    public class DocDiagnosticManager
    {
        /// <summary>
        /// Reads from the isolated host application domain and returns a descriptor for each assembly unit in the domain. The methods calls are combined in a single
        /// remote invocation which makes it also faster compared to the individual methods.
        /// </summary>
        /// <returns>A report for each assembly unit, source or binary, existing in the host domain.</returns>
        public static DocReadOnlyCollection<DocDomainAssemblies> GetLoadedAssembliesReport()
        {
            // The local domain's report always comes first in the list, ahead of any domains
            // returned by the gateway.
            var allInfo = new List<DocDomainAssemblies>
            {
                ToAssemblyReport(GetCurrentDomainAssemblies())
            };

            // The gateway call fetches every host domain's assemblies in one request. Select runs
            // lazily, so each result is mapped only when AddRange enumerates it.
            var externalInfo = Bootstrapper
                .GetService<DiagnosticsServiceGateway>()
                .GetDomainAssemblies()
                .Select(ToAssemblyReport);

            allInfo.AddRange(externalInfo);

            // The list is wrapped so callers get a read-only view.
            return new DocReadOnlyCollection<DocDomainAssemblies>(allInfo);
        }

        /// <summary>
        /// Retrieves all Cyledex referenced (internal and external) assemblies from the isolated host domain info (GetLoadedAssembliesReport) and they way they were loaded into the CLR (shared copy into AX 2012 Components folder, ILMerge, NuGet, etc).
        /// </summary>
        /// <returns>Returns the display names of the host Cyledex referenced assemblies. (Example: Newtonsoft.Json 11.0.0, etc).</returns>
        [System.Obsolete("This method reports the host domain only and is obsolete. Use DocDiagnosticManager.GetLoadedAssembliesReport() instead.")]
        public static DocReadOnlyCollection<string> GetExternalComponentsVersions()
        { 
            // Keeps only loaded assemblies that are not framework assemblies, and only from the
            // local domain, not from the host domains reported by GetLoadedAssembliesReport.
            IEnumerable<DocAssemblyInfo> externalAssemblies = Enumerable.Where(CurrentDomainAssembliesLoaded(), dai => !dai.IsFrameworkAssembly);
            IEnumerable<string> componentsVersion = Enumerable.Select(externalAssemblies, dai => dai.ToString());
            return (new DocReadOnlyCollection<string>(componentsVersion.ToList()));
        }

        /// <summary>
        /// Retrieves all Cyledex referenced (internal and external) assemblies from the isolated host domain info (GetLoadedAssembliesReport) and they way they were loaded into the CLR (shared copy into AX 2012 Components folder, ILMerge, NuGet, etc).
        /// </summary>
        /// <returns>Returns the display names of the host Cyledex referenced assemblies. (Example: Newtonsoft.Json 11.0.0, etc).</returns>
        [System.Obsolete("This method reports the host domain only and is obsolete. Use DocDiagnosticManager.GetLoadedAssembliesReport() instead.")]
        public static DocReadOnlyCollection<string> GetIndirectComponentsVersions()   
        { 
            // Returns exactly the same list as GetExternalComponentsVersions.
            return GetExternalComponentsVersions();
        }

        /// <summary>
        /// Retrieves all Cyledex referenced (internal and external) assemblies from the isolated host domain info (GetLoadedAssembliesReport).
        /// </summary>
        /// <returns>Returns the display name of all referenced Cyledex assemblies. (Example: Cyledex.AX.Services.SSRS 16.1.0.0, etc).</returns>
        [System.Obsolete("This method reports the host domain only and is obsolete. Use DocDiagnosticManager.GetLoadedAssembliesReport() instead.")]
        public static DocReadOnlyCollection<string> GetAllReferencedAssemblies()
        {
            // This lists the compile-time references of the executing assembly, not assemblies
            // that are actually loaded, so an entry may never have been loaded.
            AssemblyName[] referencedAssemblies = AssemblyHelper.GetExecutingAssembly().GetReferencedAssemblies();
            // Each entry reads as "Name - Version", which differs from the
            // DocAssemblyInfo.ToString text used by the other methods.
            IEnumerable<string> referencedAssembliesDisplay = referencedAssemblies.Select(an => string.Format("{0} - {1}", an.Name, an.Version));
            return (new DocReadOnlyCollection<string>(referencedAssembliesDisplay.ToList()));
        }

        /// <summary>
        /// Retrieves all assemblies loaded inside the isolated host application domain.
        /// </summary>
        /// <returns>Returns the names of all loaded assemblies inside the isolated host application domain. (Example: Npgsql 13.2.7,  Cyledex.PKI.API.DLL 1.1.1.50059, etc).</returns>
        [System.Obsolete("This method reports the host domain only and is obsolete. Use DocDiagnosticManager.GetLoadedAssembliesReport() instead.")]
        public static DocReadOnlyCollection<string> GetAllLoadedAssemblies()
        {
            IEnumerable<DocAssemblyInfo> externalAssemblies = CurrentDomainAssembliesLoaded();
            IEnumerable<string> componentsVersion = externalAssemblies.Select(dai => dai.ToString());

            return (new DocReadOnlyCollection<string>(componentsVersion.ToList()));
        }

        private static DomainAssembliesDto GetCurrentDomainAssemblies()
        {
            return DomainAssemblyReader.Read();
        }

        private static DocDomainAssemblies ToAssemblyReport(DomainAssembliesDto dto)
        {
            // Null text fields become empty strings, so report consumers never see null names,
            // versions or locations. ToList reads the data once, before it is wrapped.
            var assemblies = dto.Assemblies.Select(
                    assembly => new DocAssemblyInfo(assembly.Name ?? string.Empty, assembly.FullName ?? string.Empty,
                        assembly.Version ?? string.Empty, assembly.Location ?? string.Empty, assembly.IsLoaded, assembly.IsFrameworkAssembly))
                .ToList();

            // A null domain name or error is also turned into an empty string, so an empty Error
            // means no error was reported.
            return new DocDomainAssemblies(dto.DomainName ?? string.Empty,
                new DocReadOnlyCollection<DocAssemblyInfo>(assemblies), dto.Error ?? string.Empty);
        }

        private static IEnumerable<DocAssemblyInfo> CurrentDomainAssembliesLoaded()
        {
            // Entries whose IsLoaded is false are dropped. The result is lazy, so the domain is
            // read once per call to this method.
            return ToAssemblyReport(GetCurrentDomainAssemblies()).Assemblies.Where(dai => dai.IsLoaded);
        }
    }

    /// <summary>
    /// Represents a length.
    /// </summary>
    public struct DocDocumentLength
    {
        /// <summary>
        /// Every length is stored in points only; each From* method scales its input into points
        /// and each To* method scales back, so 1 in = 72 pt and 1 mm = 72 / 25.4 ≈ 2.8346 pt.
        /// </summary>
        private readonly double _points;

        private DocDocumentLength(double points) => _points = points;

        /// <summary>
        /// Gets the length in points.
        /// </summary>
        public double Points
        {
            get
            {
                return _points;
            }
        }

        /// <summary>
        /// Converts between different length units.
        /// </summary>
        /// <param name="sourceValueUnit">The unit of the value being converted.</param>
        /// <param name="sourceValue">The value to convert.</param>
        /// <param name="targetValueUnit">The required unit.</param>
        /// <returns>The converted length.</returns>
        public static double Convert(DocDocumentLengthUnit sourceValueUnit, double sourceValue, DocDocumentLengthUnit targetValueUnit)
        {
            var length = DocDocumentLength.FromPoints(0d);
            // An unknown source unit matches no case and leaves length at zero points, so the
            // result is 0 for any target.
            switch (sourceValueUnit)
            {
                case DocDocumentLengthUnit.Millimeter:
                    length = DocDocumentLength.FromMillimeters(sourceValue);
                    break;
                case DocDocumentLengthUnit.Centimeter:
                    length = DocDocumentLength.FromCentimeters(sourceValue);
                    break;
                case DocDocumentLengthUnit.Inch:
                    length = DocDocumentLength.FromInches(sourceValue);
                    break;
                case DocDocumentLengthUnit.Point:
                    length = DocDocumentLength.FromPoints(sourceValue);
                    break;
                // Convert has no resolution parameter, so pixel input is read at the default 96
                // per inch: 96 px gives 72 pt, which is 1 in or 25.4 mm.
                case DocDocumentLengthUnit.Pixel:
                    length = DocDocumentLength.FromPixels(sourceValue);
                    break;
            }

            var val = 0d;
            // An unknown target unit also matches no case and returns 0, which cannot be told
            // apart from a real zero length.
            switch (targetValueUnit)
            {
                case DocDocumentLengthUnit.Millimeter:
                    val = length.ToMillimeters();
                    break;
                case DocDocumentLengthUnit.Centimeter:
                    val = length.ToCentimeters();
                    break;
                case DocDocumentLengthUnit.Inch:
                    val = length.ToInches();
                    break;
                case DocDocumentLengthUnit.Point:
                    val = length.ToPoints();
                    break;
                // Pixel output also uses 96 per inch: 1 in (72 pt) gives 96 px.
                case DocDocumentLengthUnit.Pixel:
                    val = length.ToPixels();
                    break;
            }

            return val;
        }

        /// <summary>
        /// Initializes a new DocDocumentLength instance with the specified amount of millimeters.
        /// </summary>
        /// <param name="value">Value in millimeters.</param>
        /// <returns>A DocDocumentLength instance.</returns>
        public static DocDocumentLength FromMillimeters(double value) => new DocDocumentLength(value * (72 / 25.4));

        /// <summary>
        /// Initializes a new DocDocumentLength instance with the specified amount of centimeters.
        /// </summary>
        /// <param name="value">Value in centimeters.</param>
        /// <returns>A DocDocumentLength instance.</returns>
        public static DocDocumentLength FromCentimeters(double value) => new DocDocumentLength(value * (72 / 2.54));

        /// <summary>
        /// Initializes a new DocDocumentLength instance with the specified amount of inches.
        /// </summary>
        /// <param name="value">Value in inches.</param>
        /// <returns>A DocDocumentLength instance.</returns>
        public static DocDocumentLength FromInches(double value) => new DocDocumentLength(value * 72d);

        /// <summary>
        /// Initializes a new DocDocumentLength instance with the specified amount of points.
        /// </summary>
        /// <param name="value">Value in points.</param>
        /// <returns>A DocDocumentLength instance.</returns>
        public static DocDocumentLength FromPoints(double value) => new DocDocumentLength(value);

        /// <summary>
        /// Initializes a new DocDocumentLength instance with the specified amount of pixels.
        /// </summary>
        /// <param name="value">Value in pixels.</param>
        /// <param name="resolution">The resolution of the pixels.</param>
        /// <returns>A DocDocumentLength instance.</returns>
        public static DocDocumentLength FromPixels(double value, double resolution = 96d) => new DocDocumentLength(value * 72d / resolution);

        /// <summary>
        /// Converts the length to millimeters.
        /// </summary>
        /// <returns>Returns the length in millimeters.</returns>
        public double ToMillimeters() => _points / (72 / 25.4);

        /// <summary>
        /// Converts the length to centimeters.
        /// </summary>
        /// <returns>Returns the length in centimeters.</returns>
        public double ToCentimeters() => _points / (72 / 2.54);

        /// <summary>
        /// Converts the length to inches.
        /// </summary>
        /// <returns>Returns the length in inches.</returns>
        public double ToInches() => _points / 72 ;

        /// <summary>
        /// Converts the length to points.
        /// </summary>
        /// <returns>Returns the length in points.</returns>
        public double ToPoints() => _points;

        /// <summary>
        /// Converts the length to pixels.
        /// </summary>
        /// <param name="resolution">The resolution of the pixels.</param>
        /// <returns>Returns the length in pixels.</returns>
        public double ToPixels(double resolution = 96d) => _points * resolution / 72;

        /// <summary>
        /// Converts the length to the selected unit.
        /// </summary>
        /// <param name="unit">Required unit.</param>
        /// <param name="resolution">The resolution used for converting between inches and pixels.</param>
        public double ToUnitOfMeasure(DocDocumentLengthUnit unit, double resolution = 96d)
        {
            // Only the pixel case uses the resolution; the other units ignore it.
            switch (unit)
            {
                case DocDocumentLengthUnit.Millimeter:
                    return this.ToMillimeters();
                case DocDocumentLengthUnit.Centimeter:
                    return this.ToCentimeters();
                case DocDocumentLengthUnit.Inch:
                    return this.ToInches();
                case DocDocumentLengthUnit.Point:
                    return this.ToPoints();
                case DocDocumentLengthUnit.Pixel:
                    return this.ToPixels(resolution);
            }
            // Reached only for a value outside the listed units, giving the same 0 that Convert
            // gives.
            return 0d;
        }

        /// <summary>
        /// Returns a pt unit measurement string representation of the DocDocumentLength.
        /// </summary>
        /// <returns>Text representation of the length.</returns>
        public override string ToString() => _points.ToString(System.Globalization.CultureInfo.InvariantCulture) + " pt";

        /// <summary>
        /// Implicit conversion from integer.
        /// </summary>
        public static implicit operator DocDocumentLength(int value) => new DocDocumentLength(value);

        /// <summary>
        /// Implicit conversion from float.
        /// </summary>
        public static implicit operator DocDocumentLength(float value) => new DocDocumentLength(value);

        /// <summary>
        /// Implicit conversion from double.
        /// </summary>
        public static implicit operator DocDocumentLength(double value) => new DocDocumentLength(value);

        /// <summary>
        /// == Operator.
        /// </summary>
        public static bool operator ==(DocDocumentLength length1, DocDocumentLength length2) => length1._points == length2._points;

        /// <summary>
        /// != Operator.
        /// </summary>
        public static bool operator !=(DocDocumentLength length1, DocDocumentLength length2) => !(length1 == length2);

        /// <summary>
        /// &lt; Operator.
        /// </summary>
        public static bool operator <(DocDocumentLength length1, DocDocumentLength length2) => length1._points < length2._points;

        /// <summary>
        /// &lt;= Operator.
        /// </summary>
        public static bool operator <=(DocDocumentLength length1, DocDocumentLength length2) => length1._points <= length2._points;

        /// <summary>
        /// &gt; Operator.
        /// </summary>
        public static bool operator >(DocDocumentLength length1, DocDocumentLength length2) => length1._points > length2._points;

        /// <summary>
        /// &gt;= Operator.
        /// </summary>
        public static bool operator >=(DocDocumentLength length1, DocDocumentLength length2) => length1._points >= length2._points;

        /// <summary>
        /// Overridden. Compares the lengths in points.
        /// </summary>
        public override bool Equals(object obj) => obj is DocDocumentLength && _points.Equals(((DocDocumentLength)obj)._points);

        /// <summary>
        /// Overridden. Calls the double.GetHashCode().
        /// </summary>
        public override int GetHashCode() => _points.GetHashCode();

        /// <summary>
        /// + Operator.
        /// </summary>
        public static DocDocumentLength operator +(DocDocumentLength length1, DocDocumentLength length2) => new DocDocumentLength(length1._points + length2._points);

        /// <summary>
        /// - Operator.
        /// </summary>
        public static DocDocumentLength operator -(DocDocumentLength length1, DocDocumentLength length2) => new DocDocumentLength(length1._points - length2._points);

        /// <summary>
        /// * Operator.
        /// </summary>
        public static DocDocumentLength operator *(DocDocumentLength length1, double value) => new DocDocumentLength(length1._points * value);

        /// <summary>
        /// / Operator.
        /// </summary>
        public static DocDocumentLength operator /(DocDocumentLength length1, double value) => new DocDocumentLength(length1._points / value);

        /// <summary>
        /// / Operator.
        /// </summary>
        public static double operator /(DocDocumentLength length1, DocDocumentLength length2) => length1._points / length2.Points;

        /// <summary>
        /// - Operator.
        /// </summary>
        public static DocDocumentLength operator -(DocDocumentLength length1) => new DocDocumentLength(-length1._points);
    }
}
