/*
 * Spawns the racers for a race: a local player, one networked player per other Photon player when
 * connected, then random AI racers until four exist. Awake keeps a single instance, and the static
 * SpawnRacers call goes through it, so Awake must run first.
 */
using System.Collections.Generic;
using UnityEngine;

public class Spawner : MonoBehaviour
{
    public static Spawner Instance { get; private set; }
    public GameObject playerPrefab;
    public GameObject networkPlayerPrefab;
    [SerializeField]
    private GameObject[] AIPrefabs;

    public static void SpawnRacers()
    {
        Instance.SpawnRacersInternal();
    }

    private List<GameObject> spawnedRacers = new List<GameObject>();
    private void SpawnRacersInternal()
    {
        spawnedRacers.Clear();
        spawnedRacers.Add(Instantiate(playerPrefab, new Vector3(0, 0.77f, 39), Quaternion.Euler(new Vector3(0, 180, 0))));

        if (PhotonMultiplayer.Instance != null && !PhotonMultiplayer.Instance.Disconnected())
        {
            foreach (PhotonPlayer otherPlayer in PhotonNetwork.otherPlayers)
            {
                spawnedRacers.Add(Instantiate(networkPlayerPrefab));
            }
        }

        // Example: local player plus one remote gives two AI; four or more humans add none.
        while (spawnedRacers.Count < 4)
        {
            GameObject cpu = Instantiate(AIPrefabs[Random.Range(0, AIPrefabs.Length)], new Vector3(0, 0.77f, 39), Quaternion.Euler(new Vector3(0, 180, 0)));
            spawnedRacers.Add(cpu);
        }
    }

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            // A later duplicate removes itself, so Instance keeps the first.
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }
}
