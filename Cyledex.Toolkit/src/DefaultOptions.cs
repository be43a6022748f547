/// <summary>
/// Options whose constructors, with or without a profile passed to the base, register two fixed
/// pairs of resource strings through qok().qpe after base construction.
/// </summary>
internal sealed class DefaultOptions : OptionsBase
{
    public DefaultOptions()
    {
        AddDefaults();
    }

    public DefaultOptions(ColorProfileHolder profile)
        : base(profile)
    {
        AddDefaults();
    }

    private void AddDefaults()
    {
        qok().qpe(ResourceStrings2.GetString(1197374040), ResourceStrings2.GetString(1197374036));
        qok().qpe(ResourceStrings2.GetString(1197374374), ResourceStrings2.GetString(1197374399));
    }

    internal sealed class DefaultOption : OptionsBase.OptionItem
    {
        public DefaultOption()
        {
        }
    }
}
