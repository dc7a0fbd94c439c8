using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The buy prompt. MenuManager.EquipWeapon sets cost and weapon before it shows the prompt.
/// </summary>
public class BuyConfirm : MonoBehaviour
{
    public int cost;
    public int weapon;
    public Text costText;
    public MenuManager menuManager;

    void OnEnable()
    {
        costText.text = cost.ToString();
    }

    public void Confirm()
    {
        menuManager.buyWeapon(weapon);
    }
}
