using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace GrushDataManage
{
    /// <summary>
    /// Game data kept on the device (PlayerPrefs): the last session's seconds per surface, its
    /// time and score, and the brush temperature per day.
    /// </summary>
    public static class GameDataManager
    {
        private const string LastIds = "BrushDataLIds";

        public static void SetFloat(string key, float value)
        {
            PlayerPrefs.SetString(key, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// 0 when nothing is stored under key.
        /// </summary>
        public static float GetFloat(string key)
        {
            float value;
            float.TryParse(PlayerPrefs.GetString(key), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            return value;
        }

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }

        public static string GetString(string key)
        {
            return PlayerPrefs.GetString(key);
        }

        /// <summary>
        /// Keeps a surface's seconds ("<tooth>_outside", "_inside", "_up") for the last session.
        /// </summary>
        public static void SetBrushDataLArray(string toothId, int seconds)
        {
            string ids = PlayerPrefs.GetString(LastIds);
            if (Array.IndexOf(ids.Split('|'), toothId) < 0)
            {
                PlayerPrefs.SetString(LastIds, ids == string.Empty ? toothId : ids + "|" + toothId);
            }
            PlayerPrefs.SetInt(LastIds + toothId, seconds);
        }

        /// <summary>
        /// The last session's surfaces and seconds, as the server's selectLastBrushSession reply.
        /// </summary>
        public static BrushDataLast GetBrushDataLArray()
        {
            BrushDataLast last = new BrushDataLast();
            last.BrushDataArray = new List<BrushData>();
            foreach (string id in PlayerPrefs.GetString(LastIds).Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                BrushData data = new BrushData();
                data.t_toooth_id = id;
                data.t_brush_tooth_duration = PlayerPrefs.GetInt(LastIds + id);
                last.BrushDataArray.Add(data);
            }
            return last;
        }
    }
}
