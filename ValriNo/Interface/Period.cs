/*
 * XmlSerializer classes for a DASH Period element and the elements nested in it: adaptation sets,
 * their roles and representations, and the segment lists, initialization and segment URLs under
 * each representation. Deserializing XML whose root is Period fills the tree that DashManifest
 * walks. Each class is a plain pair of private field and public property, and the XML attributes
 * on each property set the element or attribute name it maps to. Numeric attributes that are
 * absent stay 0, and text that does not parse as the declared type makes deserialization fail.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace Interface
{
    /// <summary>
    /// XmlRoot makes Period the expected top-level element; the other classes here have no XmlRoot
    /// and appear only nested. AnonymousType keeps the type out of the schema as a named type.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute("Period")]
    [DesignerCategory("code")]
    public class Period
    {

        private AdaptationSet[] adaptationSetField;

        [System.Xml.Serialization.XmlElementAttribute("AdaptationSet")]
        public AdaptationSet[] AdaptationSet
        {
            get
            {
                return this.adaptationSetField;
            }
            set
            {
                this.adaptationSetField = value;
            }
        }
    }

    /// <summary>
    /// One AdaptationSet element: an optional Role, an optional SegmentList, the Representation
    /// children and three attributes.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [DesignerCategory("code")]
    public class AdaptationSet
    {

        private Role roleField;

        private SegmentList segmentListField;

        private AdaptationRepresentation[] representationField;

        private int idField;

        private string mimeTypeField;

        private bool subsegmentAlignmentField;

        /// <summary>
        /// Child element named Role; null when that element is absent.
        /// </summary>
        public Role Role
        {
            get
            {
                return this.roleField;
            }
            set
            {
                this.roleField = value;
            }
        }

        /// <summary>
        /// Set-level SegmentList, a different class from the RepresentationSegmentList each
        /// representation may carry; DashManifest reads only the latter.
        /// </summary>
        public SegmentList SegmentList
        {
            get
            {
                return this.segmentListField;
            }
            set
            {
                this.segmentListField = value;
            }
        }

        /// <summary>
        /// Each Representation child becomes one item of this array, in document order, with no
        /// wrapper element around them.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Representation")]
        public AdaptationRepresentation[] Representation
        {
            get
            {
                return this.representationField;
            }
            set
            {
                this.representationField = value;
            }
        }

        /// <summary>
        /// Read from the id attribute, which must parse as an int; the value stays 0 when the
        /// attribute is missing.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("id")]
        public int id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }

        /// <summary>
        /// The mimeType attribute as raw text; DashManifest only tests whether it starts with
        /// "video".
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("mimeType")]
        public string mimeType
        {
            get
            {
                return this.mimeTypeField;
            }
            set
            {
                this.mimeTypeField = value;
            }
        }

        /// <summary>
        /// Parsed as an XML Schema boolean, so "true", "false", "1" and "0" are accepted; an absent
        /// attribute means false.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("subsegmentAlignment")]
        public bool subsegmentAlignment
        {
            get
            {
                return this.subsegmentAlignmentField;
            }
            set
            {
                this.subsegmentAlignmentField = value;
            }
        }
    }

    /// <summary>
    /// Role child of an AdaptationSet with two string attributes, both null when absent.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [DesignerCategory("code")]
    public class Role
    {

        private string schemeIdUriField;

        private string valueField;

        [System.Xml.Serialization.XmlAttributeAttribute("schemeIdUri")]
        public string schemeIdUri
        {
            get
            {
                return this.schemeIdUriField;
            }
            set
            {
                this.schemeIdUriField = value;
            }
        }

        /// <summary>
        /// Inside the setter, value is the implicit setter argument, not this property, so the
        /// assignment stores the incoming string.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("value")]
        public string value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    /// <summary>
    /// SegmentList of an AdaptationSet: a SegmentTimeline of S entries plus startNumber and
    /// timescale attributes.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [DesignerCategory("code")]
    public class SegmentList
    {

        private S[] segmentTimelineField;

        private int startNumberField;

        private int timescaleField;

        /// <summary>
        /// XmlArrayItem treats the SegmentTimeline element as a wrapper whose S children become the
        /// array items. IsNullable = false means null items are skipped when writing rather than
        /// written as nil.
        /// </summary>
        [XmlArrayItemAttribute("S", IsNullable = false)]
        public S[] SegmentTimeline
        {
            get
            {
                return this.segmentTimelineField;
            }
            set
            {
                this.segmentTimelineField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("startNumber")]
        public int startNumber
        {
            get
            {
                return this.startNumberField;
            }
            set
            {
                this.startNumberField = value;
            }
        }

        /// <summary>
        /// Like startNumber, timescale is a plain int attribute that reads as 0 when missing.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("timescale")]
        public int timescale
        {
            get
            {
                return this.timescaleField;
            }
            set
            {
                this.timescaleField = value;
            }
        }
    }

    /// <summary>
    /// One S entry of a SegmentTimeline, holding only the d attribute.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [DesignerCategory("code")]
    public class S
    {

        private long dField;

        /// <summary>
        /// Declared long, so values beyond the int range parse; a missing d reads as 0.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("d")]
        public long d
        {
            get
            {
                return this.dField;
            }
            set
            {
                this.dField = value;
            }
        }
    }


    /// <summary>
    /// One Representation element: optional child elements for channel configuration, base URL and
    /// segment list, plus its attributes. Several optional int attributes are paired with a bool
    /// named after them plus Specified. XmlSerializer sets that flag when the attribute is present
    /// and checks it before writing the attribute.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [DesignerCategory("code")]
    public class AdaptationRepresentation
    {

        private AudioChannelConfiguration audioChannelConfigurationField;

        private string baseUrlField;

        private RepresentationSegmentList segmentListField;

        private int idField;

        private string codecsField;

        private int audioSamplingRateField;

        /// <summary>
        /// Tracks whether audioSamplingRate appeared, so an absent attribute can be told apart from
        /// a real 0.
        /// </summary>
        private bool audioSamplingRateFieldSpecified;

        private int startWithSapField;

        private long bandwidthField;

        private int widthField;

        private bool widthFieldSpecified;

        private int heightField;

        private bool heightFieldSpecified;

        private int maxPlayoutRateField;

        private bool maxPlayoutRateFieldSpecified;

        private int frameRateField;

        private bool frameRateFieldSpecified;

        public AudioChannelConfiguration AudioChannelConfiguration
        {
            get
            {
                return this.audioChannelConfigurationField;
            }
            set
            {
                this.audioChannelConfigurationField = value;
            }
        }

        /// <summary>
        /// Text of the BaseURL child element, which DashManifest passes on as the representation's
        /// base URL; null when missing.
        /// </summary>
        public string BaseURL
        {
            get
            {
                return this.baseUrlField;
            }
            set
            {
                this.baseUrlField = value;
            }
        }

        /// <summary>
        /// Representation-level segment list, the one DashManifest uses to build segment URLs.
        /// </summary>
        public RepresentationSegmentList SegmentList
        {
            get
            {
                return this.segmentListField;
            }
            set
            {
                this.segmentListField = value;
            }
        }

        /// <summary>
        /// Must parse as an int; DashManifest copies it into Representation.Id.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("id")]
        public int id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("codecs")]
        public string codecs
        {
            get
            {
                return this.codecsField;
            }
            set
            {
                this.codecsField = value;
            }
        }

        /// <summary>
        /// Unless audioSamplingRateSpecified is true, this value is not written on serialization,
        /// even when it is non-zero.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("audioSamplingRate")]
        public int audioSamplingRate
        {
            get
            {
                return this.audioSamplingRateField;
            }
            set
            {
                this.audioSamplingRateField = value;
            }
        }

        /// <summary>
        /// XmlIgnore keeps this flag out of the XML, and XmlSerializer pairs it with
        /// audioSamplingRate by its name.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool audioSamplingRateSpecified
        {
            get
            {
                return this.audioSamplingRateFieldSpecified;
            }
            set
            {
                this.audioSamplingRateFieldSpecified = value;
            }
        }

        /// <summary>
        /// startWithSAP has no Specified partner, so it is always written, as 0 when unset.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("startWithSAP")]
        public int startWithSAP
        {
            get
            {
                return this.startWithSapField;
            }
            set
            {
                this.startWithSapField = value;
            }
        }

        /// <summary>
        /// bandwidth is a long, so values above the int range are accepted; it also has no
        /// Specified flag.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("bandwidth")]
        public long bandwidth
        {
            get
            {
                return this.bandwidthField;
            }
            set
            {
                this.bandwidthField = value;
            }
        }

        /// <summary>
        /// width, height, maxPlayoutRate and frameRate each follow the same pattern as
        /// audioSamplingRate: the value plus an ignored Specified flag.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("width")]
        public int width
        {
            get
            {
                return this.widthField;
            }
            set
            {
                this.widthField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool widthSpecified
        {
            get
            {
                return this.widthFieldSpecified;
            }
            set
            {
                this.widthFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("height")]
        public int height
        {
            get
            {
                return this.heightField;
            }
            set
            {
                this.heightField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool heightSpecified
        {
            get
            {
                return this.heightFieldSpecified;
            }
            set
            {
                this.heightFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("maxPlayoutRate")]
        public int maxPlayoutRate
        {
            get
            {
                return this.maxPlayoutRateField;
            }
            set
            {
                this.maxPlayoutRateField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool maxPlayoutRateSpecified
        {
            get
            {
                return this.maxPlayoutRateFieldSpecified;
            }
            set
            {
                this.maxPlayoutRateFieldSpecified = value;
            }
        }

        /// <summary>
        /// frameRate is declared int, so a fractional value such as "30000/1001" or "29.97" fails
        /// to parse and stops deserialization.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("frameRate")]
        public int frameRate
        {
            get
            {
                return this.frameRateField;
            }
            set
            {
                this.frameRateField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool frameRateSpecified
        {
            get
            {
                return this.frameRateFieldSpecified;
            }
            set
            {
                this.frameRateFieldSpecified = value;
            }
        }
    }

    /// <summary>
    /// AudioChannelConfiguration child of a Representation: a scheme URI string and an int value.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [DesignerCategory("code")]
    public class AudioChannelConfiguration
    {

        private string schemeIdUriField;

        private int valueField;

        [System.Xml.Serialization.XmlAttributeAttribute("schemeIdUri")]
        public string schemeIdUri
        {
            get
            {
                return this.schemeIdUriField;
            }
            set
            {
                this.schemeIdUriField = value;
            }
        }

        /// <summary>
        /// value is declared int, so a non-numeric value attribute fails to parse and stops
        /// deserialization.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("value")]
        public int value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    /// <summary>
    /// Segment list of one Representation: an optional Initialization child and the SegmentURL
    /// children. DashManifest turns them into segment URLs, with the initialization URL first.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [DesignerCategory("code")]
    public class RepresentationSegmentList
    {

        private Initialization initializationField;

        private SegmentURL[] segmentUrlField;

        /// <summary>
        /// Null when the Initialization element is absent, which DashManifest checks with ?. before
        /// reading sourceURL.
        /// </summary>
        public Initialization Initialization
        {
            get
            {
                return this.initializationField;
            }
            set
            {
                this.initializationField = value;
            }
        }

        /// <summary>
        /// Each SegmentURL element becomes one array item with no wrapper; DashManifest treats a
        /// null or empty array as no segments.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("SegmentURL")]
        public SegmentURL[] SegmentURL
        {
            get
            {
                return this.segmentUrlField;
            }
            set
            {
                this.segmentUrlField = value;
            }
        }
    }

    /// <summary>
    /// Initialization element whose sourceURL attribute DashManifest adds first when it is not
    /// blank.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [DesignerCategory("code")]
    public class Initialization
    {

        private string sourceUrlField;

        [System.Xml.Serialization.XmlAttributeAttribute("sourceURL")]
        public string sourceURL
        {
            get
            {
                return this.sourceUrlField;
            }
            set
            {
                this.sourceUrlField = value;
            }
        }
    }

    /// <summary>
    /// One SegmentURL element. Its media attribute is the URL text DashManifest collects, and a
    /// missing media puts a null into that list.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [DesignerCategory("code")]
    public class SegmentURL
    {

        private string mediaField;

        [System.Xml.Serialization.XmlAttributeAttribute("media")]
        public string media
        {
            get
            {
                return this.mediaField;
            }
            set
            {
                this.mediaField = value;
            }
        }
    }
}
