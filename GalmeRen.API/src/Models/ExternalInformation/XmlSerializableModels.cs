/*
 * Maps the XML bodies of several external information responses onto records that XmlSerializer
 * can fill. Each record's XmlRoot names the root element it expects, and each XmlElement property
 * binds one child element's text to a private string field. Every record also has a
 * ResponseHeaders property that the serializer skips, so a caller can attach the HTTP headers of
 * the response that carried the body. Elements missing from the XML leave their string null, and
 * child elements with no matching property are ignored rather than failing the read.
 */
using System.Net.Http.Headers;
using System.Xml.Serialization;

namespace GalmeRen.API.Models.ExternalInformation
{
    /// <summary>
    /// XmlSerializer throws InvalidOperationException when the document's root element is not
    /// exactly pc_version, so a body with a different root cannot be read into this record.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRootAttribute("pc_version")]
    public record VersionCheckXmlResponseModel : IHttpResponseHeaders
    {
        /// <summary>
        /// These strings are declared non-nullable but stay null when the matching element is
        /// absent, so callers should check each one before using it.
        /// </summary>
        private string versionField;

        private string downloadUrlField;
        
        private string downloadUrlIpv6Field;

        private string downloadUrlAioField;

        private string downloadUrlInternetField;
        
        private string downloadUrlIpv6WestField;
        
        /// <summary>
        /// The element name given here is what binds the XML, and it is matched case-sensitively.
        /// Renaming the property does not change the mapping, but changing this string does.
        /// </summary>
        [XmlElement("version")]
        public string Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }

        [XmlElement("download_url")]
        public string DownloadUrl {
            get {
                return this.downloadUrlField;
            }
            set {
                this.downloadUrlField = value;
            }
        }
        
        /// <summary>
        /// download_url_ipv6 and download_url_ipv6_west are separate elements, and each fills only
        /// its own property.
        /// </summary>
        [XmlElement("download_url_ipv6")]
        public string DownloadUrlIpv6 {
            get {
                return this.downloadUrlIpv6Field;
            }
            set {
                this.downloadUrlIpv6Field = value;
            }
        }

        [XmlElement("download_url_aio")]
        public string DownloadUrlAio {
            get {
                return this.downloadUrlAioField;
            }
            set {
                this.downloadUrlAioField = value;
            }
        }

        [XmlElement("download_url_internet")]
        public string DownloadUrlInternet {
            get {
                return this.downloadUrlInternetField;
            }
            set {
                this.downloadUrlInternetField = value;
            }
        }
        
        [XmlElement("download_url_ipv6_west")]
        public string DownloadUrlIpv6West {
            get {
                return this.downloadUrlIpv6WestField;
            }
            set {
                this.downloadUrlIpv6WestField = value;
            }
        }
        
