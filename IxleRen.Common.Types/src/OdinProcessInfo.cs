/*
 * Models a process and its document list for XML exchange. Scalar properties become attributes of
 * a process element. Documents becomes a docs element holding one doc element per entry, and that
 * element name comes from XmlArrayItem. HoldTime and Priority clamp on every write, including
 * writes XmlSerializer makes while reading, so oversized values in incoming XML are capped rather
 * than rejected.
 */
using System;
using System.Xml.Serialization;

namespace IxleRen.Common.Types {
  [System.SerializableAttribute()]
  [XmlRootAttribute("process")]
  public sealed class OdinProcessInfo {
    private OdinProcessDocumentInfo[] fDocuments;

    [XmlAttribute("id")]
    public string Id {
      get;
      set;
    }

    [XmlAttribute("bundlename")]
    public string BundleName {
      get;
      set;
    }

    [XmlAttribute("requestref")]
    public string RequestRef {
      get;
      set;
    }

    [XmlAttribute("bundleoid")]
    public string BundleOId {
      get;
      set;
    }

    [XmlAttribute("doccount")]
    public int BundleDocCount {
      get;
      set;
    }

    [XmlAttribute("systemname")]
    public string SystemOId {
      get;
      set;
    }

    [XmlAttribute("type")]
    public string Type {
      get;
      set;
    }

    [XmlAttribute("title")]
    public string Title {
      get;
      set;
    }

    [XmlAttribute("createby")]
    public string CreateBy {
      get;
      set;
    }

    [XmlAttribute("createat")]
    public DateTime CreateAt {
      get;
      set;
    }

    private UInt16 _holdTime;

    [XmlAttribute("holdtime")]
    public UInt16 HoldTime {
      get {
        return _holdTime;
      }

      set {
        // Values above 999 are capped, so setting 1500 stores 999; an attribute value beyond the
        // UInt16 range fails parsing before it reaches this setter.
        if (value > 999) {
          _holdTime = 999;
        } else {
        _holdTime = value;
      }
      }
    }

    private UInt16 _priority;

    [XmlAttribute("priority")]
    public UInt16 Priority {
      get {
        return (this._priority);
      }

      set {
        if (value > 9999) {
          this._priority = 9999;
        } else {
          this._priority = value;
        }
      }
    }

    [XmlAttribute("filtername")]
    public string FilterName {
      get;
      set;
    }

    [XmlAttribute("requestid")]
    public long RequestId {
      get;
      set;
    }

    [XmlAttribute("correspondenceid")]
    public long CorrespondenceId {
      get;
      set;
    }

    [XmlAttribute("channeloid")]
    public string ChannelOid {
      get;
      set;
    }

    [XmlAttribute("channelname")]
    public string ChannelName {
      get;
      set;
    }

    [XmlAttribute("printcommunicationid")]
    public long PrintCommunicationId {
      get;
      set;
    }

    /// <summary>
    /// With IsNullable false, a null Documents array is simply not written. BundleDocCount is not
    /// kept in step with the array length by this class.
    /// </summary>
    [XmlArray("docs", IsNullable = false)]
    [XmlArrayItem("doc", Type = typeof(OdinProcessDocumentInfo))]
    public OdinProcessDocumentInfo[] Documents {
      get {
        return this.fDocuments;
      }
      set {
        this.fDocuments = value;
      }
    }

    /// <summary>
    /// Priority starts at 255 through the clamping setter and stays there when the priority
    /// attribute is absent on read.
    /// </summary>
    public OdinProcessInfo() {
      // kind of default value
      this.Priority = 255;
    }
  }
}
