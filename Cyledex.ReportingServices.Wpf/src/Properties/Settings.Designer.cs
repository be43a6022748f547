namespace Cyledex.ReportingServices.Wpf.Properties
{
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
  internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
  {
    private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

    public static Settings Default
    {
      get
      {
        return defaultInstance;
      }
    }
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("")]
    [global::System.Configuration.UserScopedSetting()]
    public string LastHost
    {
      get
      {
        return ((string)(this["LastHost"]));
      }
      set
      {
        this["LastHost"] = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("0")]
    [global::System.Configuration.UserScopedSetting()]
    public int LastAuthenticationType {
      get {
        return ((int)(this["LastAuthenticationType"]));
      }
      set {
        this["LastAuthenticationType"] = value;
      }
    }
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("")]
    [global::System.Configuration.UserScopedSetting()]
    public string LastDrsUserName
    {
      get
      {
        return ((string)(this["LastDrsUserName"]));
      }
      set
      {
        this["LastDrsUserName"] = value;
      }
    }
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("")]
    [global::System.Configuration.UserScopedSetting()]
    public string LastDrsPassword
    {
      get
      {
        return ((string)(this["LastDrsPassword"]));
      }
      set
      {
        this["LastDrsPassword"] = value;
      }
    }
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("False")]
    [global::System.Configuration.UserScopedSetting()]
    public bool LastRememberDrsPassword {
      get {
        return ((bool)(this["LastRememberDrsPassword"]));
      }
      set {
        this["LastRememberDrsPassword"] = value;
      }
    }
  }
}
