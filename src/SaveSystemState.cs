using System.IO;
using Common.Signal;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The save system's state that the built game reads, until area E's PersistenceManager comes
    /// in and owns it (this class then goes): the saves folder (Saves under the persistent data
    /// path, made when the scene starts) and whether a save is being loaded (from
    /// DESERIALIZATION_STARTED to DESERIALIZATION_DONE, which the loader dispatches).
    /// </summary>
    public class SaveSystemState : SignalHandlerAcademiaComponent
    {
        private const string PATH_SUFFIX = "/Saves";

        private string savesFolder;
        private bool deserializing;

        protected override void Awake()
        {
            base.Awake();
            savesFolder = Application.persistentDataPath + PATH_SUFFIX;
            Directory.CreateDirectory(savesFolder);
            GameQueries.GET_SAVES_FOLDER.RegisterProvider(_ => savesFolder);
            GameQueries.IS_DESERIALIZING.RegisterProvider(_ => deserializing);
            AddSignalListener(GameSignals.DESERIALIZATION_STARTED, OnDeserializationStarted);
            AddSignalListener(GameSignals.DESERIALIZATION_DONE, OnDeserializationDone);
        }

        private void OnDeserializationStarted(ISignalParameters parameters)
        {
            deserializing = true;
        }

        private void OnDeserializationDone(ISignalParameters parameters)
        {
            deserializing = false;
        }
    }
}
