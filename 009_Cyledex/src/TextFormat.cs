/// <summary>
/// Holder for a provider and a factory, both null until set. The static creators return instances
/// supplied by PresetFactory rather than building their own.
/// </summary>
internal sealed class ServiceLocator
{
    private Alignment2 provider;
    private Mode factory;

    public Alignment2 GetProvider()
    {
        return provider;
    }

    public void SetProvider(Alignment2 value)
    {
        provider = value;
    }

    public Mode GetFactory()
    {
        return factory;
    }

    public void SetFactory(Mode value)
    {
        factory = value;
    }

    public static ServiceLocator CreateDefault()
    {
        return PresetFactory.GetPreset();
    }

    public static ServiceLocator CreateAlternate()
    {
        return PresetFactory.CreateKind0Mode0();
    }

    public static ServiceLocator CreateSecondary()
    {
        return PresetFactory.CreateKind1Mode1();
    }

    public static ServiceLocator CreateTertiary()
    {
        return PresetFactory.CreateKind1Mode0();
    }

    public static ServiceLocator CreateQuaternary()
    {
        return PresetFactory.CreateKind1Mode2();
    }
}
