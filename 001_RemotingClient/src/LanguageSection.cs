using System;
using System.Configuration;

namespace RemotingClient
{
    /// <summary>
    /// One language that the client offers, read from a section of its exe config.
    /// </summary>
    public class LanguageSection : ConfigurationSection
    {
        [ConfigurationProperty("LongID", IsRequired = true)]
        public long LongID
        {
            get { return (long)this["LongID"]; }
        }

        [ConfigurationProperty("DisplayName", IsRequired = true)]
        public string DisplayName
        {
            get { return (string)this["DisplayName"]; }
        }

        [ConfigurationProperty("CultureName", IsRequired = true)]
        public string CultureName
        {
            get { return (string)this["CultureName"]; }
        }
    }
}
