/*
 * Singleton view model that holds the signed-in user's cloud game history. The private constructor
 * subscribes to LoginImpl events. On login success it requests the history from the server and
 * replaces CloudGameHistories. On logout it sets the list to null. Because Lazy creates only one
 * instance, these handlers are attached only once.
 */
using ZenterixFX.UILibrary.Helper;
using System.Collections.ObjectModel;

namespace CP.MainFrame.Module.My.ViewModel
{
    class GameHistoriesVM : ViewModelBase
    {
        /// <summary>
        /// Lazy in its default thread-safe mode runs the constructor once, even when several
        /// threads ask for Instance at the same time.
        /// </summary>
        private static readonly System.Lazy<GameHistoriesVM> LazyImpl = new System.Lazy<GameHistoriesVM>(() => new GameHistoriesVM());

        public static GameHistoriesVM Instance
        {
            get
            {
                return LazyImpl.Value;
            }
        }


        private ObservableCollection<ZENTERIX.CloudGameBaseInfo> _cloudGameHistories;
        public ObservableCollection<ZENTERIX.CloudGameBaseInfo> CloudGameHistories
        {
            get => _cloudGameHistories;
            set => Set("CloudGameHistories", ref _cloudGameHistories, value);
        }


        private GameHistoriesVM()
        {
            // If subscribing fails, the exception is swallowed, and the list is then never filled
            // or cleared.
            try
            {
                initAction();
            }
            catch
            {
            }
        }
        private void initAction()
        {
            CP.MsgMgr.Login.LoginImpl.Instance.EventLogout += (uid) =>
            {
                try
                {
                    // Setting the property to null, rather than clearing the items, replaces
                    // whatever the bound list shows.
                    CloudGameHistories = null;
                }
                catch
                {
                }
            };
            CP.MsgMgr.Login.LoginImpl.Instance.EventLoginSuccess += async (uid) =>
            {
                try
                {
                    var tId = MsgMgr.CenterInfo.Instance.UserId();
                    // The request uses the UserId from CenterInfo at the time the login event
                    // fires. Any failure is caught below, and the previous list stays.
                    var result = await Remote.cloudgameui.getUserCloudGameHistoryAsync(new ZENTERIX.UserCloudGameHistoryReq()
                    {
                        tId = tId
                    });

                    // A missing response leaves CloudGameHistories as it was, which is null after
                    // a logout.
                    if (result.rsp == null)
                    {
                        return;
                    }

                    // The whole collection is replaced with a copy of vGameInfo. If vGameInfo is
                    // null, the ObservableCollection constructor throws, the catch absorbs it, and
                    // the old list stays.
                    CloudGameHistories = new ObservableCollection<ZENTERIX.CloudGameBaseInfo>(result.rsp.vGameInfo);
                }
                catch
                {
                }
            };
        }
    }
}
