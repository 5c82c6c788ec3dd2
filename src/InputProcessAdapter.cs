/*
 * A default InputProcess in which every lifecycle method (Start, Process, Pause, Resume, Cancel)
 * does nothing, so subclasses override only the ones they need. It also stores a tile item id, a
 * source tile item and a requesting game object for subclasses to read.
 */
using UnityEngine;

namespace Game
{
    public class InputProcessAdapter : InputProcess
    {
        private string tileItemId;
        private TileItem sourceTileItem;
        private GameObject requestor;

        public string TileItemId
        {
            get { return tileItemId; }
            set { tileItemId = value; }
        }

        /// <summary>
        /// Defaults to true. Processes that drag return false while a drag is active, so it is not
        /// interrupted over UI.
        /// </summary>
        public virtual bool SuspendIfOverUi
        {
            get { return true; }
        }

        public TileItem SourceTileItem
        {
            get { return sourceTileItem; }
            set { sourceTileItem = value; }
        }

        public GameObject Requestor
        {
            get { return requestor; }
            set { requestor = value; }
        }

        /// <summary>
        /// Defaults to true. Several processes here return false to keep panels open.
        /// </summary>
        public virtual bool CloseSubPanelsBeforeStart
        {
            get { return true; }
        }

        public virtual void Start()
        {
            
        }

        public virtual void Process()
        {

        }

        public virtual void Pause()
        {
            
        }

        public virtual void Resume()
        {
            
        }

        public virtual void Cancel()
        {
            
        }
    }
}
