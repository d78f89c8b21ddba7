/*
 * Persists a small settings record through a lazily created singleton that loads its stored Jce
 * data on first use. The record holds a net-delay flag at tag 0 and a nested GameAccount at tag 1,
 * and WriteTo and ReadFrom must keep those tags paired. A snapshot built from all fields lets the
 * SmartSave base skip writes when nothing changed.
 */
using CP.MsgMgr.Login;
using ZenterixFX.LocalStorage.Settings;
using ZenterixFX.Log;
using Newtonsoft.Json;
using System;
using System.Windows;
using Wup.Jce;

namespace CP.MainFrame.Module.Public.Settings
{
    /// <summary>
    /// Nested at tag 1. ReadFrom reads acc and password as required tags 0 and 1, and userid as
    /// optional tag 2.
    /// </summary>
    internal class GameAccount : JceStruct
    {
        public string acc { get; set; } = "";
        public string password { get; set; } = "";
        public long userid { get; set; }

        public override void ReadFrom(JceInputStream _is)
        {
            acc = _is.Read(acc, 0, true);
            password = _is.Read(password, 1, true);
            userid = _is.Read(userid, 2, false);
        }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(acc, 0);
            _os.Write(password, 1);
            _os.Write(userid, 2);
        }
    }

    internal class LocalGameControlSettings : SmartSaveJceSettingStruct
    {
        private static readonly Lazy<LocalGameControlSettings> impl = new Lazy<LocalGameControlSettings>(() =>
        {
            return new LocalGameControlSettings();
        });

        internal static LocalGameControlSettings Instance
        {
            get { return impl.Value; }
        }

        public bool AlwaysShowNetDelay { get; set; }

        public bool IsValidData
        {
            get
            {
                // Reports false when the stored account's userid differs from the logged-in uid.
                return LoginImpl.Instance.m_lUid == Account.userid;
            }
        }

        public GameAccount Account { get; set; } = new GameAccount();

        protected LocalGameControlSettings() : base()
        {
            ConfigName = "LocalGameControlSettings";
            ModuleName = "User";
            SettingName = "MiniControlWin";
            // Calls the snapshot-taking Load of SmartSaveJceSettingStruct, so a later Save writes
            // only if a field changed.
            Load();
        }

        protected override bool OnSmartSave()
        {
            Logging.Impl.Debug("Game Control Settings Saved!");
            return true;
        }

        public override void WriteTo(JceOutputStream outputStream)
        {
            outputStream.Write(AlwaysShowNetDelay, 0);
            outputStream.Write(Account, 1);
        }

        public override void ReadFrom(JceInputStream inputStream)
        {
            AlwaysShowNetDelay = inputStream.Read(AlwaysShowNetDelay, 0,true);
            Account = (GameAccount)inputStream.Read(Account, 1,false);
        }

        protected override string OnTaskSnapshot()
        {
            // Joins every field, so changing any one of them makes this differ from the load-time
            // snapshot.
            return string.Format("{0}{1}{2}{3}", AlwaysShowNetDelay, Account.userid, Account.acc, Account.password);
        }

    }
}
