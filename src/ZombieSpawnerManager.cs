using UnityEngine;

/// <summary>
/// Survival's spawner; wave is the wave that the player has reached.
/// </summary>
public class ZombieSpawnerManager : MonoBehaviour
{
    public int wave = 1;
}
