/*
 * Keeps per-user lists of recent inputs as one JSON map from user ID to list, stored in the
 * SearchHistory setting. Each public call reads the whole map afresh through GetAllHistoryData,
 * changes it in memory and writes it all back through SaveAllHistoryData, so the instance holds no
 * state between calls. Lists are newest first, and entries that differ only in case count as one.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Newtonsoft.Json;

namespace DraroDex.Plugins.UI.Common.Services
{
    public class InputHistoryService
    {
        /// <summary>
        /// Returns an empty map when the setting is blank, deserializes to null or cannot be
        /// parsed; after a parse failure, the next save writes back only what that caller added.
        /// </summary>
        private Dictionary<string, List<string>> GetAllHistoryData()
        {
            try
            {
                var resJson = Properties.Settings.Default.SearchHistory;
                if (string.IsNullOrWhiteSpace(resJson)) return new Dictionary<string, List<string>>();

                var data = JsonConvert.DeserializeObject<Dictionary<string, List<string>>>(resJson);
                return data ?? new Dictionary<string, List<string>>();
            }
            catch
            {
                return new Dictionary<string, List<string>>();
            }
        }

        private void SaveAllHistoryData(Dictionary<string, List<string>> data)
        {
            var serialized = JsonConvert.SerializeObject(data);
            Properties.Settings.Default.SearchHistory = serialized;
            // Persists the setting; assigning the property alone changes only the in-memory value.
            Properties.Settings.Default.Save();
        }

        public List<string> Load(string userID)
        {
            if (string.IsNullOrEmpty(userID)) return new List<string>();
            var allData = GetAllHistoryData();

            if (allData.ContainsKey(userID))
            {
                // The list comes from a fresh deserialization, so changing it does not alter the
                // stored history.
                return allData[userID];
            }

            return new List<string>();
        }

        public void Save(string userID, string input, int maxItems)
        {
            if (string.IsNullOrWhiteSpace(userID) || string.IsNullOrWhiteSpace(input))
                return;

            var allData = GetAllHistoryData();
            if (!allData.ContainsKey(userID))
                allData[userID] = new List<string>();

            var history = allData[userID];

            // Example: with ["foo","bar"], saving "Foo" removes "foo" and then inserts at the
            // front, giving ["Foo","bar"].
            history.RemoveAll(x => string.Equals(x, input, StringComparison.OrdinalIgnoreCase));
            history.Insert(0, input);

            // Truncation keeps the newest maxItems entries; a maxItems of 0 or less leaves an
            // empty list.
            if (history.Count > maxItems)
            {
                allData[userID] = history.Take(maxItems).ToList();
            }

            SaveAllHistoryData(allData);
        }

        public void Delete(string userID, string input)
        {
            if (string.IsNullOrWhiteSpace(userID) || string.IsNullOrWhiteSpace(input))
                return;

            var allData = GetAllHistoryData();
            if (allData.ContainsKey(userID))
            {
                var history = allData[userID];
                // Saves whenever the user has a list, even when no entry matched.
                history.RemoveAll(x => string.Equals(x, input, StringComparison.OrdinalIgnoreCase));
                SaveAllHistoryData(allData);
            }
        }
        public void Clear(string userID)
        {
            if (string.IsNullOrWhiteSpace(userID)) return;

            var allData = GetAllHistoryData();
            if (allData.ContainsKey(userID))
            {
                allData.Remove(userID);
                SaveAllHistoryData(allData);
            }
        }

        public void ClearAll()
        {
            // GetAllHistoryData reads an empty string as an empty map, so this removes the history
            // of every user at once.
            Properties.Settings.Default.SearchHistory = string.Empty;
            Properties.Settings.Default.Save();
        }
    }
    }
