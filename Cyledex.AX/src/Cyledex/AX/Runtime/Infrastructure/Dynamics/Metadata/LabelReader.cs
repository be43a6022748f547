/*
 * Loads the labels of one label file for one model, either from a plain-text label file under the
 * model's metadata folder or from a compiled resources assembly under the module's folder. Both
 * sources turn each entry into a DocLabel through CreateLabel. Both readers throw when the
 * metadata directory itself is missing. When the model folder or the file is absent, they return
 * false with a null list, so a caller can try one source and fall back to the other.
 */
using System.Collections.Generic;
using System.IO;
using Cyledex.AX.CompositionRoot;
using Cyledex.AX.Dynamics.Metadata.Model;
using Cyledex.AX.ResourceFiles.Localization;
using Cyledex.AX.Services.Contracts.Dynamics.Metadata;

namespace Cyledex.AX.Runtime.Infrastructure.Dynamics.Metadata
{
    internal sealed class LabelReader
    {
        private static ILabelBinaryFileReader GetLabelBinaryFileReader()
        {
            return Bootstrapper.GetService<ILabelBinaryFileReader>();
        }

        public static bool TryReadFromLabelFile(string metadataDirectory, DocModel model, DocLabelFile labelFile, out List<DocLabel> labels)
        {
            labels = null;
            if (!Directory.Exists(metadataDirectory))
            {
                throw new DirectoryNotFoundException(string.Format(Messages.DocLabelFileReaderMetadataDirectoryDoesNotExist, metadataDirectory));
            }

            // Text labels live under
            // <metadata>/<module>/<model>/AxLabelFile/LabelResources/<language>/<content file>;
            // the model folder is checked first so its absence returns false before the file
            // check.
            string path = Path.Combine(metadataDirectory, model.Module, model.Name);
            if (!Directory.Exists(path))
            {
                return false;
            }

            path = Path.Combine(path, "AxLabelFile/LabelResources", labelFile.Language, labelFile.LabelContentFileName);
            if (!File.Exists(path))
            {
                return false;
            }

            labels = new List<DocLabel>();
            using (StreamReader reader = new StreamReader(path))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string trimmedLine = line.Trim();
                    if (string.IsNullOrEmpty(trimmedLine))
                    {
                        continue;
                    }

                    // A line starting with ';' is the description of the label added just before
                    // it, so it has to follow that label's key=value line.
                    if (trimmedLine.StartsWith(";"))
                    {
                        labels[labels.Count - 1].Description = trimmedLine.Substring(1).Trim().Replace("\\r\\n", "\r\n").Replace("\\n", "\r\n");
                        continue;
                    }

                    // Splitting into at most two parts keeps any later '=' in the value:
                    // 'Greeting=a=b' gives key 'Greeting' and value 'a=b'. Lines with no '=' are
                    // skipped.
                    string[] parts = trimmedLine.Split(new[] { '=' }, 2);
                    if (parts.Length == 2)
                    {
                        string key = parts[0].Trim();
                        // The literal backslash-r-backslash-n is replaced before the literal
                        // backslash-n; in the other order the backslash-n inside it would be
                        // converted first and leave a stray backslash-r.
                        string value = parts[1].Trim().Replace("\\r\\n", "\r\n").Replace("\\n", "\r\n");
                        DocLabel label = CreateLabel(model, labelFile, new LabelEntry(key, value));
                        labels.Add(label);
                    }
                }
            }

            return true;
        }

        public static bool TryReadFromResources(string metadataDirectory, DocModel model, DocLabelFile labelFile, out List<DocLabel> labels)
        {
            labels = null;
            if (!Directory.Exists(metadataDirectory))
            {
                throw new DirectoryNotFoundException(string.Format(Messages.DocLabelFileReaderMetadataDirectoryDoesNotExist, metadataDirectory));
            }

            string path = Path.Combine(metadataDirectory, model.Module);
            if (!Directory.Exists(path))
            {
                return false;
            }

            // Compiled labels sit at <metadata>/<module>/Resources/<language>/<label file
            // id>.resources.dll; unlike the text path, the model name is not part of it.
            path = Path.Combine(path, "Resources", labelFile.Language, labelFile.LabelFileId + ".resources.dll");
            if (!File.Exists(path))
            {
                return false;
            }

            LabelEntry[] entries;
            if (!GetLabelBinaryFileReader().TryRead(path, labelFile.LabelFileId, out entries))
            {
                return false;
            }

            labels = new List<DocLabel>();
            foreach (LabelEntry entry in entries)
            {
                DocLabel label = CreateLabel(model, labelFile, entry);
                labels.Add(label);
            }

            return true;
        }

        private static DocLabel CreateLabel(DocModel model, DocLabelFile labelFile, LabelEntry entry)
        {
            // Labels built from either source get a null description here, and only the text
            // reader fills it in afterwards.
            return new DocLabel(model.Module, model.Name, labelFile.LabelContentFileName, labelFile.LabelFileId, labelFile.Language, entry.Key, entry.Value, null);
        }
    }
}
