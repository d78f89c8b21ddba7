/*
 * Stores search keywords with their last-used time in a dictionary keyed by keyword, persisted as
 * a Jce list at tag 0. UpdateHistory adds or overwrites a key with the current ticks and saves,
 * and getHistory returns the entries newest first. Each item's SearchKey equals its dictionary
 * key, so a list written by WriteTo holds no duplicate keys for ReadFrom to add.
 */
using ZenterixFX.Log;
using System.Collections.Generic;
using System;
using System.Collections.ObjectModel;
using Wup.Jce;
using System.Linq;

namespace CP.MainFrame.Module.Public.Settings
{
    /// <summary>
    /// Jce record for one entry: CreateTime at tag 0 and SearchKey at tag 1, both read as optional.
    /// </summary>
    public class HistoryItem : JceStruct
    {
        public string SearchKey { set; get; } = "";
        public long CreateTime { set; get; }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(CreateTime, 0);
            _os.Write(SearchKey, 1);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            CreateTime = _is.Read(CreateTime, 0, false);
            SearchKey = _is.Read(SearchKey, 1, false);
        }
    }

    internal class LocalSearchHistory : SmartSaveJceSettingStruct
    {
        private static readonly Lazy<LocalSearchHistory> _lazy = new Lazy<LocalSearchHistory>(() =>
        {
            return new LocalSearchHistory();
        });

        internal static LocalSearchHistory Instance
        {
            get => _lazy.Value;
        }

        private Dictionary<string, HistoryItem> SearchHistory { set; get; } = new Dictionary<string, HistoryItem>();


        protected LocalSearchHistory() : base()
        {
            ConfigName = "LocalSearchHistory";
            ModuleName = "User";
            SettingName = "SearchHistory";
            Load();
        }

        protected override bool OnSmartSave()
        {
            Logging.Impl.Debug("Search History Settings Saved!");
            return true;
        }

        public override void WriteTo(JceOutputStream outputStream)
        {
            List<HistoryItem> list = new List<HistoryItem>();
            foreach (var item in SearchHistory)
            {
                list.Add(item.Value);
            }
            outputStream.Write(list,0);
        }


        public override void ReadFrom(JceInputStream inputStream)
        {
            // If the read yields null, the current dictionary stays as it is; otherwise the loaded
            // entries replace it wholesale.
            List<HistoryItem> list = (List<HistoryItem>)inputStream.Read(new List<HistoryItem>(),0,false);
            if (list != null)
            {
                SearchHistory = new Dictionary<string, HistoryItem>();

                foreach (HistoryItem item in list)
                {
                    SearchHistory.Add(item.SearchKey, item);
                }
            }
        }

        internal ObservableCollection<HistoryItem> getHistory()
        {
            ObservableCollection<HistoryItem> items = new ObservableCollection<HistoryItem>();
            foreach(var item in SearchHistory)
            {
                items.Add(item.Value);
            }
            // CreateTime holds DateTime ticks, so a descending sort puts the latest search first:
            // a key stored at tick 200 comes before one stored at tick 100.
            return new ObservableCollection<HistoryItem>(items.OrderByDescending(it=>it.CreateTime));
        }

        internal ObservableCollection<HistoryItem> UpdateHistory(string key)
        {
            // Searching a key again replaces its item with a fresh time and moves it to the top,
            // without adding a second entry.
            SearchHistory[key] = new HistoryItem() { CreateTime = DateTime.Now.Ticks, SearchKey = key };
            Save();
            return getHistory();
        }

        internal void ClearHistory()
        {
            SearchHistory.Clear();
            Save();
        }

        protected override string OnTaskSnapshot()
        {
            string snapshot = "";
            foreach(var item in SearchHistory)
            {
                snapshot += item.Key;
                // Adds the key plus the ticks for each entry, so searching a key again changes the
                // snapshot and Save writes.
                snapshot += item.Value?.CreateTime.ToString();
            }
            Logging.Impl.Debug("snapshot==>" + snapshot);
            return snapshot;
        }

    }
}
