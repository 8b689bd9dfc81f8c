/*
 * Reads and writes named client settings through the ConfigurationManager.Items store of the
 * Configuration Management Application Block, and exposes each one as a static string property.
 * Each getter looks up one key. A missing entry, or one whose text is empty, counts as unset and
 * yields a fixed fallback; otherwise the stored object's text is returned. Setters write the value
 * under the same key, so the class holds no state of its own. Several properties use a key that
 * differs from the property name, so the key string decides where a value lives.
 */
using System;

using Microsoft.ApplicationBlocks.ConfigurationManagement;

namespace Common
{
    #region Configuration
    public class Configuration
    {
        #region properties
        /// <summary>
        /// Login Email address
        /// </summary>
        public static String LoginEmail 
        {
            get
            {
                // Any stored object comes back through ToString, and both null and empty give
                // null, so callers cannot tell an unsaved email from a blank one.
                Object o = ConfigurationManager.Items["LoginEmail"];
                if (null == o || o.ToString() == string.Empty)
                {
                    return null;
                }
                return o.ToString();
            }

            set
            {
                // Storing an empty string is allowed, but the getter then returns null, so a blank
                // email reads back as unset.
                ConfigurationManager.Items["LoginEmail"] = value;
            }
        }

        /// <summary>
        /// Value of the IsAutoLogin property
        /// </summary>
        public static String IsAutoLogin
        {
            get
            {
                Object o = ConfigurationManager.Items["IsAutoLogin"];
                if (null == o || o.ToString() == string.Empty)
                {
                    // The fallback is the text "false", not a bool. Any non-empty stored text,
                    // such as "yes", is passed back unchanged for the caller to interpret.
                    return "false";
                }
                return o.ToString();
            }

            set
            {
                ConfigurationManager.Items["IsAutoLogin"] = value;
            }
        }

        /// <summary>
        /// Contact id
        /// </summary>
        public static String ContactID
        {
            get
            {

                Object o = ConfigurationManager.Items["ContactID"];

                if (null == o || o.ToString() == string.Empty)
                {
                    // When no id is saved, the text "-1" is returned, so a caller that parses it
                    // gets -1 for the unset case.
                    return "-1";
                }
                return o.ToString();
            }

            set
            {
                ConfigurationManager.Items["ContactID"] = value;
            }
        }

        /// <summary>
        /// Name of the contact
        /// </summary>
        public static String ContactName
        {
            get
            {

                Object o = ConfigurationManager.Items["ContactName"];

                if (null == o || o.ToString() == string.Empty)
                {
                    // As with LoginEmail, an empty stored name reads back as null.
                    return null;
                }
                return o.ToString();
            }

            set
            {
                ConfigurationManager.Items["ContactName"] = value;
            }
        }

        /// <summary>
        /// Adoption red value
        /// </summary>
        public static string AdoptionRed
        {
            get
            {
                Object o = ConfigurationManager.Items["AdoptionRed"];
                if (null == o || o.ToString() == string.Empty)
                {
                    // The threshold is stored and returned as text, and with nothing saved the
                    // caller receives "0.2" to parse itself.
                    return "0.2";
                }
                return o.ToString();
            }
            set
            {
                ConfigurationManager.Items["AdoptionRed"] = value;
            }
        }
        /// <summary>
        /// Get the upgrade url
        /// </summary>
        public static string UpgradeUrl
        {
            get
            {
                // The value is stored under the key "Url", not "UpgradeUrl", so saved settings
                // must use that key.
                Object o = ConfigurationManager.Items["Url"];
                if (null == o || o.ToString() == string.Empty)
                {
                    // The fallback has placeholders {0} and {1} for string.Format to fill. A saved
                    // value with a placeholder past {1} would make a two-argument format throw.
                    return "http://www.product-site.example/diagnostics/ProductDetails.aspx?PID={0}&VID={1}";
                }
                return o.ToString();
            }
            set
            {
                ConfigurationManager.Items["Url"] = value;
            }
        }

        /// <summary>
        /// Get the history url
        /// </summary>
        public static string HistoryUrl
        {
            get
            {
                Object o = ConfigurationManager.Items["HistoryUrl"];
                if (null == o || o.ToString() == string.Empty)
                {
                    // The fallback carries one placeholder, {0}, that the caller fills before use.
                    return "http://www.product-site.example/diagnostics/History.aspx?CID={0}";
                }
                return o.ToString();
            }
            set
            {
                ConfigurationManager.Items["HistoryUrl"] = value;
            }
        }

        /// <summary>
        /// Services status url 
        /// </summary>
        public static string ServicesStatusUrl
        {
            get
            {
                // The value is stored under the key "ServicesStatus" rather than the property
                // name.
                Object o = ConfigurationManager.Items["ServicesStatus"];
                if (null == o || o.ToString() == string.Empty)
                {
                    // This fallback has no placeholders, so it is used as it stands.
                    return "http://www.product-site.example/zsValidate/ServiceStatus/Diagnostics.aspx";
                }
                return o.ToString();
            }
            set
            {
                ConfigurationManager.Items["ServicesStatus"] = value;
            }
        }

        /// <summary>
        /// Unrecognised log url
        /// </summary>
        public static string UnrecognizedLogUrl
        {
            get
            {
                Object o = ConfigurationManager.Items["UnrecognizedLogUrl"];
                if (null == o || o.ToString() == string.Empty)
                {
                    // The fallback has one placeholder, {0}, in the date query value.
                    return "http://www.product-site.example/Diagnostics/unrecognized.aspx?date={0}";
                }
                return o.ToString();
            }
            set
            {
                ConfigurationManager.Items["UnrecognizedLogUrl"] = value;
            }
        }

        /// <summary>
        /// Vote result url
        /// </summary>
        public static string VoteResultUrl
        {
            get
            {
                // The value is stored under the key "VoteResult", which differs from the property
                // name.
                Object o = ConfigurationManager.Items["VoteResult"];
                if (null == o || o.ToString() == string.Empty)
                {
                    return "http://webservices.product-site.example/ServiceStatus.aspx?ProductName=Diagnostics";
                }
                return o.ToString();
            }
            set
            {
                // The setter writes the same key the getter reads, so a value set here is returned
                // by later reads unless it is empty.
                ConfigurationManager.Items["VoteResult"] = value;
            }
        }
        #endregion
    }
    #endregion
}
