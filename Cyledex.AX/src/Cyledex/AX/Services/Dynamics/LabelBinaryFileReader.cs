using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using System.Resources;
using Cyledex.AX.Services.Contracts.Dynamics.Metadata;

namespace Cyledex.AX.Services.Dynamics
{
    /// <summary>
    /// Reads the labels of a compiled label file (a resources library) from its embedded resources,
    /// without loading the library.
    /// </summary>
    internal sealed class LabelBinaryFileReader : ILabelBinaryFileReader
    {
        public bool TryRead(string filePath, string labelFileId, out LabelEntry[] entries)
        {
            entries = null;
            try
            {
                using (var pe = new PEReader(File.OpenRead(filePath)))
                {
                    MetadataReader metadata = pe.GetMetadataReader();
                    foreach (ManifestResourceHandle handle in metadata.ManifestResources)
                    {
                        ManifestResource resource = metadata.GetManifestResource(handle);
                        if (!metadata.GetString(resource.Name).StartsWith(labelFileId, StringComparison.OrdinalIgnoreCase))
                            continue;
                        // Only a resource embedded in this file can be read.
                        if (!resource.Implementation.IsNil)
                            return false;
                        PEMemoryBlock resources = pe.GetSectionData(pe.PEHeaders.CorHeader.ResourcesDirectory.RelativeVirtualAddress);
                        BlobReader reader = resources.GetReader((int)resource.Offset, resources.Length - (int)resource.Offset);
                        var labels = new List<LabelEntry>();
                        using (var resourceReader = new ResourceReader(new MemoryStream(reader.ReadBytes(reader.ReadInt32()))))
                            foreach (DictionaryEntry entry in resourceReader)
                                labels.Add(new LabelEntry(entry.Key.ToString(), entry.Value.ToString()));
                        entries = labels.ToArray();
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            // No resource of the label file: the file holds no labels.
            entries = Array.Empty<LabelEntry>();
            return true;
        }
    }
}
