/*
 * Parses licence XML text into a data-contract licence object and answers feature queries on it.
 * CreateFromXml loads the text into an XmlDocument and hands it to SplitXml. SplitXml reads each
 * element under the licences root by XPath through two helpers: one returns the first match's text
 * or a default, and the other returns one entry per matching element. Missing scalar elements fall
 * back to fixed defaults, feature names are mapped to LicenseFeature values, and the parser never
 * fills SessionId.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace IxleRen.Common.Types
{
    [DataContract]
    public class CalvetroLicense
    {
        [DataMember]
        public string SessionId { get; set; }
        [DataMember]
        public string[] Product { get; set; }
        [DataMember]
        public string Domain { get; set; }
        [DataMember]
        public string Host { get; set; }
        [DataMember]
        public int Port { get; set; }
        [DataMember]
        public string[] OS { get; set; }
        [DataMember]
        public string[] LicenseId { get; set; }
        [DataMember]
        public DateTime ExpireDate { get; set; }
        [DataMember]
        public int MaxAdminUsers { get; set; }
        [DataMember]
        public int MaxClientUsers { get; set; }
        [DataMember]
        public LicenseFeature[] Features { get; set; }

        /// <summary>
        /// Features stays null when the XML had no modusmodule element, so the null check makes
        /// that case answer false instead of throwing.
        /// </summary>
        public bool ContainsFeature(LicenseFeature feature)
        {
            if (Features != null && Array.IndexOf<LicenseFeature>(Features, feature) > -1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Null and empty text both raise ArgumentNullException, and malformed XML makes LoadXml
        /// throw before any field is read.
        /// </summary>
        public static CalvetroLicense CreateFromXml(string licenseXml)
        {
            if (string.IsNullOrEmpty(licenseXml))
                throw new ArgumentNullException("licenseXml");

            XmlDocument xd = new XmlDocument();
            // With no resolver, LoadXml fetches no external DTDs or entities referenced by the
            // text.
            xd.XmlResolver = null;
            xd.LoadXml(licenseXml);
            return SplitXml(xd);
        }

        private static CalvetroLicense SplitXml(XmlDocument xmlDocument)
        {
            CalvetroLicense licence = new CalvetroLicense();

            licence.Product = GetMultiNodeText(xmlDocument, "//licences/product", string.Empty).ToArray();
            licence.Domain = GetSingleNodeText(xmlDocument, "//licences/domain", string.Empty);
            licence.Host = GetSingleNodeText(xmlDocument, "//licences/host", string.Empty);
            // Both values default to empty, so this throws only when neither a non-empty host nor
            // a non-empty domain is present.
            if ((licence.Domain.Length + licence.Host.Length) == 0)
                throw new System.IO.InvalidDataException("Either Host or Domain must be given");
            // A missing port yields 0, and non-numeric text makes Convert.ToInt32 throw
            // FormatException.
            licence.Port = Convert.ToInt32(GetSingleNodeText(xmlDocument, "//licences/port", "0"));
            licence.OS = GetMultiNodeText(xmlDocument, "//licences/os", string.Empty).ToArray();
            licence.LicenseId = GetMultiNodeText(xmlDocument, "//licences/lsid", string.Empty).ToArray();
            string date = GetSingleNodeText(xmlDocument, "//licences/expiredate", "-1");
            // A missing expiredate reads as "-1" and is replaced by the fixed far-future date. Any
            // other text must match yyyy-MM-dd exactly or XmlConvert throws.
            licence.ExpireDate = XmlConvert.ToDateTime((String.Compare(date, "-1", true) == 0 ? "9999-12-31" : date), "yyyy-MM-dd") ;
            licence.MaxAdminUsers = Convert.ToInt32(GetSingleNodeText(xmlDocument, "//licences/mo_admin", "0"));
            licence.MaxClientUsers = Convert.ToInt32(GetSingleNodeText(xmlDocument, "//licences/mo_client", "0"));
            var licenseTextFromNodes = GetMultiNodeText(xmlDocument, "//licences/modusmodule", string.Empty);
            // Features is left null rather than empty when no modusmodule element exists.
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
        /// Returns the first match's InnerText even when it is empty; the default applies only when
        /// no node matches.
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
        /// Yields one entry per matching node in document order and substitutes defaultValue for
        /// empty text, so the list length equals the element count. No matches give an empty list.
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
        /// Matching is exact and case-sensitive: "odin" maps to Odin, but "Odin" or any unknown
        /// name maps to None.
        /// </summary>
        private static LicenseFeature StringToLicenseFeature(string featureStr)
        {
            LicenseFeature feature = LicenseFeature.None;

            switch (featureStr)
            {
                case "calvetro basic": feature = LicenseFeature.Basic;
                    break;
                case "xdata": feature = LicenseFeature.Xdata;
                    break;
                case "odin": feature = LicenseFeature.Odin;
                    break;
                case "object versioning": feature = LicenseFeature.ObjectVersioning;
                    break;
            }

            return feature;
        }
    }
}
