using Unity.Entities;

namespace CommonEcs
{
    /// <summary>
    /// A signal: shows or hides every renderer that draws the tiles holding one bit flag (a debug
    /// layer, such as the roads').
    /// </summary>
    public struct SetAllBitFlagRendererVisibility : IComponentData
    {
        public readonly int bitFlag;
        public readonly bool visible;

        public SetAllBitFlagRendererVisibility(int bitFlag, bool visible)
        {
            this.bitFlag = bitFlag;
            this.visible = visible;
        }
    }
}
