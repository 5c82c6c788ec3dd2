namespace Game
{
    /// <summary>
    /// The terms of a tooltip's header and body, by the id of what it describes.
    /// </summary>
    public static class TooltipUtils
    {
        public static string ToTooltipHeaderKey(string id)
        {
            return "Tooltips/" + id + ".TTHeader";
        }

        public static string ToTooltipBodyKey(string id)
        {
            return "Tooltips/" + id + ".TTBody";
        }
    }
}
