/*
 * Holds one lazily created view model that fetches the cloud game banner list for the
 * message-server user and exposes at most three banners as a bindable collection. ReqBannerList
 * sends an async request, turns each returned banner into a GameShowInfo with iGameType 1, and
 * assigns a new collection to vBannerItems. When the server reports failure, the method calls
 * itself again from a one-shot 500 ms timer. The retry counter lives on the instance and is only
 * incremented, so no more than four retries happen over its lifetime.
 */
using ZENTERIX;
using ZenterixFX.Log;
using ZenterixFX.NetService.Net;
using ZenterixFX.UILibrary.Helper;
using System;
using System.Collections.ObjectModel;
using CP.MainFrame.Module.Game.Model;
using CP.MainFrame.Remote;
using CP.MsgMgr;
using System.Timers;

namespace CP.MainFrame.Module.Hall.ViewModel
{
    class BannerVM : ViewModelBase
    {
        // 使用As Is设计：提供Lazy初始化单例实例。
        // 在第一次访问Instance属性前，是不会分配内存的。
        // 这比显式地使用静态构造函数（后者会始终分配内存）的开销更小。
        // 另外，在恰好第一次访问发生时才会被初始化。
        // 选择LazyThreadSafetyMode.ExecutionAndPublication是因为这是默认的线程安全模式。
        // 使用ExecutionAndPublication，只有一个线程会成功执行实例构造函数并将数据发布到所有线程。
        // 所有其他线程都将获得新实例的值。
        // 另一个实现ExecutionAndPublication仅允许第一个线程分配其自己的实例值。
        private static readonly Lazy<BannerVM> LazyInstance = new Lazy<BannerVM>(() => new BannerVM());

        /// <summary>
        /// Built on the first read of Instance through LazyInstance; with the constructor private,
        /// code outside the class cannot make another one.
        /// </summary>
        public static BannerVM Instance { get { return LazyInstance.Value; } }

        private ObservableCollection<GameShowInfo> _vBannerItems =
            new ObservableCollection<GameShowInfo>();

        public ObservableCollection<GameShowInfo> vBannerItems
        {
            get { return _vBannerItems; }
            set
            {
                Set(nameof(vBannerItems), ref _vBannerItems, value);
            }
        }

        private BannerVM()
        {
        }

        // timer to request banner list later
        Timer m_retryBannerTimer = null;
        /// <summary>
        /// Counts retries already scheduled after failed responses; it is checked against 4 before
        /// each new timer and never lowered, so all calls together get at most four retries.
        /// </summary>
        int m_iRetry = 0;

        //请求banner列表
        internal async void ReqBannerList()
        {
            try
            {
                GetCloudGameBannerReq reqBanner = new GetCloudGameBannerReq();
                reqBanner.tId = MsgServer.Instance.m_UserId;
                TafReq req = new TafReq();
                req.eReqMode = ReqMode.Async;
                req.lTimeoutTime = 2000;
                // An exception thrown while building or awaiting the request reaches the outer
                // catch and is only logged; no retry is scheduled for it.
                FuncResult<GetCloudGameBannerRsp> result = await cloudgameui.getCloudGameBannerAsync(reqBanner, req);
                try
                {
                    // An iSuccess of 0 means success; a success with a null rsp leaves the current
                    // banners in place and schedules no retry.
                    if (0 == result.iSuccess)
                    {
                        if (result.rsp != null)
                        {
                            ObservableCollection<GameShowInfo> vBanner = new ObservableCollection<GameShowInfo>();
                            foreach (ZENTERIX.CloudGameBanner item in result.rsp.vBanner)
                            {
                                GameShowInfo newGame = new GameShowInfo()
                                {
                                    sGame = item.sTitle,
                                    sDesc = item.sDesc,
                                    sUri = item.sBannerPic,
                                    sBgPic = item.sBannerBackground,
                                    sGameId = item.sGamePackage,
                                    iGameType = 1
                                };

                                vBanner.Add(newGame);
                                // Stops after the third item: a response with five banners yields
                                // the first three in server order, and fewer than three are all
                                // kept.
                                if (vBanner.Count >= 3)
                                {
                                    break;//3个banner
                                }
                            }

                            // Replacing the whole collection swaps the banner set in one property
                            // assignment instead of clearing and re-adding items.
                            vBannerItems = vBanner;
                        }
                    }
                    else
                    {
                        //retry
                        if (m_iRetry < 4)
                        {
                            ++m_iRetry;
                            // AutoReset false makes the timer fire once; its Elapsed handler runs
                            // on a thread-pool thread and calls ReqBannerList again, which can
                            // schedule the next retry while m_iRetry is below 4.
                            m_retryBannerTimer = new Timer(500);
                            m_retryBannerTimer.AutoReset = false;
                            m_retryBannerTimer.Elapsed += (s, e) =>
                            {
                                try
                                {
                                    m_retryBannerTimer.Stop();
                                    ReqBannerList();
                                }
                                catch
                                {

                                }
                            };
                            m_retryBannerTimer.Start();
                        }
                    }
                }
                catch
                {
                }
            }
            catch (Exception ex)
            {
                Logging.Impl.Exception(ex.Message);
            }
        }
    }
}
