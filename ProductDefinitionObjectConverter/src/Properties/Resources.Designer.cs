namespace ProductDefinitionObjectConverter.Properties {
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
                    resourceMan = new global::System.Resources.ResourceManager("ProductDefinitionObjectConverter.Properties.Resources", typeof(Resources).Assembly);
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
        
        internal static string MSG_CONVERT_CONTENTWIZARD {
            get {
                return ResourceManager.GetString("MSG_CONVERT_CONTENTWIZARD", resourceCulture);
            }
        }
        
        internal static string MSG_NO_LONGER_INVALID_CONTENTWIZARD {
            get {
                return ResourceManager.GetString("MSG_NO_LONGER_INVALID_CONTENTWIZARD", resourceCulture);
            }
        }
        
        internal static string MSG_UNEXPECTED_ERROR_LOADING {
            get {
                return ResourceManager.GetString("MSG_UNEXPECTED_ERROR_LOADING", resourceCulture);
            }
        }
        
        internal static string MSG_UNEXPECTED_ERROR_WRITING_CONDITION {
            get {
                return ResourceManager.GetString("MSG_UNEXPECTED_ERROR_WRITING_CONDITION", resourceCulture);
            }
        }
        
        internal static string MSG_UNEXPECTED_ERROR_WRITING_XML {
            get {
                return ResourceManager.GetString("MSG_UNEXPECTED_ERROR_WRITING_XML", resourceCulture);
            }
        }
        
        internal static string MSG_UNSUPPORTED_VERSION {
            get {
                return ResourceManager.GetString("MSG_UNSUPPORTED_VERSION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   The XSLT that turns textblock XML into its HTML preview.
        /// </summary>
        internal static byte[] XMLtoHTML {
            get {
                object obj = ResourceManager.GetObject("XMLtoHTML", resourceCulture);
                return ((byte[])(obj));
            }
        }
    }
}
