/*
 * Keeps a report panel of one pooled row per zone of a given zone type, with subclasses supplying
 * ZoneType, StaffType and the prefab name. Zone creation and merging only mark the panel dirty,
 * while zone removal recycles the row at once and also marks it dirty. UpdateDisplay reloads the
 * zone list when dirty, creates or re-initialises a row per zone, sorts the rows into the grid and
 * sums daily usage into the footer. Each day change saves the rows' total usage, and serialization
 * writes one element per row; deserialization reads them back by position against the current zone
 * list.
 */
using System.Collections.Generic;
using Common;
using Common.Query;
using Common.Signal;
using Common.Xml;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Game
{
    public class ReportHandler<T> : SignalHandlerAcademiaComponent where T: ReportGridRow
    {  
        /// <summary>
        /// Orders rows by ascending integer type (0 for public zones, 1 for staff-only zones by
        /// default).
        /// </summary>
        private static int SortByType (T arg1, T arg2)
        {
            return arg1.Type - arg2.Type;
        }

        private static int SortByName(T arg1, T arg2)
        {
            // Ordinal comparison sorts by character code, so it is case-sensitive and ignores
            // culture.
            return string.Compare(arg1.ZoneName, arg2.ZoneName, System.StringComparison.Ordinal);
        }

        private static int SortByDailyUsage(T arg1, T arg2)
        {
            return arg1.DailyUsage - arg2.DailyUsage;
        }

        [SerializeField]
        protected GameObject viewRoot;

        [SerializeField] 
        protected PrefabManager pool;

        [SerializeField]
        protected RectTransform gridContentRoot;

        [SerializeField]
        protected RectTransform emptyRow;

        [SerializeField]
        protected RectTransform footerRow;

        [SerializeField]
        protected Text totalDailyUsage;
        
        /// <summary>
        /// Starts false, so until a zone signal arrives UpdateDisplay works from the initially
        /// empty zone list.
        /// </summary>
        private bool dirty = false;
        /// <summary>
        /// Index into SortData: 0 sorts by type, 1 by name and 2 by daily usage.
        /// </summary>
        private int sortDataIndex;

        protected readonly List<T> RowList = new List<T>(8);
        protected readonly Dictionary<Zone, T> RowMap = new Dictionary<Zone, T>(8);
        /// <summary>
        /// Each entry holds its own ascending flag, which Sort(int) toggles.
        /// </summary>
        protected GridColumnSortData<T>[]  SortData = 
        {
            new GridColumnSortData<T>(SortByType),
            new GridColumnSortData<T>(SortByName), 
            new GridColumnSortData<T>(SortByDailyUsage), 
        };
        
        // Report needs to know when a zone is destroyed so its row no longer references it
        // and it needs to know when a zone has had an instrument removed or added to be able
        // to update its display.

        [SerializeField] private Text salaryCost;
        [SerializeField] private Sprite[] icons;
        /// <summary>
        /// Static in a generic class, so each row type T gets its own writer.
        /// </summary>
        private static readonly InstanceWriter WRITER= new InstanceWriter(typeof(T));
        protected StaffType StaffType;
        protected ZoneType ZoneType;
        protected string PrefabName;
        private SimpleList<Zone> zoneList = new SimpleList<Zone>();

        protected override void Awake()
        {
            base.Awake();
            Assertion.AssertNotNull(viewRoot);
            Assertion.AssertNotNull(pool);
            Assertion.AssertNotNull(gridContentRoot);
            Assertion.AssertNotNull(emptyRow);
            Assertion.AssertNotNull(footerRow);
            
            AddSignalListener(GameSignals.ZONE_CREATED, OnZoneCreated);
            AddSignalListener(GameSignals.ZONE_MERGED, OnZoneMerged);
            AddSignalListener(GameSignals.ZONE_REMOVED, OnZoneRemoved);
            AddSignalListener(GameSignals.TRANSITION_TO_NEXT_DAY, SaveTotalUsage);
            AddSignalListener(GameSignals.CLOSE_ALL_PANELS, OnCloseAll);
        }

        private static void OnCloseAll(ISignalParameters parameters)
        {
            GameSignals.TOGGLE_OFF_REPORTS_PANEL.Dispatch();
        }
        
        protected void UpdateSalaryCost(ISignalParameters parameters)
        {
            // E.g. 3 staff at 50 a day shows "$150/day", with the lower-cased localized word for
            // day.
            var total = StaffType.Count * StaffType.DailySalary;
            var day = LocalizationCenter.GetTranslation("Day").ToLower();
            salaryCost.text = "$" + total + "/" + day;
        }

        private void SaveTotalUsage(ISignalParameters parameters)
        {
            // Nothing is saved before school starts, and zones without a row are skipped.
            if (!GameQueries.IS_SCHOOL_STARTED.Execute()) return;
            if (zoneList == null) return;
            for (var i = 0; i < zoneList.Count; i++)
            {
                var zone = zoneList[i];
                if (!RowMap.ContainsKey(zone)) continue;
                RowMap[zone].SaveTotalUsage();
            }
        }

        /// <summary>
        /// Only merges for this panel's zone type mark the panel dirty.
        /// </summary>
        private void OnZoneMerged(ISignalParameters parameters)
        {
            // mark this as dirty for a refresh in the next cycle
            if ((parameters.GetParameter("ZoneType") as string).EqualsFast(ZoneType.Id)) OnZoneAddedOrMerged();
        }

        private void OnZoneRemoved(ISignalParameters parameters)
        {
            // update display to mark as empty / remove it completely
            var zone = parameters.GetParameter("Zone") as Zone;
            if (zone.Type.EqualsFast(ZoneType.Id)) OnZoneRemoved(zone);
        }
     
        /// <summary>
        /// Dirty is set even when the zone has no row, so the next update reloads the zone list;
        /// the row is recycled before it is dropped from the list and the map.
        /// </summary>
        protected virtual void OnZoneRemoved(Zone zone)
        {
            dirty = true;
            if (!RowMap.ContainsKey(zone)) return;
            RowMap[zone].Recycle();
            RowList.Remove(RowMap[zone]);
            RowMap.Remove(zone);
        }

        private void OnZoneCreated(ISignalParameters parameters)
        {
            var zone = parameters.GetParameter("Zone") as Zone;
            if (zone.Type.EqualsFast(ZoneType.Id)) OnZoneAddedOrMerged();
        }

        protected virtual void OnZoneAddedOrMerged()
        {
            dirty = true;
        }
        
        protected void OnOpen(ISignalParameters parameters)
        { 
            UpdateDisplay();
        }

        protected void UpdateDisplay()
        {
            if (dirty)
            {
                zoneList = ZoneUtils.GetZonesOfType(ZoneType.Id);
                dirty = false;
            }
            
            // The salary label is optional.
            if(salaryCost != null) UpdateSalaryCost(null);
            UpdateDisplay(GameQueries.GET_TOTAL_DAYS.Execute());
        }

        protected void UpdateIfDirty()
        {
            if(!dirty) return;
            UpdateDisplay();
        }

        private void UpdateDisplay(int totalDays)
        {
            // Existing rows are re-initialised on every update so that their type, icon and usage
            // stay current.
            if (zoneList == null) return;
            for (var i = 0; i < zoneList.Count; i++)
            {
                var zone = zoneList[i];
                if (RowMap.ContainsKey(zone))
                {
                    RowMap[zone].Init(zone, DetermineZoneType(zone));
                    // The icon index is the row's Type, so with the default DetermineZoneType the
                    // icons array needs two entries once staff-only zones exist.
                    if(icons.Length > 0) RowMap[zone].Icon.sprite = icons[RowMap[zone].Type];
                    RowMap[zone].UpdateDisplay(totalDays);
                }
                else
                {
                    // New rows come from the pool; their first-sibling placement is overridden by
                    // Sort below.
                    var obj = pool.Request(PrefabName);
                    var t = obj.transform;
                    t.SetParent(gridContentRoot);
                    t.SetAsFirstSibling();
                    t.localScale = VectorUtils.ONE;
                    var component = obj.GetComponent<T>();
                    Assertion.AssertNotNull(component);
                    component.Init(zone, DetermineZoneType(zone)); // need to do this prior to setting icon as I cache the zone type before
                    //so I use it as an index
                    if (component.Icon != null && icons.Length > 0)
                    {
                        component.Icon.sprite = icons[component.Type];
                    }
                    RowMap.Add(zone, component);
                    RowList.Add(component);
                    component.UpdateDisplay(totalDays);
                }          
            }       
            Sort();
            UpdateFooter();
        }

        protected virtual void UpdateFooter()
        {
            var sum = 0;
            for (var i = 0; i < RowList.Count; i++)
            {
                sum += RowList[i].DailyUsage;
            }

            totalDailyUsage.text = sum.ToString();
        }

        /// <summary>
        /// After the list is sorted, each row is moved to the end in turn so that the hierarchy
        /// order matches the list; the empty-state row is then shown only when there are no rows,
        /// and the footer is always placed last.
        /// </summary>
        private void Sort()
        {
            RowList.Sort(SortData[sortDataIndex]);
            var count = RowList.Count;
            for (var i = 0; i < count; i++)
            {
                RowList[i].SetAsLastSibling();
            }

            if (count == 0)
            {
                emptyRow.gameObject.Activate();
                emptyRow.SetAsLastSibling();   
            }
            else emptyRow.gameObject.Deactivate();

            footerRow.SetAsLastSibling();
        }

        /// <summary>
        /// Clicking the active column again reverses its direction, while switching columns keeps
        /// the new column's stored direction.
        /// </summary>
        public void Sort(int newSortDataIndex)
        {
            if(sortDataIndex == newSortDataIndex)
            {
                SortData[sortDataIndex].ToggleAscending();
            }
            else
            {
                sortDataIndex = newSortDataIndex;
            }
            Sort();
        }

        protected virtual int DetermineZoneType(Zone zone)
        {
            return zone.StaffOnly ? 1 : 0;
        }

        public override void Serialize(System.Xml.XmlWriter writer)
        {
            // Writes one element per row, in the current sort order.
            foreach (var row in RowList)
            {
                WRITER.Write(writer, row);
            }
        }
        
        public override void Deserialize(SimpleXmlNode node)
        {
            // OnOpen first builds the rows from the zone list; child i is then paired with
            // zoneList[i], so the saved order has to match the zone order. Children with other
            // tags still use up an index, and an unreadable count leaves num at 0.
            OnOpen(null);
            for(var i = 0;i<node.Children.Count;i++)
            {
                var child = node.Children[i];
                if(child.TagName == PrefabName)
                {
                    int.TryParse(child.GetAttribute("TotalUseCount"), out var num);
                    if(i < zoneList.Count) RowMap.Find(zoneList[i]).TotalUseCount = num;
                } 
            }
        }
    }
}
