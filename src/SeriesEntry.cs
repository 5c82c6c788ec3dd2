/*
 * Buffers points for one graph series in a local list and pushes them to the series only when
 * Update is called. Add and Clear alone do not change the drawn graph.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    [Serializable]
    public class SeriesEntry
    {
        [SerializeField] private WMG_Series series;

        [SerializeField]
        private List<Vector2> pointList = new List<Vector2>();

        public string Name => series.seriesName;

        public WMG_Series Series => series;

        public void Update()
        {
            series.pointValues.SetList(pointList);
        }

        public void Clear()
        {
            pointList.Clear();
        }

        public void Add(Vector2 point)
        {
            pointList.Add(point);
        }

        public float HighestYValue
        {
            get
            {
                // An empty list leaves float.MinValue, which the clamp below turns into 0. A
                // negative maximum also reports 0.
                var highest = float.MinValue;
                for (int i = 0, iEnd = pointList.Count; i < iEnd; ++i)
                {
                    var point = pointList[i];
                    if (point.y > highest) highest = point.y;
                }

                return Mathf.Max(highest, 0);
            }
        }
    }
}
