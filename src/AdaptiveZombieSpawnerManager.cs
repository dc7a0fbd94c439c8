using UnityEngine;

/// <summary>
/// Adaptive survival's spawner; wave is the wave that the player has reached.
/// </summary>
public class AdaptiveZombieSpawnerManager : MonoBehaviour
{
    public int wave = 1;
}
