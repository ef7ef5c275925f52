// Stands in for the ad network (AdMob rewarded video): "plays" a video for a while on the frame loop and reports it watched.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AdNetwork
{
    public static class RewardedVideo
    {
        /// <summary>Game seconds a video plays before it reports back.</summary>
        public static float PlaySeconds = 1f;
        /// <summary>The unit ids of the videos requested, in order.</summary>
        public static readonly List<string> Shown = new List<string>();

        static Player player;

        /// <summary>Plays the video of that unit and calls back with true once it was watched to the end (false if none could be shown).</summary>
        public static void Show(string unitId, Action<bool> onFinished)
        {
            Shown.Add(unitId);
            if (string.IsNullOrEmpty(unitId)) { onFinished?.Invoke(false); return; }
            if (!player)
            {
                var go = new GameObject("AdNetwork");
                UnityEngine.Object.DontDestroyOnLoad(go);
                player = go.AddComponent<Player>();
            }
            player.StartCoroutine(player.Play(onFinished));
        }

        sealed class Player : MonoBehaviour
        {
            internal IEnumerator Play(Action<bool> onFinished)
            {
                yield return new WaitForSeconds(PlaySeconds);
                onFinished?.Invoke(true);
            }
        }
    }
}
