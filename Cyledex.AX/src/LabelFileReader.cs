/*
 * Loads one label file's localized labels into DocLabel records, from either its plain-text source
 * (TryReadLabelFile) or its compiled resource assembly (ReadLabelBinaryFile). Both methods throw
 * only when the metadata root is missing. Both return false when the expected folder or file is
 * absent, so a caller can try one form and fall back to the other.
 */
using Cyledex.AX.Dynamics.Metadata.Model;
using Cyledex.AX.ResourceFiles.Localization;
using ICSharpCode.Decompiler;
using ICSharpCode.Decompiler.Metadata;
using ICSharpCode.Decompiler.TypeSystem;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection.PortableExecutable;
using System.Resources;

internal sealed class LabelFileReader
{
	public static bool TryReadLabelFile(string metadataDirectoryPath, DocModel model, DocLabelFile f, out List<DocLabel> labels)
	{
		labels = null;
		if (!Directory.Exists(metadataDirectoryPath))
		{
			throw new DirectoryNotFoundException(string.Format(Messages.DocLabelFileReaderMetadataDirectoryDoesNotExist, metadataDirectoryPath));
		}

		// The text source lives at
		// root/Module/Name/AxLabelFile/LabelResources/Language/LabelContentFileName, and a missing
		// model folder counts as not found rather than as an error.
		var labelSourcePath = Path.Combine(metadataDirectoryPath, model.Module, model.Name);
		if (!Directory.Exists(labelSourcePath))
		{
			return false;
		}

		labelSourcePath = Path.Combine(labelSourcePath, "AxLabelFile/LabelResources");
        labelSourcePath = Path.Combine(labelSourcePath, f.Language);
		labelSourcePath = Path.Combine(labelSourcePath, f.LabelContentFileName);

		if (!File.Exists(labelSourcePath))
		{
			return false;
		}

		labels = new List<DocLabel>();
		using (StreamReader sr = new StreamReader(labelSourcePath))
		{
			string line;
			while ((line = sr.ReadLine()) != null)
			{
				string localLine = line.Trim();
				if (!string.IsNullOrEmpty(localLine))
				{
					// A ';' line is the description of the label added just before it, so it must
					// follow an id=value line; a later ';' line replaces an earlier one.
					if (localLine.StartsWith(";"))
					{
						labels[labels.Count - 1].Description = localLine.Substring(1).Trim().
							Replace("\\r\\n", "\r\n").Replace("\\n", "\r\n");
					}
					else
					{
						// A split limit of 2 keeps any further '=' in the value, so "Greeting=a=b"
						// gives id "Greeting" and value "a=b"; lines with no '=' are skipped.
						string[] idValuePair = localLine.Split(new char[] { '=' }, 2);
						if (idValuePair.Length == 2)
						{
                            string id = idValuePair[0].Trim();
							// The "\r\n" escape is replaced before "\n", because the other order
							// would convert the "\n" inside it and leave a literal backslash-r
							// before the line break.
							string val = idValuePair[1].Trim().Replace("\\r\\n", "\r\n").Replace("\\n", "\r\n");
							labels.Add(new DocLabel(model.Module, model.Name, f.LabelContentFileName, f.LabelFileId, f.Language, id, val, null));
						}
					}
				}
			}
			return true;
		}
	}

	public static bool ReadLabelBinaryFile(string metadataDirectoryPath, DocModel model, DocLabelFile f, out List<DocLabel> labels)
	{
		labels = null;
		if (!Directory.Exists(metadataDirectoryPath))
		{
            throw new DirectoryNotFoundException(string.Format(Messages.DocLabelFileReaderMetadataDirectoryDoesNotExist, metadataDirectoryPath));
		}

		var labelSourcePath = Path.Combine(metadataDirectoryPath, model.Module);
		if (!Directory.Exists(labelSourcePath))
		{
			return false;
		}

		labelSourcePath = Path.Combine(labelSourcePath, "Resources");
		labelSourcePath = Path.Combine(labelSourcePath, f.Language);
		// Unlike the text form, this path ignores the model name:
		// root/Module/Resources/Language/LabelFileId.resources.dll.
		labelSourcePath = Path.Combine(labelSourcePath, f.LabelFileId + ".resources.dll");

		if (!File.Exists(labelSourcePath))
		{
			return false;
		}

		// From here labels is non-null, so a false from the catch may come with an empty or partly
		// filled list.
		labels = new List<DocLabel>();
		try
		{
			UniversalAssemblyResolver resolver = new UniversalAssemblyResolver(labelSourcePath, false, null);

			var peModule = new PEFile(labelSourcePath, PEStreamOptions.PrefetchEntireImage);
			new DecompilerTypeSystem(peModule, resolver, new DecompilerSettings());

			foreach (var res in peModule.Resources)
			{
				// Only the first resource whose name starts with LabelFileId, ignoring case, is
				// read; the loop stops after it, or at once if it is not embedded.
				if (res != null && res.Name.StartsWith(f.LabelFileId, StringComparison.OrdinalIgnoreCase))
				{
					if (res.ResourceType != ResourceType.Embedded)
					{
						break;
					}

					using (Stream resStream = res.TryOpenStream())
					{
						if (resStream != null)
						{
							using (var rr = new ResourceReader(resStream))
							{
								foreach (System.Collections.DictionaryEntry entry in rr)
								{
									var id = entry.Key.ToString();
									var val = entry.Value.ToString();
									labels.Add(new DocLabel(model.Module, model.Name, f.LabelContentFileName, f.LabelFileId, f.Language, id, val, null));
								}
							}
						} 
					}
					break;
				}
			}
		}
		catch (Exception)
		{
			return false;
		}

		return true;
	}
}
