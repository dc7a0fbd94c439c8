using UnityEngine;

/// <summary>
/// The weapon that a crate display shows.
/// </summary>
public class RotateItem : MonoBehaviour
{
    public string weaponName;
    public int weaponId;
}
