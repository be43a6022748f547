/*
 * Supplies this assembly's embedded license resource to callers of the initializer interface as a
 * byte array. The class derives from a marshal-by-reference base, so it can be called across
 * application domains.
 */
using System;
using System.IO;
using Cyledex.AX.Services.Contracts.Documents;
using Cyledex.IsolatedServices.CrossAppDomainDelegates;

namespace Cyledex.AX.Infrastructure.Documents
{
    internal sealed class AsposeConfigurator : InfiniteMarshalByRefObject, IAsposeInitializer
    {
        public byte[] GetLicenseBytes()
        {
            using (Stream licenseStream = typeof(AsposeConfigurator).Assembly.GetManifestResourceStream("Cyledex.AX.ResourceFiles.Aspose.Total.NET.lic")
                ?? throw new InvalidOperationException("Aspose registration failed. License resource 'Cyledex.AX.ResourceFiles.Aspose.Total.NET.lic' was not found in the host assembly."))
            using (MemoryStream memoryStream = new MemoryStream())
            {
                licenseStream.CopyTo(memoryStream);
                byte[] licenseBytes = memoryStream.ToArray();
                // An empty resource is rejected here, so a caller never receives a zero-length
                // license.
                if (licenseBytes.Length == 0)
                {
                    throw new InvalidOperationException("Aspose registration failed. License resource 'Cyledex.AX.ResourceFiles.Aspose.Total.NET.lic' is empty.");
                }

                return licenseBytes;
            }
        }
    }
}
