namespace IxleRen.OWS
{
    internal class SR
    {
        internal static System.Globalization.CultureInfo Culture
        {
            // Both properties share one static field, so setting the culture here changes it for
            // every caller.
            set { SR.Keys.Culture = value; }
            get { return SR.Keys.Culture; }
        }
        internal static string ErrorFileType { get { return SR.Keys.GetString(SR.Keys.ErrorFileType); } }
        internal static string ErrorLoadStreamRessource(string res, int id) { return SR.Keys.GetString(SR.Keys.ErrorLoadStreamRessource, new object[] { res, id }); }
        internal static string ParamIsNullOrEmpty(string paramName) { return SR.Keys.GetString(SR.Keys.ParamIsNullOrEmpty, new object[] { paramName }); }

        public SR()
        {
        }

        internal class Keys
        {
            internal const string ErrorFileType = "ErrorFileType";
            internal const string ErrorLoadStreamRessource = "ErrorLoadStreamRessource";
            internal const string ParamIsNullOrEmpty = "ParamIsNullOrEmpty";

            /// <summary>
            /// Resources are looked up by the full name of SR, so the embedded resource file must
            /// carry that name.
            /// </summary>
            private static System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager(typeof(SR));
            /// <summary>
            /// Null means the lookup uses the current UI culture of the calling thread.
            /// </summary>
            private static System.Globalization.CultureInfo _culture = null;

            internal static System.Globalization.CultureInfo Culture
            {
                set { _culture = value; }
                get { return _culture; }
            }

            internal static string GetString(string key)
            {
                return resourceManager.GetString(key, _culture);
            }

            internal static string GetString(string key, object[] args)
            {
                // The stored text is a composite format string: {0} takes the first argument, {1}
                // the second. If the key is not found the lookup yields null and string.Format
                // throws ArgumentNullException.
                return string.Format(resourceManager.GetString(key, _culture), args);
            }

            public Keys()
            {
            }
        }
    }
}
