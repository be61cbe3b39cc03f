/*
 * Keeps the allowed channel list in memory and rewrites its XML after every change. The All child
 * holds colon-delimited default names, and the First child holds the first channel's name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace IxleRen.CCM
{
    public class XAllowedChannels : XElement
    {
        #region Properties

        private XElement XAll { get; set; }
        private XElement XFirst { get; set; }

        public IEnumerable<Channel> AllowedChannels { get { return _allowedChannels; } }

        #endregion

        #region Fields
        private List<Channel> _allowedChannels;
        #endregion

        #region Constructor

        public XAllowedChannels()
            : base(CcmNamespaces.Ccm + "AllowedChannels")
        {
            XAll = new XElement(CcmNamespaces.Ccm + "All");
            XFirst = new XElement(CcmNamespaces.Ccm + "First");
            Add(XAll, XFirst);
            _allowedChannels = new List<Channel>();
        }

        #endregion

        #region Methods

        public void RemoveAll(Predicate<Channel> match)
        {
            if (match == null)
            {
                throw new ArgumentNullException("match");
            }
            _allowedChannels.RemoveAll(match);
            UpdateXml();
        }

        public void Set(IEnumerable<Channel> newAllowedChannels)
        {
            // Copies the sequence into a new list, so later changes to the caller's collection
            // have no effect.
            _allowedChannels = new List<Channel>(newAllowedChannels);
            UpdateXml();
        }

        public void Clear()
        {
            _allowedChannels.Clear();
            UpdateXml();
        }

        private void UpdateXml()
        {
            // Leading and trailing colons enclose every name, so channels Email and Print give
            // ':Email:Print:' and an empty list gives '::'; a search for ':Print:' then matches
            // only the whole name.
            XAll.Value = ":" + string.Join(":", _allowedChannels.Select(channel => channel.DefaultName)) + ":";
            // An empty list leaves First as an empty string.
            XFirst.Value = _allowedChannels.Count == 0 ? string.Empty : _allowedChannels[0].DefaultName;
        }

        #endregion
    }
}
