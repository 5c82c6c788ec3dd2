// Stand-in for the Graph Maker asset (WMG): an axis graph, its axes and their labels, its series
// of points and their nodes, and the tooltip that the pointer shows over a node. The graph keeps
// its series' points and its axes' ranges and labels so that they can be read; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list whose changes the graph shows on its next refresh.
/// </summary>
[Serializable]
public class WMG_List<T>
{
    private readonly List<T> list = new List<T>();

    public int Count => list.Count;

    public T this[int index] => list[index];

    public void SetList(IEnumerable<T> values)
    {
        list.Clear();
        list.AddRange(values);
    }
}

/// <summary>
/// One axis of a graph: its range and the labels of its ticks.
/// </summary>
[Serializable]
public class WMG_Axis
{
    [SerializeField]
    private float _AxisMinValue;

    [SerializeField]
    private float _AxisMaxValue;

    public float AxisMinValue
    {
        get => _AxisMinValue;
        set => _AxisMinValue = value;
    }

    public float AxisMaxValue
    {
        get => _AxisMaxValue;
        set => _AxisMaxValue = value;
    }

    public WMG_List<string> axisLabels = new WMG_List<string>();
}

/// <summary>
/// The node of a series' point, which the pointer hovers.
/// </summary>
public class WMG_Node
{
    internal readonly int index;

    internal WMG_Node(int index)
    {
        this.index = index;
    }
}

/// <summary>
/// The tooltip that the graph shows over a hovered node, with the text its labeler gives.
/// </summary>
[Serializable]
public class WMG_Graph_Tooltip
{
    public delegate string TooltipLabeler(WMG_Series aSeries, WMG_Node aNode);

    public TooltipLabeler tooltipLabeler;
}

/// <summary>
/// A graph with an x and a y axis, over which its series are plotted.
/// </summary>
public class WMG_Axis_Graph : MonoBehaviour
{
    public bool resizeEnabled;

    public int tooltipNumberDecimals;

    public WMG_Axis xAxis = new WMG_Axis();

    public WMG_Axis yAxis = new WMG_Axis();

    public WMG_Graph_Tooltip theTooltip = new WMG_Graph_Tooltip();

    /// <summary>
    /// The asset redraws the graph from its series' points and axes here; nothing is drawn.
    /// </summary>
    public void Refresh()
    {
    }

    /// <summary>
    /// The pointer enters the node of a series' point: the text that the tooltip shows.
    /// </summary>
    public string PointerEnter(WMG_Series series, int pointIndex)
    {
        return theTooltip.tooltipLabeler(series, new WMG_Node(pointIndex));
    }
}

/// <summary>
/// A named series of points on a graph.
/// </summary>
public class WMG_Series : MonoBehaviour
{
    public string seriesName;

    public WMG_Axis_Graph theGraph;

    public WMG_List<Vector2> pointValues = new WMG_List<Vector2>();

    public Vector2 getNodeValue(WMG_Node aNode)
    {
        return pointValues[aNode.index];
    }
}
