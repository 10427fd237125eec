namespace Sapphire.Beltavan.Report.Datasets.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source=devpc.example;Initial Catalog=MultiOrgTest;User ID=sa")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        public string MultiOrgTestConnectionString {
            get {
                return ((string)(this["MultiOrgTestConnectionString"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source=devpc.example\\SQLEXPRESS;Initial Catalog=LordeFen;User ID=sa")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        public string LordeFenConnectionString {
            get {
                return ((string)(this["LordeFenConnectionString"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source=devpc.example\\sqlexpress;Initial Catalog=LordeFenWelvoNex;User ID=sa;Max Pool" +
            " Size=150")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        public string LordeFenWelvoNexConnectionString {
            get {
                return ((string)(this["LordeFenWelvoNexConnectionString"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source=devpc.example\\sqlexpress;Initial Catalog=LordeFenCalterioTest;User ID=sa;Max" +
            " Pool Size=150")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        public string LordeFenCalterioTestConnectionString {
            get {
                return ((string)(this["LordeFenCalterioTestConnectionString"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source=192.168.1.23;Initial Catalog=Lordefen;User ID=sa;Password=YOUR_PASSWORD;Max P" +
            "ool Size=150")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        public string LordefenConnectionString1 {
            get {
                return ((string)(this["LordefenConnectionString1"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source=dbserver.example;Initial Catalog=LordeFen;Persist Security Info=True;User ID=" +
            "DEVUser;Password=YOUR_PASSWORD")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        public string LordeFenConnectionString2 {
            get {
                return ((string)(this["LordeFenConnectionString2"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source=192.168.1.23;Initial Catalog=LordeFenCalterioTest;User ID=DEVuser;Passwor" +
            "d=YOUR_PASSWORD;Max Pool Size=150")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        public string LordeFenCalterioTestConnectionString1 {
            get {
                return ((string)(this["LordeFenCalterioTestConnectionString1"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source=192.168.1.23;Initial Catalog=LordeFen;User ID=DEVuser;Password=YOUR_PASSWORD" +
            ";Max Pool Size=150")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        public string LordeFenConnectionString3 {
            get {
                return ((string)(this["LordeFenConnectionString3"]));
            }
        }
    }
}
