using System.Collections.Generic;
using System.IO;

internal sealed class DocumentReaderRegistry
{
	private readonly List<IFormatReader> _priorities = new List<IFormatReader>();

	private DocumentReaderRegistry()
	{
		_priorities.Add(new PrimaryFormatReader());
		_priorities.Add(new SecondaryFormatReader());
	}

	public static DocumentReaderRegistry Create()
	{
		return new DocumentReaderRegistry();
	}

	/// <summary>
	/// Tries each reader in order from the start of the stream; the first non-null result wins, and
	/// null means no reader accepted it.
	/// </summary>
	public ParseResult Read(Stream stream, ColorProfileHolder colorProfile)
	{
		BufferedStreamReader reader = new BufferedStreamReader(stream);
		foreach (IFormatReader formatReader in _priorities)
		{
			// Each reader must see the data from the beginning, whatever the previous one
			// consumed.
			reader.Rewind();
			ParseResult result = formatReader.TryRead(reader, colorProfile);
			if (result != null)
				return result;
		}

		return null;
	}

	public ParseResult Read(string filePath, ColorProfileHolder colorProfile)
	{
		using (Stream stream = File.OpenRead(filePath))
		{
			return Read(stream, colorProfile);
		}
	}
}

// Moved here from LayoutContracts.cs: the reader interface of this registry (PDFsharp's image
// importer, copied); it and its readers (PageCacheLoader, ResultFactory) stay out of the build.
internal interface IFormatReader
{
    ParseResult CreateElement(BufferedStreamReader reader, ColorProfileHolder profile);
    FormatStyle CreateStyle(StyleDefinition definition);
}
