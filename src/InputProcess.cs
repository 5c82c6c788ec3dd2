/*
 * Contract for an input process with a start, per-step process, pause, resume and cancel
 * lifecycle, carrying a tile item id, a source tile item and a requesting object.
 */
using System;
using UnityEngine;
using ShadowStar;
using Common.Signal;

using Object = UnityEngine.Object;


namespace Game
{
    interface InputProcess
    {

        void Start();
        void Process();
        void Pause();
        void Resume();
        void Cancel();
        string TileItemId { get; set; }
        TileItem SourceTileItem { get; set; }
        bool SuspendIfOverUi { get; }
        GameObject Requestor { get; set; }
        bool CloseSubPanelsBeforeStart { get; }
    }
}