        /// <summary>
        /// XmlIgnore keeps the serializer from reading or writing this property. The null!
        /// initializer only silences the nullable warning, so the value is null until something
        /// assigns it. Record equality also compares it along with the string fields.
        /// </summary>
        [XmlIgnore]
        public HttpResponseHeaders ResponseHeaders { get; set; } = null!;
    }

    /// <summary>
    /// No child elements are mapped here, so reading only checks that the root is ngn_check and
    /// discards its content. An instance carries nothing but the headers a caller attaches.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRootAttribute("ngn_check")]
    public record IPv6CheckXmlResponseModel : IHttpResponseHeaders
    {
        [XmlIgnore]
        public HttpResponseHeaders ResponseHeaders { get; set; } = null!;
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRootAttribute("pc_url_list")]
    public record WestLineActorUrlListResponseModel : IHttpResponseHeaders
    {
        /// <summary>
        /// Pro and Oem values arrive as separate elements, each with its own backing field. A body
        /// that supplies only one variant leaves the other null.
        /// </summary>
        private string successUrlFieldPro;

        private string failureUrlFieldPro;

        private string successUrlFieldOem;

        private string failureUrlFieldOem;

        private string notifyIntentionConfUrlPro;

        private string notifyIntentionConfUrlOem;

        [System.Xml.Serialization.XmlElement("success_url_pro")]
        public string SuccessUrlPro {
            get => this.successUrlFieldPro;
            set => this.successUrlFieldPro = value;
        }

        [System.Xml.Serialization.XmlElement("failure_url_pro")]
        public string FailureUrlPro {
            get => this.failureUrlFieldPro;
            set => this.failureUrlFieldPro = value;
        }

        [System.Xml.Serialization.XmlElement("success_url_oem")]
        public string SuccessUrlOem {
            get => this.successUrlFieldOem;
            set => this.successUrlFieldOem = value;
        }

        [System.Xml.Serialization.XmlElement("failure_url_oem")]
        public string FailureUrlOem {
            get => this.failureUrlFieldOem;
            set => this.failureUrlFieldOem = value;
        }

        /// <summary>
        /// These two properties use the snake_case element names as their C# names. The XmlElement
        /// attribute still decides the binding, so renaming them would not change which element
        /// they read.
        /// </summary>
        [XmlElement("notify_intention_conf_url_pro")]
        public string notify_intention_conf_url_pro
        {
            get => this.notifyIntentionConfUrlPro;
            set => this.notifyIntentionConfUrlPro = value;
        }

        [XmlElement("notify_intention_conf_url_oem")]
        public string notify_intention_conf_url_oem
        {
            get => this.notifyIntentionConfUrlOem;
            set => this.notifyIntentionConfUrlOem = value;
        }
        
        [XmlIgnore]
        public HttpResponseHeaders ResponseHeaders { get; set; } = null!;
    }

    /// <summary>
    /// Reads a pc_oem body with ten child elements. The IPv4 and IPv6 reminder and admin URLs are
    /// distinct elements and are never derived from one another.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRootAttribute("pc_oem")]
    public record OEMExternalInformationResponseModel : IHttpResponseHeaders
    {
        private string oemIdField;

        private string oemServiceNameField;

        private string reminderUrlIpv4Field;

        private string reminderUrlIpv6Field;

        private string adminUrlIpv4Field;

        private string adminUrlIpv6Field;

        private string oemCompanyNameField;

        private string toolGuideUrlField;

        private string serviceIntroUrlField;

        private string toolGuidePdf;

        [XmlElement("oem_id")]
        public string OemId {
            get => this.oemIdField;
            set => this.oemIdField = value;
        }

        [XmlElement("oem_service_name")]
        public string OemServiceName {
            get => this.oemServiceNameField;
            set => this.oemServiceNameField = value;
        }

        [XmlElement("reminder_url_ipv4")]
        public string ReminderUrlIpv4 {
            get => this.reminderUrlIpv4Field;
            set => this.reminderUrlIpv4Field = value;
        }

        [XmlElement("reminder_url_ipv6")]
        public string ReminderUrlIpv6 {
            get => this.reminderUrlIpv6Field;
            set => this.reminderUrlIpv6Field = value;
        }

        [XmlElement("admin_url_ipv4")]
        public string AdminUrlIpv4 {
            get => this.adminUrlIpv4Field;
            set => this.adminUrlIpv4Field = value;
        }

        [XmlElement("admin_url_ipv6")]
        public string AdminUrlIpv6 {
            get => this.adminUrlIpv6Field;
            set => this.adminUrlIpv6Field = value;
        }

        [XmlElement("oem_company_name")]
        public string OemCompanyName {
            get => this.oemCompanyNameField;
            set => this.oemCompanyNameField = value;
        }

        [XmlElement("tool_guide_url")]
        public string ToolGuideUrl {
            get => this.toolGuideUrlField;
            set => this.toolGuideUrlField = value;
        }

        [XmlElement("service_intro_url")]
        public string ServiceIntroUrl {
            get => this.serviceIntroUrlField;
            set => this.serviceIntroUrlField = value;
        }

        /// <summary>
        /// The field name lacks the Field suffix used by its neighbours. Only the element name
        /// tool_guide_pdf matters for the mapping.
        /// </summary>
        [XmlElement("tool_guide_pdf")]
        public string ToolGuidePdf {
            get => this.toolGuidePdf;
            set => this.toolGuidePdf = value;
        }
        
        [XmlIgnore]
        public HttpResponseHeaders ResponseHeaders { get; set; } = null!;
    }

    /// <summary>
    /// Only the memo element under a storage_plan_check root is read. Any other content in that
    /// body is ignored.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRootAttribute("storage_plan_check")]
    public record OEMStoragePlanResponseModel : IHttpResponseHeaders
    {
        private string _memo;

        [System.Xml.Serialization.XmlElement("memo")]
        public string Memo {
            get => this._memo;
            set => this._memo = value;
        }
        
        /// <summary>
        /// Like the other records, this property is skipped by the serializer and stays null until
        /// assigned after deserialization.
        /// </summary>
        [XmlIgnore]
        public HttpResponseHeaders ResponseHeaders { get; set; } = null!;
    }
}
