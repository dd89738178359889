using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the enemies of the current wave; each one that dies takes itself off the list.
/// </summary>
public class WaveManagerController : MonoBehaviour
{
    [Header("Wave Settings")]
    public List<GameObject> enemies = new List<GameObject>();

    public void NotifyEnemyKilled(GameObject enemy)
    {
        enemies.Remove(enemy);
    }
}
