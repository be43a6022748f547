internal static class PresetFactory
{
    /// <summary>
    /// Caches the preset returned by GetPreset; separate presets from the Create methods are never
    /// cached.
    /// </summary>
    private static ServiceLocator preset;

    /// <summary>
    /// The shared default is left alignment with Mode.Default, created on first use and then
    /// reused.
    /// </summary>
    public static ServiceLocator GetPreset()
    {
        if (preset == null)
        {
            preset = CreateKind0Mode3();
        }

        return preset;
    }

    /// <summary>
    /// Each Kind number picks an alignment, 0 Left, 1 Center and 2 Right; each Mode number picks a
    /// mode, 0 Top, 1 Center, 2 Bottom and 3 Default.
    /// </summary>
    public static ServiceLocator CreateKind0Mode3()
    {
        ServiceLocator locator = new ServiceLocator();
        locator.SetProvider(Alignment2.Left);
        locator.SetFactory(Mode.Default);
        return locator;
    }

    public static ServiceLocator CreateKind0Mode0()
    {
        ServiceLocator locator = new ServiceLocator();
        locator.SetProvider(Alignment2.Left);
        locator.SetFactory(Mode.Top);
        return locator;
    }

    public static ServiceLocator CreateKind0Mode1()
    {
        ServiceLocator locator = new ServiceLocator();
        locator.SetProvider(Alignment2.Left);
        locator.SetFactory(Mode.Center);
        return locator;
    }

    public static ServiceLocator CreateKind0Mode2()
    {
        ServiceLocator locator = new ServiceLocator();
        locator.SetProvider(Alignment2.Left);
        locator.SetFactory(Mode.Bottom);
        return locator;
    }

    public static ServiceLocator CreateKind1Mode3()
    {
        ServiceLocator locator = new ServiceLocator();
        locator.SetProvider(Alignment2.Center);
        locator.SetFactory(Mode.Default);
        return locator;
    }

    public static ServiceLocator CreateKind1Mode0()
    {
        ServiceLocator locator = new ServiceLocator();
        locator.SetProvider(Alignment2.Center);
        locator.SetFactory(Mode.Top);
        return locator;
    }

    public static ServiceLocator CreateKind1Mode1()
    {
        ServiceLocator locator = new ServiceLocator();
        locator.SetProvider(Alignment2.Center);
        locator.SetFactory(Mode.Center);
        return locator;
    }

    public static ServiceLocator CreateKind1Mode2()
    {
        ServiceLocator locator = new ServiceLocator();
        locator.SetProvider(Alignment2.Center);
        locator.SetFactory(Mode.Bottom);
        return locator;
    }

    public static ServiceLocator CreateKind2Mode3()
    {
        ServiceLocator locator = new ServiceLocator();
        locator.SetProvider(Alignment2.Right);
        locator.SetFactory(Mode.Default);
        return locator;
    }

    public static ServiceLocator CreateKind2Mode0()
    {
        ServiceLocator locator = new ServiceLocator();
        locator.SetProvider(Alignment2.Right);
        locator.SetFactory(Mode.Top);
        return locator;
    }

    public static ServiceLocator CreateKind2Mode1()
    {
        ServiceLocator locator = new ServiceLocator();
        locator.SetProvider(Alignment2.Right);
        locator.SetFactory(Mode.Center);
        return locator;
    }

    public static ServiceLocator CreateKind2Mode2()
    {
        ServiceLocator locator = new ServiceLocator();
        locator.SetProvider(Alignment2.Right);
        locator.SetFactory(Mode.Bottom);
        return locator;
    }
}
