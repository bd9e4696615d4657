using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Items
{
    /// <summary>
    /// Singleton that tracks registered racers for items that act on other players. Players are
    /// added and removed only through registerPlayer and unRegisterPlayer, so the list starts empty
    /// in Awake. getTargetPlayer picks the nearest eligible racer for a given position.
    /// allPlayerItemEffect hits everyone except the activating player and flashes the "Lightning
    /// Flash" GUITexture, which must exist in the scene when Awake runs.
    /// </summary>
    public class ItemEffectHandler : MonoBehaviour
    {
        public static ItemEffectHandler Instance { get; private set; }


        List<TiltControls> players;

        private GUITexture Flash;
        // Use this for initialization
        void Awake()
        {
            // A duplicate destroys itself and returns before creating a list or looking up the
            // flash texture.
            if (Instance != null && Instance != this)
            {
                Destroy(gameObject);
                return;
            }
            else
                Instance = this;

            players = new List<TiltControls>();

            Flash = GameObject.Find("Lightning Flash").GetComponent<GUITexture>();
        }

        public void registerPlayer(TiltControls newPlayer)
        {
            players.Add(newPlayer);
        }

        public void unRegisterPlayer(TiltControls oldPlayer)
        {
            players.Remove(oldPlayer);
        }

        public TiltControls getTargetPlayer(TiltControls activatingPlayer, Vector3 carPos)
        {
            TiltControls targetPlayer = null;

            foreach (TiltControls curr in players)
            {
                // Skips the activating player and anyone more than 1 unit ahead of carPos in z.
                // With carPos.z 10, a player at z 10.5 or 5 qualifies, but one at z 12 is skipped.
                if (curr == activatingPlayer ||
                    (Mathf.Abs(curr.transform.position.z - carPos.z) > 1f &&
                        (carPos.z < curr.transform.position.z)))
                {
                    continue;
                }
                else if (targetPlayer != null)
                {
                    // Among the candidates, the one with the smallest full 3D distance wins; on a
                    // tie the earlier one is kept.
                    if (Vector3.Distance(targetPlayer.transform.position, carPos) >
                        Vector3.Distance(curr.transform.position, carPos))
                        targetPlayer = curr;
                }
                else
                    targetPlayer = curr;

            }
            // The result is null when no registered player qualifies.
            return targetPlayer;
        }

        public void allPlayerItemEffect(TiltControls activatingPlayer)
        {
            StartCoroutine(LightningFlash());

            foreach (TiltControls curr in players)
            {
                if (curr != activatingPlayer)
                {
                    // Each player other than the activator gets the same hitBarrier(true) call.
                    curr.hitBarrier(true);
                }
            }
        }

        System.Collections.IEnumerator LightningFlash()
        {
            // Three on/off cycles of 0.05 seconds each, about 0.3 seconds of flashing.
            for (int flashes = 0; flashes < 3; flashes++)
            {
                Flash.enabled = true;
                yield return new WaitForSeconds(.05f);

                Flash.enabled = false;
                yield return new WaitForSeconds(.05f);
            }
        }
    }
}
