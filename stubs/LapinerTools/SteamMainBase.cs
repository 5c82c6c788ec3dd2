// Stand-in for the Steam asset's base of its main objects (LapinerTools.Steam): the one instance of
// each, made on first use.
using UnityEngine;

namespace LapinerTools.Steam
{
    public class SteamMainBase<T> : MonoBehaviour where T : SteamMainBase<T>
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return instance;
            }
        }

        public static bool IsInstanceSet => instance != null;
    }
}
