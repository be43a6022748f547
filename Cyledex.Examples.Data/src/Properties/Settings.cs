using System.Configuration;

namespace Cyledex.Examples.Data.Properties
{
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// The Northwind sample database the table adapters read. An application's config file can
        /// name another one under connectionStrings.
        /// </summary>
        [ApplicationScopedSetting]
        [SpecialSetting(SpecialSetting.ConnectionString)]
        [DefaultSettingValue("Host=localhost;Database=northwind;Username=northwind;Password=northwind")]
        public string NorthwindConnectionString
        {
            get { return (string)this["NorthwindConnectionString"]; }
        }
    }
}
