using System;
using System.IO;
using System.Reflection;
using Automation.Common.Configuration;

namespace Automation.Common
{
    /// <summary>
    /// Product-wide helpers: the folder the library runs from, the product's name, title and
    /// version (from the assembly's attributes), and the product and certificate types (from the
    /// product settings file beside the assembly).
    /// </summary>
    public static class Routines
    {
        public enum ProductTypes
        {
            AutomationDirector,
            AutomationAgent,
            AddAgent,
            ContentDirector,
            ADC,
            DataStore,
            BULK_DEPLOY,
            LSA
        }

        public enum CertificateTypes
        {
            Guard,
            Scheduler
        }

        private static readonly Assembly ProductAssembly = typeof(Routines).Assembly;

        public static string ProductVersion
        {
            get
            {
                var attr = (AssemblyFileVersionAttribute)Attribute.GetCustomAttribute(ProductAssembly, typeof(AssemblyFileVersionAttribute));
                return attr != null ? attr.Version : ProductAssembly.GetName().Version.ToString();
            }
        }

        /// <summary>
        /// The folder of the library's own file, without a trailing separator. CodeBase is used so
        /// that a shadow copy (test runners) still answers the folder the library was loaded from.
        /// </summary>
        public static string GetApplicationPath()
        {
            return Path.GetDirectoryName(new Uri(ProductAssembly.CodeBase).LocalPath);
        }

        /// <summary>
        /// The product name (AssemblyProduct); with withCompanyName the company (AssemblyCompany)
        /// comes first, separated by a space.
        /// </summary>
        public static string GetProductName(bool withCompanyName)
        {
            var product = (AssemblyProductAttribute)Attribute.GetCustomAttribute(ProductAssembly, typeof(AssemblyProductAttribute));
            var company = (AssemblyCompanyAttribute)Attribute.GetCustomAttribute(ProductAssembly, typeof(AssemblyCompanyAttribute));
            string name = product != null ? product.Product : ProductAssembly.GetName().Name;
            if (withCompanyName && company != null && company.Company.Length > 0) name = company.Company + " " + name;
            return name;
        }

        public static string GetProductTitle()
        {
            var title = (AssemblyTitleAttribute)Attribute.GetCustomAttribute(ProductAssembly, typeof(AssemblyTitleAttribute));
            return title != null ? title.Title : ProductAssembly.GetName().Name;
        }

        /// <summary>
        /// Read from the settings file on every call; a missing or unknown value gives the first
        /// member.
        /// </summary>
        public static ProductTypes GetProductType()
        {
            ProductTypes type;
            Enum.TryParse(ProductConfiguration.GetProductSetting("ProductType"), out type);
            return type;
        }

        public static CertificateTypes GetCertificateType()
        {
            CertificateTypes type;
            Enum.TryParse(ProductConfiguration.GetProductSetting("CertificateType"), out type);
            return type;
        }

        /// <summary>
        /// A path under the application folder comes back relative to it (C:\App\Tasks\x.tsk gives
        /// Tasks\x.tsk); any other path comes back unchanged.
        /// </summary>
        public static string ConvertToRelativePath(string path)
        {
            string appPath = GetApplicationPath();
            if (!string.IsNullOrEmpty(path) && path.Length > appPath.Length && path.StartsWith(appPath, StringComparison.OrdinalIgnoreCase)
                && (path[appPath.Length] == '\\' || path[appPath.Length] == '/'))
                return path.Substring(appPath.Length + 1);
            return path;
        }

        /// <summary>
        /// The extensions of the product's task files, lower case with the leading dot.
        /// </summary>
        public static string[] GetProductExensions()
        {
            return new string[] { EnvironmentVariables.EXT_TASKFILE, ".xaml", ".xamlx", ".xls", ".xlsx", ".uis", Constants.FILE_EXT_SDSCH, Constants.FILE_EXT_ALERTINFO };
        }
    }
}
