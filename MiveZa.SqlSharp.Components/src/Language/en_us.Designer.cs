namespace MiveZa.SqlSharp.Components.Language
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;

    [DebuggerNonUserCode]
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class en_us
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal en_us()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (ReferenceEquals(resourceMan, null))
                {
                    var manager = new ResourceManager("MiveZa.SqlSharp.Components.Language.en-us", typeof(en_us).Assembly);
                    resourceMan = manager;
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string CheckUpdates_Version
        {
            get { return ResourceManager.GetString("CheckUpdates_Version", resourceCulture); }
        }

        internal static string ConnectServerFailed
        {
            get { return ResourceManager.GetString("ConnectServerFailed", resourceCulture); }
        }

        internal static string DataInCache
        {
            get { return ResourceManager.GetString("DataInCache", resourceCulture); }
        }

        internal static string LicenseTo
        {
            get { return ResourceManager.GetString("LicenseTo", resourceCulture); }
        }

        internal static string NoUpdates
        {
            get { return ResourceManager.GetString("NoUpdates", resourceCulture); }
        }

        internal static string OptionRequired
        {
            get { return ResourceManager.GetString("OptionRequired", resourceCulture); }
        }

        internal static string SelectDbInOE
        {
            get { return ResourceManager.GetString("SelectDbInOE", resourceCulture); }
        }

        internal static string SNExpired
        {
            get { return ResourceManager.GetString("SNExpired", resourceCulture); }
        }

        internal static string TrialExpired
        {
            get { return ResourceManager.GetString("TrialExpired", resourceCulture); }
        }

        internal static string TrialVersion
        {
            get { return ResourceManager.GetString("TrialVersion", resourceCulture); }
        }
    }
}
