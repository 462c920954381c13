/*
 * Holds a convoy route and spawns convoy prefabs. CheckWPIdx gives a waypoint's index, or -1 when
 * it is the last waypoint or not in the list.
 */
using UnityEngine;

public class ConvoyManager : MonoBehaviour {

	public Transform[] waypoints;
    public Transform convoySpawnPoint;
    public GameObject[] convoyPrefabs;

    public int index = 0;

    public int CheckWPIdx(Transform target)
    {
        for (int i = 0; i < waypoints.Length; i++) {

            if(waypoints[i] == target) {

                if (i == (waypoints.Length - 1)) {
                    return -1;
                }
                else {
                    return i;
                }
            }
        }

        return -1;
    }

    public void SpawnNewConvoy() 
    {
        // The prefab is chosen by index, which must be within convoyPrefabs.
        GameObject.Instantiate
            (
                convoyPrefabs[index], 
                convoySpawnPoint.position, 
                convoySpawnPoint.rotation
            );
    }
}
