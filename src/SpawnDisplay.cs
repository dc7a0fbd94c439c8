using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A weapon's display in the armory: its price and its equip button.
/// </summary>
public class SpawnDisplay : MonoBehaviour
{
    public int cost;
    public Text equipText;
    public Image equipButton;
}
