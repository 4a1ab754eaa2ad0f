namespace GalmeRen.Service.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.8.1.0")]
    internal sealed partial class AssemblyName : global::System.Configuration.ApplicationSettingsBase {
        
        private static AssemblyName defaultInstance = ((AssemblyName)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new AssemblyName())));
        
        public static AssemblyName Default {
            get {
                return defaultInstance;
            }
        }
    }
}
