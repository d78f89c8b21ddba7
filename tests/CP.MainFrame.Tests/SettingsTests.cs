/*
 * Checks that local settings survive a reload. Reload builds a fresh instance through a
 * constructor that may be non-public, so each check reads the settings file again instead of
 * reusing an object already in memory. The cases cover a flag set back to its earlier value after
 * a save, search history kept in order with no duplicates and then cleared, and a game account
 * that is stored encrypted and shown only to the user who saved it.
 */
using System;
using System.Linq;
using CP.MainFrame.Module.Public.Settings;
using CP.MainFrame.Module.Public.ViewModel;
using CP.MsgMgr.Login;
using Xunit;

namespace CP.MainFrame.Tests
{
    [Collection("backend")]
    public class SettingsTests
    {
        /// <summary>A new instance reads the settings file again, as on the next start.</summary>
        private static T Reload<T>() => (T)Activator.CreateInstance(typeof(T), true);

        [Fact]
        public void SmartSave_WritesAValueChangedBackAfterASave()
        {
            // The flag is first saved as false as a baseline. The later true-then-false pair then
            // ends on a value equal to one saved before.
            var first = Reload<LocalGameControlSettings>();
            first.AlwaysShowNetDelay = false;
            first.Save();

            var settings = Reload<LocalGameControlSettings>();
            settings.AlwaysShowNetDelay = true;
            settings.Save();
            settings.AlwaysShowNetDelay = false;
            settings.Save();

            // The last save, of false, must reach the file even though true was saved just before
            // it.
            Assert.False(Reload<LocalGameControlSettings>().AlwaysShowNetDelay);
        }

        [Fact]
        public void SearchHistory_PersistsNewestFirst_AndClears()
        {
            var history = Reload<LocalSearchHistory>();
            history.ClearHistory();
            history.UpdateHistory("a");
            history.UpdateHistory("b");
            // Adding "a" again moves it to the front rather than adding a second entry, so the
            // list reads a, b.
            history.UpdateHistory("a");

            Assert.Equal(new[] { "a", "b" }, Reload<LocalSearchHistory>().getHistory().Select(i => i.SearchKey));

            history.ClearHistory();
            Assert.Empty(Reload<LocalSearchHistory>().getHistory());
        }

        [Fact]
        public void GameAccount_IsStoredEncrypted_AndReadBackForTheSameUserOnly()
        {
            var vm = SettingVM.Instance;
            LoginImpl.Instance.Login("settings-owner");
            vm.SaveGameAccount("player1", "secret");
            var stored = Reload<LocalGameControlSettings>().Account;
            try
            {
                Assert.Equal(LoginImpl.Instance.m_lUid, stored.userid);
                // The stored account and password must differ from what was typed, while the
                // userid field holds the owner's uid.
                Assert.NotEqual("player1", stored.acc);
                Assert.NotEqual("secret", stored.password);

                // The edit fields stay empty until bIsEdit is turned on.
                Assert.Equal("", vm.EditAccount);
                vm.bIsEdit = true;
                Assert.Equal("player1", vm.EditAccount);
                Assert.Equal("secret", vm.EditPassword);

                // After a different user logs in, neither the edit nor the current account is
                // shown.
                LoginImpl.Instance.Login("settings-other");
                Assert.Equal("", vm.EditAccount);
                Assert.Equal("", vm.CurrentAccount);
            }
            finally
            {
                // Editing is turned off and the user is logged out so later tests in the
                // collection do not start with this user.
                vm.bIsEdit = false;
                LoginImpl.Instance.Logout();
            }
        }
    }
}
