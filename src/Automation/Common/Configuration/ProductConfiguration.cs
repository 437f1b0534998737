using System;
using System.IO;
using System.Xml;

namespace Automation.Common.Configuration
{
    /// <summary>
    /// The product's components, each with its own element in the settings file.
    /// </summary>
    public enum ProductComponents
    {
        Configurator
    }

    /// <summary>
    /// Reads the product settings: ProductSettings.xml beside the library. The root element
    /// carries the product and certificate types as attributes; under it each component has an
    /// element, holding section elements, holding key elements whose attributes are the values:
    /// &lt;ProductSettings ProductType=".." CertificateType=".."&gt;&lt;Configurator&gt;&lt;Settings&gt;&lt;HotKeys DefaultHotKey1=".." /&gt;
    /// The file is read on every call, so a change takes effect at once.
    /// </summary>
    public static class ProductConfiguration
    {
        internal const string SettingsFileName = "ProductSettings.xml";

        /// <summary>
        /// The value of name under component/section/key, or Constants.NotFound when the file, an
        /// element or the value is missing or the file cannot be read.
        /// </summary>
        public static string GetValue(ProductComponents component, string section, string key, string name)
        {
            XmlElement element = LoadSettings();
            foreach (string elementName in new string[] { component.ToString(), section, key })
            {
                if (element == null) break;
                element = element[elementName];
            }
            return Attribute(element, name);
        }

        /// <summary>
        /// A product-wide setting: an attribute of the root element, or Constants.NotFound.
        /// </summary>
        internal static string GetProductSetting(string name)
        {
            return Attribute(LoadSettings(), name);
        }

        private static string Attribute(XmlElement element, string name)
        {
            if (element == null || string.IsNullOrEmpty(name)) return Constants.NotFound;
            XmlAttribute attribute = element.Attributes[name];
            return attribute == null ? Constants.NotFound : attribute.Value;
        }

        private static XmlElement LoadSettings()
        {
            try
            {
                string path = Path.Combine(Routines.GetApplicationPath(), SettingsFileName);
                if (!File.Exists(path)) return null;
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                return doc.DocumentElement;
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.EventWatcher, Log.LogTypes.Error, "Unable to read the product settings.", string.Empty, ex);
                return null;
            }
        }
    }
}
