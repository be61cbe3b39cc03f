namespace DataInputEditorObjectConverter.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    resourceMan = new global::System.Resources.ResourceManager("DataInputEditorObjectConverter.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string MSG_UNEXPECTED_ERROR_LOADING {
            get {
                return ResourceManager.GetString("MSG_UNEXPECTED_ERROR_LOADING", resourceCulture);
            }
        }
        
        internal static string ToolTip_array {
            get {
                return ResourceManager.GetString("ToolTip_array", resourceCulture);
            }
        }
        
        internal static string ToolTip_fieldset {
            get {
                return ResourceManager.GetString("ToolTip_fieldset", resourceCulture);
            }
        }
        
        internal static string ToolTip_record {
            get {
                return ResourceManager.GetString("ToolTip_record", resourceCulture);
            }
        }
    }
}
