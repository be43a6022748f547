/// <summary>
/// Wraps descriptorSource in a new Descriptor, adds it to the collector, and returns that same
/// instance as the artifact.
/// </summary>
internal sealed class PageCacheLoader : ParseResult
{
	public PageCacheLoader(IFormatReader reader, Collector collector, ColorProfileHolder colorProfiles)
		: base(reader, collector, colorProfiles)
	{
	}

	internal override Artifact CreateArtifact()
	{
		Collector collector = (Collector)(object)collectorSource;
		Descriptor descriptor = new Descriptor(descriptorSource);
		// The collector and the caller receive the same Descriptor object.
		collector.Add(descriptor);
		return descriptor;
	}
}
