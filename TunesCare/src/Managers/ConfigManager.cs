/*
 * Maps an XML document with a Config root to nested site, language and version settings, and keeps
 * the result in one lazily created shared instance. WriteConfig builds fixed default values,
 * stores them as the current configuration and serializes them to a file. ReadConfig replaces the
 * current configuration with what a file deserializes to. AppConfig stays null until one of these
 * two methods assigns it.
 */
namespace TunesCare.Managers
{
	using System;
	using System.IO;
	using System.Xml;
	using System.Xml.Serialization;

	[XmlRoot("Config")]
	public class ConfigInfo
	{
		[XmlElement("SiteInfo")]
		public SiteConfig SiteInfo { get; set; }

		[XmlElement("VersionInfo")]
		public VersionConfig VersionInfo { get; set; }
	}

	public class LanguageConfig
	{
		[XmlAttribute("LCID")]
		public int LCID { get; set; }

		[XmlAttribute("Name")]
		public string Name { get; set; }
	}
	/// <summary>
	/// SiteID and SiteName become attributes of the SiteInfo element, while LanguageInfo and the
	/// URLs become child elements.
	/// </summary>
	public class SiteConfig
	{
		[XmlAttribute("SiteID")]
        public int SiteID { get; set; }

        [XmlAttribute("SiteName")]
        public string SiteName { get; set; }

		[XmlElement("LanguageInfo")]
		public LanguageConfig LanguageInfo { get; set; }

        [XmlElement("HomeURL")]
        public string HomeURL { get; set; }

        [XmlElement("HelpURL")]
        public string HelpURL { get; set; }

        [XmlElement("SupportURL")]
        public string SupportURL { get; set; }

        [XmlElement("ProductURL")]
        public string ProductURL { get; set; }

        [XmlElement("FaceBookURL")]
        public string FaceBookURL { get; set; }

        [XmlElement("DownloadURL")]
        public string DownloadURL { get; set; }
	}

	public class VersionConfig
    {
        [XmlElement("Version")]
        public string Version { get; set; }

        [XmlElement("ProductID")]
        public int ProductID { get; set; }
    }

	public class ConfigManager
	{
		#region Sington

		private static readonly object _lock = new object();

		private static ConfigManager Instance;
		private ConfigInfo appConfig;
		public ConfigInfo AppConfig
		{
			get { return appConfig; }
		}
		private ConfigManager()
		{
		}

		/// <summary>
		/// The outer null test skips the lock once the instance exists. The inner test stops two
		/// threads that both saw null from creating two instances.
		/// </summary>
		public static ConfigManager GetInstance()
		{
			if (Instance == null)
			{
				lock (_lock)
				{
					if (Instance == null)
					{
						Instance = new ConfigManager();
					}
				}
			}
			return Instance;
		}

		#endregion

		public void WriteConfig(string localFileName)
		{
			// The defaults replace any previously read configuration before the file is opened, so
			// they stay current even if writing then fails.
			appConfig = new ConfigInfo()
	        {
		        SiteInfo = new SiteConfig()
		        {
			        SiteID = 101,
			        SiteName = "EX",
			        FaceBookURL = "https://social.example/product/",
			        HelpURL = "http://www.vendor-site.example/howtouse/how-to-fix-itunes-error-crash.html",
			        HomeURL = "http://www.vendor-site.example/",
			        ProductURL = "http://www.vendor-site.example/product/itunes-issue-fixing-software.html",
			        SupportURL = "http://www.vendor-site.example/support/",
			        DownloadURL = "http://www.vendor-site.example/downloads/tunescare-trial.exe",
			        LanguageInfo = new LanguageConfig()
			        {
				        LCID = 1033,
						Name = "en-US"
			        }
		        },
		        VersionInfo = new VersionConfig()
	            {
		            Version = "1.0.0.0",
		            ProductID = 21
	            }
	        };
			
			// FileMode.Create truncates an existing file, so the file ends up holding only this
			// serialization.
			using (FileStream fs = new FileStream(localFileName, FileMode.Create))
			{
				XmlSerializer xml = new XmlSerializer(typeof(ConfigInfo));
				xml.Serialize(fs, appConfig);
			}
		}

		public void ReadConfig(string configName)
		{
			// Opens for reading only, so a read-only file is read too. A missing file throws
			// FileNotFoundException.
			using (FileStream fs = new FileStream(configName, FileMode.Open, FileAccess.Read))
			using (XmlReader reader = XmlReader.Create(fs, new XmlReaderSettings() { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
			{
				// The reader rejects any DTD and resolves no external references, so the
				// serializer sees only the file's own content.
				XmlSerializer xml = new XmlSerializer(typeof(ConfigInfo));
				// Malformed XML makes Deserialize throw InvalidOperationException before the
				// assignment, which leaves the previous configuration in place.
				appConfig = xml.Deserialize(reader) as ConfigInfo;
			}
		}
	}
}
