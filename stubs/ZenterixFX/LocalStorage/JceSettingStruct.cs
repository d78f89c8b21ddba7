// Stand-in for the ZenterixFX framework's local settings: a Jce struct kept in a file under the user's application-data folder.
using System;
using System.IO;
using Wup.Jce;
using ZenterixFX.Log;

namespace ZenterixFX.LocalStorage.Settings
{
    public abstract class JceSettingStruct : JceStruct
    {
        public string ConfigName { get; set; }
        public string ModuleName { get; set; }
        public string SettingName { get; set; }

        private string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            "CloudGame", "settings", ModuleName, $"{ConfigName}.{SettingName}.jce");

        /// <summary>Reads the saved struct; false when the file is missing or bad.</summary>
        public bool Load()
        {
            try
            {
                if (!File.Exists(FilePath))
                    return false;
                ReadFrom(new JceInputStream(File.ReadAllBytes(FilePath)));
                return true;
            }
            catch (Exception e)
            {
                Logging.Impl.Exception("Load setting " + FilePath, e);
                return false;
            }
        }

        public void Save()
        {
            try
            {
                var os = new JceOutputStream();
                WriteTo(os);
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllBytes(FilePath, os.ToByteArray());
            }
            catch (Exception e)
            {
                Logging.Impl.Exception("Save setting " + FilePath, e);
            }
        }
    }
}
