/*
 * Declares an attribute that tags code elements with one LicenseFeature, Basic unless another is
 * given. It also declares License, which reads licence XML through CreateFromXml, SplitXml and two
 * XPath helpers in the same way CalvetroLicense does. License differs in three respects: it
 * carries no data-contract attributes or session id, it requires an expiredate element, and it
 * maps unrecognized feature names to Basic.
 */
using System;
using System.Xml;
using System.Collections.Generic;

namespace IxleRen.Common.Types
{
    /// <summary>
    /// AllowMultiple false permits at most one instance per element.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class AssignedLicenseFeatureAttribute : Attribute
    {
        /// <summary>
        /// The public field and the Feature property read and write the same storage.
        /// </summary>
        public LicenseFeature fFeature;

        public AssignedLicenseFeatureAttribute()
        {
            fFeature = LicenseFeature.Basic;
        }
        
        public AssignedLicenseFeatureAttribute(LicenseFeature feature)
        {
            fFeature = feature;
        }

        public LicenseFeature Feature
        {
            get { return fFeature; }
            set { fFeature = value; }
        }
    }

    public class License
    {
        public string[] Product { get; set; }
        public string Domain { get; set; }
        public string Host { get; set; }
        public int Port { get; set; }
        public string[] OS { get; set; }
        public string[] LicenseId { get; set; }
        public DateTime ExpireDate { get; set; }
        public int MaxAdminUsers { get; set; }
        public int MaxClientUsers { get; set; }
        public LicenseFeature[] Features { get; set; }

        public static License CreateFromXml(string licenseXml)
        {
            // Null or empty text throws ArgumentNullException, and the resolver is cleared so
            // loading fetches no external DTDs or entities.
            if (string.IsNullOrEmpty(licenseXml))
                throw new ArgumentNullException("licenseXml");

            XmlDocument xd = new XmlDocument();
            xd.XmlResolver = null;
            xd.LoadXml(licenseXml);
            return SplitXml(xd);
        }

        private static License SplitXml(XmlDocument xmlDocument)
        {
            License licence = new License();

            licence.Product = GetMultiNodeText(xmlDocument, "//licences/product", string.Empty).ToArray();
            licence.Domain = GetSingleNodeText(xmlDocument, "//licences/domain", string.Empty);
            licence.Host = GetSingleNodeText(xmlDocument, "//licences/host", string.Empty);
            // Throws when host and domain are both missing or empty.
            if ((licence.Domain.Length + licence.Host.Length) == 0)
                throw new System.IO.InvalidDataException("Either Host or Domain must be given");
            
            // A missing port gives 0, and non-numeric text throws FormatException.
            licence.Port = Convert.ToInt32(GetSingleNodeText(xmlDocument, "//licences/port", "0"));
            licence.OS = GetMultiNodeText(xmlDocument, "//licences/os", string.Empty).ToArray();
            licence.LicenseId = GetMultiNodeText(xmlDocument, "//licences/lsid", string.Empty).ToArray();
            // Here the default is empty, so a missing or empty expiredate makes
            // XmlConvert.ToDateTime throw FormatException; text that is present must match
            // yyyy-MM-dd exactly.
            licence.ExpireDate = XmlConvert.ToDateTime(GetSingleNodeText(xmlDocument, "//licences/expiredate", string.Empty), "yyyy-MM-dd");
            licence.MaxAdminUsers = Convert.ToInt32(GetSingleNodeText(xmlDocument, "//licences/mo_admin", "0"));
            licence.MaxClientUsers = Convert.ToInt32(GetSingleNodeText(xmlDocument, "//licences/mo_client", "0"));
            var licenseTextFromNodes = GetMultiNodeText(xmlDocument, "//licences/modusmodule", string.Empty);
            // Features stays null when no modusmodule element exists.
            if (licenseTextFromNodes.Count > 0)
            {
                LicenseFeature[] features = new LicenseFeature[licenseTextFromNodes.Count];

                int itm = 0;
                foreach (string feature in licenseTextFromNodes)
                {
                    features[itm] = StringToLicenseFeature(feature);
                    itm++;
                }
                licence.Features = features;
            }

            return licence;
        }

        /// <summary>
        /// Empty node text is returned as is; the default covers only a missing node.
        /// </summary>
        private static string GetSingleNodeText(XmlDocument xmlDoc, string xpath, string defaultValue)
        {
            XmlNode xn;

            xn = xmlDoc.SelectSingleNode(xpath);
            if (xn != null)
            {
                return xn.InnerText;
            }
            return defaultValue;
        }

        /// <summary>
        /// Returns one entry per matching node, with defaultValue replacing empty text; no matches
        /// give an empty list.
        /// </summary>
        private static List<string> GetMultiNodeText(XmlDocument xmlDoc, string xpath, string defaultValue)
        {
            XmlNodeList xns = xmlDoc.SelectNodes(xpath);
            var returnValue = new List<string>();

            if (xns != null)
            {
                foreach (XmlNode xn in xns)
                {
                    if (xn != null && !string.IsNullOrEmpty(xn.InnerText))
                    {
                        returnValue.Add(xn.InnerText);
                    }
                    else
                    {
                        returnValue.Add(defaultValue);
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Matching is case-sensitive and anything unrecognized maps to Basic, so "object
        /// versioning", "Odin" or an empty entry all count as Basic.
        /// </summary>
        private static LicenseFeature StringToLicenseFeature(string featureStr)
        {
            LicenseFeature feature = LicenseFeature.Basic;

            switch (featureStr)
            {
                case "calvetro basic": feature = LicenseFeature.Basic;
                    break;
                case "xdata": feature = LicenseFeature.Xdata;
                    break;
                case "odin": feature = LicenseFeature.Odin;
                    break;
            }

            return feature;
        }
    }
}
