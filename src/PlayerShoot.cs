using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the player's four weapon slots (0 empty hands, 1 primary, 2 secondary, 3 melee) and the
/// shooting settings. Shooting, aiming and healing themselves are not part of these scripts.
/// </summary>
public class PlayerShoot : MonoBehaviour
{
    public int[] equippedWeapons = new int[4];
    public int currentWeaponSlot = 1;
    public bool automaticShoot;
    public bool semiAutomaticShoot;
    public bool levelPlayer;
    public float aimSensitivityMultiplier;
    public bool healing;
    public Animator healAnimator;
    public GameObject switchWeaponButton;
    public Button shootButton;
    public bool setShootButtonActive;
    public bool setSwitchButtonActive;

    // One object and one ammunition count per weapon id, 0 being empty hands.
    public GameObject[] weapons;
    public int[] ammo;
    public Text ammoText;

    public void SwitchWeapon(int weapon)
    {
        for (int i = 0; i < weapons.Length; i++)
        {
            weapons[i].SetActive(i == weapon);
        }
    }

    public void UpdateAmmo()
    {
        ammoText.text = ammo[equippedWeapons[currentWeaponSlot]].ToString();
    }

    /// <summary>
    /// Pickup button: takes the weapon that the last weaponPickup event offered into its slot.
    /// </summary>
    public void PickupWeapon()
    {
        Player player = GetComponent<Player>();
        equippedWeapons[player.weaponTypeToPickup] = player.weaponToPickup;
        currentWeaponSlot = player.weaponTypeToPickup;
        SwitchWeapon(player.weaponToPickup);
        UpdateAmmo();
        shootButton.gameObject.SetActive(setShootButtonActive);
        switchWeaponButton.SetActive(setSwitchButtonActive);
        player.pickupWeaponButton.gameObject.SetActive(false);

        if (player.eventPickup)
        {
            if (player.lastEvent.GetComponent<PlayerEvent>().nextEvent != null)
            {
                player.lastEvent.GetComponent<PlayerEvent>().nextEvent.SetActive(true);
            }
            player.lastEvent.SetActive(false);
        }
    }

    /// <summary>
    /// Switch button: moves to the next of slots 1 to 3.
    /// </summary>
    public void NextWeapon()
    {
        currentWeaponSlot = currentWeaponSlot % 3 + 1;
        SwitchWeapon(equippedWeapons[currentWeaponSlot]);
        UpdateAmmo();
    }
}
