namespace Game
{
    /// <summary>
    /// What a TileConnectionLabelingManager labels: where a tile's label is kept, which tiles divide
    /// regions, which objects call for a new pass and what a region that reaches the lot's edge
    /// means.
    /// </summary>
    public interface ITileLabelingStrategy
    {
        int GetLabel(Tile tile);

        int GetTimestamp(Tile tile);

        /// <summary>
        /// A divider belongs to no region: it is marked with label 0.
        /// </summary>
        bool IsDivider(Tile tile);

        void MarkLabel(Tile tile, int label, int timestamp);

        /// <summary>
        /// Whether placing the object calls for a new pass; tileFlag is how the object covers the
        /// tile it was placed on.
        /// </summary>
        bool ShouldFlood(ObjectData objectData, int tileFlag);

        /// <summary>
        /// Called after a pass for each tile on the lot's edge.
        /// </summary>
        void ProcessEdge(Tile edgeTile);
    }
}
