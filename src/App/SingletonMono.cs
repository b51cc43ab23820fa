using UnityEngine;

namespace DordaTra.LCC.App
{
    /// <summary>
    /// One instance per scene: the one already there, else a new GameObject carrying T.
    /// </summary>
    public abstract class SingletonMono<T> : MonoBehaviour where T : SingletonMono<T>
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance == null)
                        _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }

                return _instance;
            }
        }
    }
}
