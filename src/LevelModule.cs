/*
 * Holds a module's spawn points, its left camera limit and the height used to stack it.
 */
using UnityEngine;

public class LevelModule : MonoBehaviour
{
    public MuffinSpawnPoint[] muffinSpawnPoints;
    public Transform[] playerSpawnPoints;
    public Transform enemySpawnPoint;
    public Transform CameraLeftLimit;

    public float height;
}
