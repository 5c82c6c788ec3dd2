/*
 * A single shared idle process. Starting it hides the tile selector, each frame does nothing, and
 * it leaves open sub-panels alone. The private constructor makes INSTANCE the only instance.
 */
using UnityEngine;

namespace Game
{
    internal class NothingInputProcess : InputProcessAdapter
    {
        public static readonly InputProcess INSTANCE = new NothingInputProcess();

        private NothingInputProcess()
        {
            
        }

        public override void Start()
        {
            GameSignals.HIDE_TILE_SELECTOR.Dispatch();
        }

        public override void Process()
        {
            
        }

        public override bool CloseSubPanelsBeforeStart
        {
            get { return false; }
        }
    }
}
