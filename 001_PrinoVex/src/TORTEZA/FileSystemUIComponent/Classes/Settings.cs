/*
 * Loads branding and link settings from the executable's config file into CommonMessageClass. The
 * static constructor first protects the appSettings section with the DPAPI provider and saves the
 * file. It then unprotects the section in memory and keeps its key/value collection, from which
 * ReadAppSettings copies values through GetSettingValue. Any lookup that fails yields null.
 * GetExtension is a separate helper that returns a file name's extension.
 */
using System;
using System.Configuration;
using System.Windows.Forms;
using CDRViewer.Classes;
using TORTEZA.FileSystemUIComponent.Classes;

namespace TORTEZA.FileSystemUIComponent.Classes
{
    public static class Settings
    {
        /// <summary>
        /// Filled by DecryptConfigSection. If that fails, the empty collection made in the
        /// constructor stays, and every lookup returns null.
        /// </summary>
        public static KeyValueConfigurationCollection m_keyValueCollection;

        /// <summary>
        /// To initialize the application settings.
        /// </summary>
        static Settings()
        {
            m_keyValueCollection = null;
            m_keyValueCollection = new KeyValueConfigurationCollection();

            // Order matters here. The encrypt step writes the protected section to disk, while the
            // decrypt step unprotects only the in-memory object without saving, so the file stays
            // encrypted and the collection holds plain values.
            EncryptConfigSection("appSettings");
            DecryptConfigSection("appSettings");

            // This must run after the collection is loaded, or every field it sets becomes null.
            ReadAppSettings();
        }

        /// <summary>
        /// Gets application setting value for giving key.
        /// </summary>
        /// <param name="keyName"></param>
        /// <returns></returns>
        public static string GetSettingValue(string keyName)
        {
            string keyValue = null;
            try
            {
                // A fresh configuration object is opened on each call, but the value comes from
                // the cached collection, so the unprotect step here changes neither the file nor
                // the result.
                Configuration config = ConfigurationManager.OpenExeConfiguration(Application.ExecutablePath);
                ConfigurationSection appSetting = config.GetSection("appSettings");

                if (m_keyValueCollection.Count > 0)
                {
                    if (appSetting.SectionInformation.IsProtected)
                        appSetting.SectionInformation.UnprotectSection();
                                                    
                    // A missing key returns null from the indexer, so reading Value throws, and
                    // the catch leaves the result null.
                    keyValue = m_keyValueCollection[keyName].Value;
                }
            }
            catch (Exception ex) { }

            return keyValue;
        }
        /// <summary>
        /// Get the Extension of the file
        /// </summary>
        /// <param name="name">Name of the File with Extension</param>
        /// <returns>File Extension</returns>
        public static string GetExtension(string name)
        {
            string ext = string.Empty;
            if (!String.IsNullOrEmpty(name))
            {
                // The extension is taken from the last dot and includes it: "a.b.txt" gives
                // ".txt", and a name with no dot gives an empty string.
                int len = name.LastIndexOf(".");
                if (len != -1)
                {
                    ext = name.Substring(len);
                }
            }
            return ext;
        }
        /// <summary>
        /// To read application settings.
        /// </summary>
        static void ReadAppSettings()
        {
            // Each key absent from the config sets its field to null, replacing the default in
            // CommonMessageClass. HelpURL and YEAR are not touched.
            CommonMessageClass.CompanyName = GetSettingValue("CompanyName");
            CommonMessageClass.ProductName = GetSettingValue("ProductName");
            CommonMessageClass.Version = GetSettingValue("Version");
            // VersionSequence is read from the same "Version" key.
            CommonMessageClass.VersionSequence = GetSettingValue("Version");

            CommonMessageClass.ProductURL = GetSettingValue("ProductURL");
            CommonMessageClass.BuyURL = GetSettingValue("BuyURL");
            CommonMessageClass.SupportURL = GetSettingValue("SupportURL");
        }
        #region Config Section Encryption

        public static bool EncryptConfigSection(string p_strSectName)
        {
            try
            {
                Configuration config =
                   ConfigurationManager.OpenExeConfiguration(Application.ExecutablePath);
                ConfigurationSection appSetting = config.GetSection(p_strSectName);

                // An already-protected section is left alone. ForceSave makes Save write the
                // section even though nothing else changed.
                if (!appSetting.SectionInformation.IsProtected)
                {
                    appSetting.SectionInformation.ProtectSection
                            ("DataProtectionConfigurationProvider");
                    appSetting.SectionInformation.ForceSave = true;
                    config.Save();
                }
            }
            catch (Exception ex) { return false; }
            return true;
        }
        /// <summary>
        /// Encrypt config file section.
        /// </summary>
        /// <param name="p_strConfigureFilePath"></param>
        /// <param name="p_strSectName"></param>
        /// <returns></returns>
        public static bool EncryptConfigSection(string p_strConfigureFilePath, 
                                        string p_strSectName)
        {
            try
            {
                Configuration config =
                    ConfigurationManager.OpenExeConfiguration(p_strConfigureFilePath);
                ConfigurationSection appSetting = config.GetSection(p_strSectName);

                if (!appSetting.SectionInformation.IsProtected)
                {
                    appSetting.SectionInformation.ProtectSection
                            ("DataProtectionConfigurationProvider");
                    appSetting.SectionInformation.ForceSave = true;
                    config.Save();
                }
            }
            catch (Exception ex) {return false;}
            return true ;
        }

        public static bool DecryptConfigSection(string p_strSectName)
        {
            try
            {
                Configuration config =
                    ConfigurationManager.OpenExeConfiguration(Application.ExecutablePath);
                ConfigurationSection appSetting = config.GetSection(p_strSectName);

                // The section is unprotected only in memory; nothing is saved.
                if (appSetting.SectionInformation.IsProtected)
                    appSetting.SectionInformation.UnprotectSection();
                                                
                // The collection always comes from appSettings, whatever section name was passed.
                m_keyValueCollection = config.AppSettings.Settings;

            }
            catch (Exception ex) { return false; }
            return true;
        }
        /// <summary>
        /// Decrypt config file section
        /// </summary>
        /// <param name="p_strConfigFilePath"></param>
        /// <param name="p_strSectName"></param>
        /// <returns></returns>
        public static bool DecryptConfigSection(string p_strConfigFilePath, 
                                        string p_strSectName)
        {
            try
            {
                Configuration config =
                    ConfigurationManager.OpenExeConfiguration(p_strConfigFilePath);
                ConfigurationSection appSetting = config.GetSection(p_strSectName);

                if (appSetting.SectionInformation.IsProtected)
                    appSetting.SectionInformation.UnprotectSection();
                                                
                // Replaces the shared collection with this file's settings, so later lookups read
                // from this configuration.
                m_keyValueCollection = config.AppSettings.Settings;

            }
            catch (Exception ex) { return false; }
            return true;
        }
        #endregion

    }
}
