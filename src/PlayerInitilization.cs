/*
 * Applies saved PlayerPrefs settings to the tagged Player at scene start: look and aim
 * sensitivity, three loadout slots, shooting mode and graphics tier. SetGraphicsQuality maps a
 * tier to post-processing switches and a Unity quality level, then writes the tier back, so Awake
 * both applies and re-saves it. Missing keys read as 0. That selects the lowest graphics tier and
 * neither automatic nor semi-automatic fire.
 */
using UnityEngine;

public class PlayerInitilization : MonoBehaviour
{
    public UnityEngine.PostProcessing.PostProcessingProfile postProccessing;

    /// <summary>
    /// Stays null when the scene has no Lights-tagged object; SetGraphicsQuality checks it before
    /// use.
    /// </summary>
    GameObject lights;

    void Awake()
    {
        // Assumes a Player-tagged object with RigidbodyFirstPersonController, PlayerShoot and
        // Player components; every GetComponent call below relies on it.
        GameObject player = GameObject.FindGameObjectWithTag("Player");

        if (GameObject.FindGameObjectWithTag("Lights"))
        {
            lights = GameObject.FindGameObjectWithTag("Lights");
        }

        //SET SENS
        player.GetComponent<RigidbodyFirstPersonController>().mouseLook.XSensitivity = PlayerPrefs.GetFloat("LookSensitivity");
        player.GetComponent<RigidbodyFirstPersonController>().mouseLook.YSensitivity = PlayerPrefs.GetFloat("LookSensitivity");

        //SET WEAPONS
       player.GetComponent<PlayerShoot>().equippedWeapons[1] = PlayerPrefs.GetInt("PrimaryWeapon");
       // Slots 1 to 3 come from the saved loadout. Slot 0 keeps its scene value, and Player
       // switches back to it on death and when picking up the ladder.
       player.GetComponent<PlayerShoot>().equippedWeapons[2] = PlayerPrefs.GetInt("SecondaryWeapon");
       player.GetComponent<PlayerShoot>().equippedWeapons[3] = PlayerPrefs.GetInt("MeleeWeapon");

        // 1 selects automatic fire and hides the shoot joystick. 2 selects semi-automatic fire and
        // shows it. Any other value clears both modes and shows the joystick.
        if (PlayerPrefs.GetInt("AutomaticShoot") == 1)
        {
            player.GetComponent<PlayerShoot>().automaticShoot = true;
            player.GetComponent<PlayerShoot>().semiAutomaticShoot = false;
            player.GetComponent<Player>().shootJoystick.SetActive(false);
        }else if(PlayerPrefs.GetInt("AutomaticShoot") == 2)
        {
            player.GetComponent<PlayerShoot>().automaticShoot = false;
            player.GetComponent<PlayerShoot>().semiAutomaticShoot = true;
            player.GetComponent<Player>().shootJoystick.SetActive(true);
        }else
        {
            player.GetComponent<PlayerShoot>().automaticShoot = false;
            player.GetComponent<PlayerShoot>().semiAutomaticShoot = false;
            player.GetComponent<Player>().shootJoystick.SetActive(true);
        }

        // Non-level players start holding the primary weapon; level players keep the weapon
        // already equipped.
        if (!player.GetComponent<PlayerShoot>().levelPlayer)
        {
            player.GetComponent<PlayerShoot>().SwitchWeapon(player.gameObject.GetComponent<PlayerShoot>().equippedWeapons[1]);
        }
        player.GetComponent<PlayerShoot>().UpdateAmmo();
        player.GetComponent<PlayerShoot>().aimSensitivityMultiplier = PlayerPrefs.GetFloat("AimSensitivity");

        //SET GRAHPICS
        Application.targetFrameRate = PlayerPrefs.GetInt("TargetFps");

        SetGraphicsQuality(PlayerPrefs.GetInt("GraphicsQuality"));
    }

    private void Update()
    {
        // Wiping the saved data with J is for development builds only.
        if(Debug.isDebugBuild && Input.GetKey(KeyCode.J))
        {
            PlayerPrefs.DeleteAll();
        }
    }

    /// <summary>
    /// Tiers 0 to 3 map to quality levels 1 to 4 and add effects in steps: 0 has none, 1 adds color
    /// grading, 2 adds bloom and vignette, and 3 adds ambient occlusion. Any other value changes
    /// nothing here.
    /// </summary>
    public void SetGraphicsQuality(int graphicsQuality)
    {

        if (graphicsQuality == 0)
        {
            postProccessing.colorGrading.enabled = false;
            postProccessing.bloom.enabled = false;
            postProccessing.ambientOcclusion.enabled = false;
            postProccessing.vignette.enabled = false;
            // The second argument applies expensive changes, such as anti-aliasing, immediately.
            QualitySettings.SetQualityLevel(1, true);
            // Every recognised tier re-enables the Lights object when one was found.
            if (lights)
            {
                lights.SetActive(true);
            }
        }
        else if (graphicsQuality == 1)
        {
            postProccessing.colorGrading.enabled = true;
            postProccessing.bloom.enabled = false;
            postProccessing.ambientOcclusion.enabled = false;
            postProccessing.vignette.enabled = false;
            QualitySettings.SetQualityLevel(2, true);
            if (lights)
            {
                lights.SetActive(true);
            }
        }
        else if (graphicsQuality == 2)
        {
            postProccessing.colorGrading.enabled = true;
            postProccessing.bloom.enabled = true;
            postProccessing.ambientOcclusion.enabled = false;
            postProccessing.vignette.enabled = true;
            QualitySettings.SetQualityLevel(3, true);
            if (lights)
            {
                lights.SetActive(true);
            }
        }
        else if (graphicsQuality == 3)
        {
            postProccessing.colorGrading.enabled = true;
            postProccessing.bloom.enabled = true;
            postProccessing.ambientOcclusion.enabled = true;
            postProccessing.vignette.enabled = true;
            QualitySettings.SetQualityLevel(4, true);
            if (lights)
            {
                lights.SetActive(true);
            }
        }

        // Saved for any value, including ones outside 0 to 3.
        PlayerPrefs.SetInt("GraphicsQuality", graphicsQuality);
        
    }
}
