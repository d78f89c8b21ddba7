/*
 * Wraps JceSettingStruct loading and saving with a snapshot string. Load records a snapshot after
 * a successful base load. Save writes only when a new snapshot differs and OnSmartSave returns
 * true, then records the new snapshot.
 */
using ZenterixFX.LocalStorage.Settings;
using Newtonsoft.Json;
using System;

namespace CP.MainFrame.Module.Public.Settings
{
    internal abstract class SmartSaveJceSettingStruct : JceSettingStruct
    {
        private string _settingsSnapshot;

        /// <summary>
        /// Declared with new, so calls made through a JceSettingStruct reference reach the base
        /// method and skip the snapshot.
        /// </summary>
        public new bool Load()
        {
            if (base.Load())
            {
                _settingsSnapshot = TakeSnapshot();
                return true;
            }

            return false;
        }

        public new void Save()
        {
            if (IsSettingChanged())
            {
                if (OnSmartSave())
                {
                    base.Save();
                    _settingsSnapshot = TakeSnapshot();
                }
            }
        }

        protected virtual bool OnSmartSave()
        {
            return true;
        }

        private bool IsSettingChanged()
        {
            var snapshot = TakeSnapshot();

            // A failed Load leaves the stored snapshot null, which differs from any string
            // snapshot, so the first Save writes.
            return !string.Equals(_settingsSnapshot, snapshot);
        }

        private string TakeSnapshot()
        {
            try
            {
                return OnTaskSnapshot();
            }
            catch (Exception)
            {
                return "";
            }
        }

        protected virtual string OnTaskSnapshot()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
