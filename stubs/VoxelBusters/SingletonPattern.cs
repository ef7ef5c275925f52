// Stand-in for VoxelBusters' SingletonPattern<T>: one live component of T, found or made on first use and kept across scene loads.
using UnityEngine;

namespace VoxelBusters.DesignPatterns
{
    public class SingletonPattern<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T s_instance;

        public static T Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = FindObjectOfType<T>();
                    if (s_instance == null)
                        s_instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    DontDestroyOnLoad(s_instance.gameObject);
                }
                return s_instance;
            }
        }
    }
}
