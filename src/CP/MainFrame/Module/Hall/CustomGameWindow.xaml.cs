/*
 * Dialog for starting a cloud game by typed game id and optional test IP. Clicking start reads the
 * inputs, queues a background trial-detail request and closes the dialog at once. The reply
 * decides the trial type sent in InitCurInfo, and that message's callback posts ShowGameDetail to
 * open the game page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading.Tasks;
using CP.MainFrame.Module.Game.Model;
using CP.MainFrame.Module.Public.Model;
using CP.MainFrame.Module.Hall.ViewModel;
using CP.MainFrame.Remote;
using CP.MsgMgr;
using ZENTERIX;

using System.Collections.Generic;
using ZenterixFX.Dispatcher;
using ZenterixFX.Log;
using Net = ZenterixFX.NetService.Net;

namespace CP.MainFrame.Module.Hall
{
  public partial class CustomGameWindow : Window
  {
    public CustomGameWindow()
    {
      InitializeComponent();
      UseLayoutRounding = true; //布局时使用一致的空白区舍入

      // Closing hands focus back to the owner window.
      Closing += (sender, args) =>
      {
        Owner?.Activate();
      };
    }
    private void OnClickStartCloudGame(object sender, RoutedEventArgs e)
    {
      // StartGame returns as soon as the task is queued, so the dialog closes without waiting for
      // the network reply.
      StartGame();
      Close();
    }
    private void StartGame()
    {
      // An empty id does nothing, but whitespace is not trimmed, so an id of " " is still sent.
      var gameId = GameIdInput.Text;
      if (!string.IsNullOrEmpty(gameId))
      {
        // Both text boxes are read here on the UI thread, because WPF controls cannot be accessed
        // from inside the thread-pool task below.
        var ip = GameTestIpInput.Text;
        Task.Run(async () =>
        {
          try
          {
            // The request names one package for the current user and uses direct request mode.
            var rsp = await cloudgameui.getCloudGameTrialAsync(new GetCloudGameTrialDetailReq
            {
              tId = MsgMgr.CenterInfo.Instance.UserId(),
              vGamePackage = new List<string> { gameId }
            }, new Net.TafReq { eReqMode = Net.ReqMode.Direct });

            // With no trial detail in the reply, the game is still initialised, with trial type
            // None.
            if (rsp.rsp.vGameInfo.Count == 0)
            {
              UIDispatcher.Instance.PostMessage(new InitCurInfo()
              {
                info = new GameInfo
                {
                  eSourceFrom = SourceFrom.CustomGame,
                  tShowInfo = new GameShowInfo
                  {
                    sGame = "",
                    sGameId = gameId,
                    sDesc = "",
                    sUri = "",
                    iTrialType = (int)CloudGameTrialType.None
                  },
                  sTestIp = ip
                },
                cb = (obj) =>
                {
                  UIDispatcher.Instance.PostMessage(new ShowGameDetail()
                  {
                    tGameInfo = new GameInfo
                    {
                      tShowInfo = new GameShowInfo
                      {
                        sGame = "",
                        sGameId = gameId,
                        sDesc = "",
                        sUri = "",
                        iTrialType = (int)CloudGameTrialType.None
                      }
                    }
                  });
                }
              });
              return;
            }

            // Only the first entry is used; its trial type goes into the init message.
            var detail = rsp.rsp.vGameInfo[0];
            UIDispatcher.Instance.PostMessage(new InitCurInfo()
            {
              info = new GameInfo
              {
                eSourceFrom = SourceFrom.CustomGame,
                tShowInfo = new GameShowInfo
                {
                  sGame = "",
                  sGameId = gameId,
                  sDesc = "",
                  sUri = "",
                  iTrialType = detail.iTrialType
                },
                sTestIp = ip
              },
              cb = (obj) =>
              {
                UIDispatcher.Instance.PostMessage(new ShowGameDetail()
                {
                  tGameInfo = new GameInfo
                  {
                    tShowInfo = new GameShowInfo
                    {
                      sGame = "",
                      sGameId = gameId,
                      sDesc = "",
                      sUri = "",
                      iTrialType = (int)CloudGameTrialType.None //不阻塞进入游戏
                    }
                  }
                });
              }
            });

          }
          catch (Exception ex)
          {
            // Only the message is logged, and nothing is posted. Because the dialog has already
            // closed, the user sees no further response.
            Logging.Impl.Exception(ex.Message);
          }
        });
      }
    }
  }
}
