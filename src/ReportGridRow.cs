using System.Collections.Generic;
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// A report's row for one zone: its kind (an index into GetTypeNames, also its icon's), its
    /// name and how much its objects are used a day, counted from the use counts that the
    /// characters' uses raise (UseCountTracker, cleared each day). The uses of the days gone by
    /// are kept in TotalUseCount (SaveTotalUsage, as a day ends) and saved with the report; the
    /// daily usage is their average over the days, today's included. A row that a zone's details
    /// show (zoneDetailsRow) takes the usage through UpdateZoneDailyUsage instead.
    /// </summary>
    public abstract class ReportGridRow : AcademiaComponent
    {
        [SerializeField]
        private Image icon;

        [SerializeField]
        private Text typeLabel;

        [SerializeField]
        private Text zoneNameLabel;

        [SerializeField]
        private Text dailyUsageLabel;

        [SerializeField]
        private bool zoneDetailsRow;

        private int todayUseCount;

        public Image Icon => icon;

        public int Type { get; private set; }

        public string ZoneName => Zone?.Name ?? "";

        public int DailyUsage { get; protected set; }

        [Persist]
        public int TotalUseCount { get; set; }

        protected Zone Zone { get; private set; }

        protected virtual void Awake()
        {
        }

        /// <summary>
        /// The names (terms) of the row's kinds, by Type.
        /// </summary>
        protected abstract string[] GetTypeNames();

        public virtual void Init(Zone zone, int type)
        {
            Zone = zone;
            Type = type;
        }

        public virtual void UpdateDisplay(int totalDays)
        {
            todayUseCount = 0;
            UpdateUsage();
            if (zoneDetailsRow)
            {
                UpdateZoneDailyUsage();
            }
            else
            {
                DailyUsage = ComputeDailyUsage(totalDays);
            }
            if (typeLabel != null)
            {
                typeLabel.text = LocalizationCenter.GetTranslation(GetTypeNames()[Type]);
            }
            if (zoneNameLabel != null)
            {
                zoneNameLabel.text = ZoneName;
            }
            if (dailyUsageLabel != null)
            {
                dailyUsageLabel.text = DailyUsage.ToString();
            }
        }

        /// <summary>
        /// Counts the zone's objects, adding the uses of each kind through ComputeUsage.
        /// </summary>
        protected virtual void UpdateUsage()
        {
        }

        protected virtual void ComputeUsage(IReadOnlyList<ObjectData> objectData)
        {
            for (int i = 0; i < objectData.Count; i++)
            {
                UseCountTracker tracker = objectData[i].GetComponent<UseCountTracker>();
                if (tracker != null)
                {
                    todayUseCount += tracker.UseCount;
                }
            }
        }

        protected virtual void UpdateZoneDailyUsage()
        {
            DailyUsage = ComputeDailyUsage(GameQueries.GET_TOTAL_DAYS.Execute());
        }

        private int ComputeDailyUsage(int totalDays)
        {
            return (TotalUseCount + todayUseCount) / Mathf.Max(1, totalDays);
        }

        /// <summary>
        /// Keeps the day's uses before the day's counts are cleared.
        /// </summary>
        public void SaveTotalUsage()
        {
            todayUseCount = 0;
            UpdateUsage();
            TotalUseCount += todayUseCount;
        }

        public void SetAsLastSibling()
        {
            transform.SetAsLastSibling();
        }

        public void Recycle()
        {
            Zone = null;
            TotalUseCount = 0;
            GetComponent<SwarmItem>().Recycle();
        }
    }
}
