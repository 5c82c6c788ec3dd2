using System.IO;
using Common;
using Common.Query;
using Common.Signal;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Makes the view of each object placed on the lot (the prefab of its id, else an empty
    /// object) at the middle of its tiles, has its renderer draw it when its data names one
    /// ("Renderer") and its sprite view make its sprites; it recycles the view when the object
    /// goes. It answers RequestTileObject (a new object of the prefab of that name) and
    /// GetTileStreamingPath (the file of a tile item's picture under the streaming assets).
    /// </summary>
    public class TileItemViewManager : SignalHandlerAcademiaComponent
    {
        private const string PICTURES_FOLDER = "BaseGame/Tiles";

        [SerializeField]
        private GameObject[] prefabs;

        [SerializeField]
        private TileRenderer[] renderers;

        /// <summary>
        /// The view that a renderer draws, which the objects it requests join.
        /// </summary>
        private Transform rendered;

        protected override void Awake()
        {
            base.Awake();
            AddSignalListener(GameSignals.OBJECT_ADDED, OnObjectAdded);
            AddSignalListener(GameSignals.OBJECT_REMOVED, OnObjectRemoved);
            QuerySystem.RegisterResolver("RequestTileObject", request => RequestTileObject((string)request.GetParameter("Name")));
            QuerySystem.RegisterResolver("GetTileStreamingPath", request =>
                Path.Combine(Application.streamingAssetsPath, PICTURES_FOLDER, (string)request.GetParameter("ID") + ".png"));
        }

        private GameObject RequestTileObject(string prefabName)
        {
            GameObject prefab = System.Array.Find(prefabs, candidate => candidate.name == prefabName);
            GameObject instance = prefab != null ? Instantiate(prefab, rendered) : new GameObject(prefabName);
            instance.name = prefabName;
            if (prefab == null && rendered != null)
            {
                instance.transform.SetParent(rendered, false);
            }
            instance.SetActive(true);
            return instance;
        }

        private void OnObjectAdded(ISignalParameters parameters)
        {
            var objectData = (ObjectData)parameters.GetParameter("ObjectData");
            if (objectData.Layer == "Zones")
            {
                return;
            }
            GameObject view = RequestTileObject(objectData.TileData.Id);
            view.transform.SetParent(transform);
            view.transform.position = objectData.ResolveCenter();
            TileItemView tileItemView = view.GetComponent<TileItemView>() ?? view.AddComponent<TileItemView>();
            tileItemView.TileItem = new TileItem(objectData, TileUtils.ResolveTile(objectData.MinPos));
            objectData.View = tileItemView;

            string rendererName = objectData.TileData.GetProperty("Renderer");
            TileRenderer tileRenderer = rendererName == null ? null : System.Array.Find(renderers, candidate => candidate.name == rendererName);
            if (tileRenderer != null)
            {
                rendered = view.transform;
                tileRenderer.Render(tileItemView.TileItem);
                rendered = null;
            }
            view.GetComponent<ObjectSpriteView>()?.Init(objectData, objectData.Orientation);
        }

        private void OnObjectRemoved(ISignalParameters parameters)
        {
            var objectData = (ObjectData)parameters.GetParameter("ObjectData");
            if (objectData.View == null)
            {
                return;
            }
            objectData.View.GetComponent<ObjectSpriteView>()?.Recycle();
            Destroy(objectData.View.gameObject);
        }
    }
}
