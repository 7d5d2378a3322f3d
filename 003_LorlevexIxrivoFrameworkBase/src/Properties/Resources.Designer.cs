namespace Lorlevex.Ixrivo.Framework.Base.Properties {
    using System;
    
    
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
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Lorlevex.Ixrivo.Framework.Base.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to не определена.
        /// </summary>
        internal static string FrameworkBase_ParameterHelper_GetRuName_ParameterCategoryUndef {
            get {
                return ResourceManager.GetString("FrameworkBase_ParameterHelper_GetRuName_ParameterCategoryUndef", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to входной.
        /// </summary>
        internal static string FrameworkBase_ParameterHelper_GetRuName_ParameterCategoryIn {
            get {
                return ResourceManager.GetString("FrameworkBase_ParameterHelper_GetRuName_ParameterCategoryIn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to собственный.
        /// </summary>
        internal static string FrameworkBase_ParameterHelper_GetRuName_ParameterCategorySelf {
            get {
                return ResourceManager.GetString("FrameworkBase_ParameterHelper_GetRuName_ParameterCategorySelf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to выходной.
        /// </summary>
        internal static string FrameworkBase_ParameterHelper_GetRuName_ParameterCategoryOut {
            get {
                return ResourceManager.GetString("FrameworkBase_ParameterHelper_GetRuName_ParameterCategoryOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to критический.
        /// </summary>
        internal static string FrameworkBase_ParameterHelper_GetRuName_ParameterCategoryCrit {
            get {
                return ResourceManager.GetString("FrameworkBase_ParameterHelper_GetRuName_ParameterCategoryCrit", resourceCulture);
            }
        }
    }
}
