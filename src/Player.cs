/*
 * Tracks the player's health, points and end-of-game results, and turns UI button presses into
 * actions on scripted events. A hit lowers health and then either calls Die or schedules
 * RegenerateHealth through InvokeRepeating; TakeDamage and RegenerateHealth both cancel that
 * schedule by name. Die reads the wave count from whichever spawner manager is tagged in the
 * scene. It then pays out money and a possible crate into PlayerPrefs, fills the game-over text
 * and disables the listed behaviours. The garage, ladder and help handlers act on lastEvent, which
 * a PlayerEvent trigger stores, so it must be set before any of those buttons is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Once Die sets this, further TakeDamage calls only spin the body and no longer lower health.
    /// </summary>
    public bool dead = false;
    /// <summary>
    /// Treated as out of 100 throughout: the bar shows health / 100f and regeneration stops at 100.
    /// </summary>
    public int health = 100;
    public bool regenerateHealth = false;
    /// <summary>
    /// Seconds after the latest hit before regeneration starts; each new hit restarts the wait.
    /// </summary>
    public float regenerateHealthDelay = 3;

    public Text healthText;

    public Behaviour[] disableOnDeath;

    public Rigidbody playerRb;
    public PlayerShoot playerShoot;
    public Animator playerAnimator;
    public Animator playerHeadAnimator;
    public Animator canvasAnimator;
    public Canvas playerCanvas;

    public GameObject shootJoystick;

    public Button openGarageButton;
    public Button pickupWeaponButton;
    public Button pickupLadderButton;
    public Button callForHelpButton;

    public GameObject ladder;

    /// <summary>
    /// Set by PlayerEvent.activateEvent; OpenGarage, PickUpLadder and CallForHelp read its
    /// PlayerEvent component.
    /// </summary>
    public GameObject lastEvent;

    public Image healthBar;

    /// <summary>
    /// Only shown and increased when adaptiveSurvivalPlayer is set; OpenBarricade spends it.
    /// </summary>
    public int points = 0;
    public Text pointText;
    public GameObject addPointsPrefab;
    public GameObject subtractPointPrefab;
    public Transform addPointsHolder;

    public int weaponToPickup;
    public int weaponTypeToPickup;
    public Text objectiveText;
    public bool eventPickup;

    public int zombiesKilled = 0;
    public int headShots = 0;
    public int waves = 0;
    public Text statisticsText1;
    public Text statisticsText2;
    public Text statisticsText3;
    public Text moneyEarnedText;
    public Text cratesEarnedText;


    public bool tutorialNow;
    public GameObject baricadeButton;
    /// <summary>
    /// Kept after leaving the trigger, so it holds the last barricade entered until another one is
    /// entered.
    /// </summary>
    public GameObject lastBaricade;

    public bool adaptiveSurvivalPlayer;
    public Text pointsText;

    public GameObject pointsIndicator;

    /// <summary>
    /// TakeDamage picks indices 0 to 3, so this needs at least four clips.
    /// </summary>
    public AudioClip[] maleHurt;
    public AudioSource hurtSource;

    public AudioSource deathMusic;

    void Awake()
    {
        healthText.text = health.ToString();

        healthBar.fillAmount = health / 100f;

        if (adaptiveSurvivalPlayer)
        {
            pointsText.text = points.ToString();
            pointsIndicator.SetActive(true);
        }
    }

    void Update()
    {
    }

    public void UpdatePoints()
    {
        if(adaptiveSurvivalPlayer)
        {
            points++;
            // Each point spawns a popup that is destroyed after one second; with
            // adaptiveSurvivalPlayer off the call does nothing.
            GameObject addPoint = Instantiate(addPointsPrefab, addPointsHolder);
            pointsText.text = points.ToString();
            Destroy(addPoint, 1);
        }
    }

    /// <summary>
    /// Shows a "-cost" popup for two seconds and refreshes the label. It leaves points unchanged,
    /// so the caller must lower points first, as OpenBarricade does.
    /// </summary>
    public void UpdatePointsNegative(int negative)
    {
       
        GameObject addPoint = Instantiate(subtractPointPrefab, addPointsHolder);
        addPoint.GetComponent<Text>().text = "-" + negative;
        
        pointsText.text = points.ToString();

        Destroy(addPoint, 2);

    }

    public void TakeDamage(int damage)
    {
        // Every hit stops healing and any pending regeneration first, so the regeneration delay
        // always counts from the latest hit.
        playerShoot.healing = false;
        CancelInvoke("RegenerateHealth");

        canvasAnimator.SetTrigger("TakeDamage");
        playerHeadAnimator.SetTrigger("TakeDamage");

        // A dead player still gets the damage animations, but the hit only adds a backward torque;
        // the hurt sound and the health change are skipped.
        if (dead)
        {
           playerRb.AddRelativeTorque(new Vector3(-12000f, 0, 0), ForceMode.Impulse);
           return;
        }

        hurtSource.clip = maleHurt[Random.Range(0, 4)];
        hurtSource.Play();

        health -= damage;
        healthText.text = health.ToString();

        healthBar.fillAmount = health / 100f;

        // Zero or below ends the game; otherwise regeneration is scheduled. Example: with health
        // 60, forty ticks at 0.05 s restore full health two seconds after the delay.
        if (health <= 0)
        {
            Die();
        }
        else
        {
            if(regenerateHealth)
                InvokeRepeating("RegenerateHealth", regenerateHealthDelay, 0.05f);
        }
    }

    /// <summary>
    /// Runs once per death, since TakeDamage returns early after dead is set.
    /// </summary>
    public void Die()
    {
        dead = true;


        statisticsText1.text = "Kills: " + zombiesKilled;
        deathMusic.Play();

        // The adaptive spawner wins if both tags exist; if neither is present, waves keeps its
        // current value.
        if (GameObject.FindGameObjectWithTag("AdaptiveZombieSpawnerManager"))
        {
            waves = GameObject.FindGameObjectWithTag("AdaptiveZombieSpawnerManager").GetComponent<AdaptiveZombieSpawnerManager>().wave;
        }else if (GameObject.FindGameObjectWithTag("ZombieSpawnerManager"))
        {
            waves = GameObject.FindGameObjectWithTag("ZombieSpawnerManager").GetComponent<ZombieSpawnerManager>().wave;
        }
        
        // Example: 10 kills and 9 headshots give 10 / 2.5 + 9 / 4.5 = 4 + 2 = 6 money.
        int moneyEarned = Mathf.RoundToInt((zombiesKilled / 2.5f) + (headShots / 4.5f));
        // A crate drops when this 0 to 99 roll is below waves * 3. Wave 5 gives a 15 in 100
        // chance, and wave 34 or later always drops one.
        int crateCheck = Random.Range(0, 100);

        if(tutorialNow)
        {
            // In the tutorial the fixed roll 1 is below 1 * 3, so a crate is always granted and no
            // money is paid.
            moneyEarned = 0; crateCheck = 1; waves = 1;
        }

        if (crateCheck < waves * 3)
        {
            PlayerPrefs.SetInt("Crates", PlayerPrefs.GetInt("Crates") + 1);
            cratesEarnedText.text = "+1X";
        }
        else
        {
            cratesEarnedText.text = "+0X";
        }

        PlayerPrefs.SetInt("Money", PlayerPrefs.GetInt("Money") + moneyEarned);
        moneyEarnedText.text = "+" + moneyEarned;

        // The stored highscore is waves - 1, the same figure the "Waves" line shows below.
        if (waves > PlayerPrefs.GetInt("Highscore"))
        {
            PlayerPrefs.SetInt("Highscore", (waves - 1));
        }

        if (playerShoot.levelPlayer)
        {
            statisticsText3.text = "FAILure";
            statisticsText2.text = "Headshots: " + headShots;
        }
        else
        {
            statisticsText2.text = "Waves: " + (waves - 1);
            statisticsText3.text = "Best: " + PlayerPrefs.GetInt("Highscore");
        }
        
        playerShoot.healAnimator.SetBool("StartHeal", false);
        playerShoot.SwitchWeapon(playerShoot.equippedWeapons[0]);

        playerAnimator.SetBool("Dead", true);
        for (int i = 0; i < disableOnDeath.Length; i++)
        {
            disableOnDeath[i].enabled = false;
        }

        // Freeing every rigidbody constraint lets the impulse torque below tip the body over.
        playerRb.constraints = RigidbodyConstraints.None;

        playerRb.AddRelativeTorque(new Vector3(-50000f, 0, 0), ForceMode.Impulse);

        canvasAnimator.SetTrigger("GameOver");
    }

    /// <summary>
    /// Called by InvokeRepeating every 0.05 s. It adds one health per tick and stops both healing
    /// and itself once health reaches 100.
    /// </summary>
    public void RegenerateHealth()
    {
        if (health < 100)
        {
            health += 1;
            healthText.text = health.ToString();

            healthBar.fillAmount = health / 100f;
        }
        else
        {
            playerShoot.healing = false;
            CancelInvoke("RegenerateHealth");
        }
    }


    public void ResetLevel()
    {
        AdManager.Instance.resetLevelAd();
    }

    public void ReturnToMenu()
    {
        AdManager.Instance.returnToMenuAd();
    }

    public void OpenGarage()
    {
        // Expects a GarageDoor-tagged object with a BoxCollider and an Animator; turning the
        // collider off stops it blocking the player.
        GameObject.FindGameObjectWithTag("GarageDoor").GetComponent<BoxCollider>().enabled = false;
        GameObject.FindGameObjectWithTag("GarageDoor").GetComponent<Animator>().SetBool("Open", true);

        // Advances the scripted sequence by activating the next event before hiding the current
        // one.
        if (lastEvent.GetComponent<PlayerEvent>().nextEvent != null)
        {
            lastEvent.GetComponent<PlayerEvent>().nextEvent.SetActive(true);
        }
        
        openGarageButton.gameObject.SetActive(false);
        lastEvent.SetActive(false);
    }

    /// <summary>
    /// true carries the ladder and hides the shoot and switch buttons. false, called by a
    /// dropLadder event, restores them, re-equips the current slot's weapon and detaches the
    /// drop-ladder object from its parent.
    /// </summary>
    public void PickUpLadder(bool pickup)
    {
        ladder.SetActive(pickup);
        playerShoot.switchWeaponButton.SetActive(!pickup);
        playerShoot.shootButton.gameObject.SetActive(!pickup);
        // Always equips the slot 0 weapon first; on a drop, the current slot's weapon replaces it
        // below.
        playerShoot.SwitchWeapon(playerShoot.equippedWeapons[0]);
        if (lastEvent.GetComponent<PlayerEvent>().nextEvent != null)
        {
            lastEvent.GetComponent<PlayerEvent>().nextEvent.SetActive(true);
        }
        pickupLadderButton.gameObject.SetActive(false);

        if (!pickup)
        {
            playerShoot.SwitchWeapon(playerShoot.equippedWeapons[playerShoot.currentWeaponSlot]);
            lastEvent.gameObject.GetComponent<PlayerEvent>().dropLadderGameObject.transform.parent = null;
        }


        lastEvent.SetActive(false);
    }

    public void CallForHelp()
    {
        // Unlike the other handlers, nextEvent is used here without a null check, so a callForHelp
        // event needs both objectToActivate and nextEvent assigned.
        lastEvent.GetComponent<PlayerEvent>().objectToActivate.SetActive(true);
        lastEvent.GetComponent<PlayerEvent>().nextEvent.SetActive(true);
        Destroy(lastEvent);
        callForHelpButton.gameObject.SetActive(false);
    }

    public void OnTriggerEnter(Collider other)
    {
        if(other.tag == "SurvivalBaricade")
        {
            lastBaricade = other.gameObject;
            baricadeButton.SetActive(true);
            // The barricade button's label shows the cost of the barricade just entered.
            pointText.text = lastBaricade.gameObject.GetComponent<Barricade>().cost + " Points";
        }
    }

    public void OnTriggerExit(Collider other)
    {
        if (other.tag == "SurvivalBaricade")
        {
            baricadeButton.SetActive(false);
        }
    }

    public void OpenBarricade()
    {
        Barricade baricadeScript = lastBaricade.gameObject.GetComponent<Barricade>();

        // Without enough points nothing happens, and the button stays visible.
        if(points >= baricadeScript.cost)
        {
            baricadeButton.SetActive(false);
            StartCoroutine(baricadeScript.Disable());
            points -= baricadeScript.cost;
            UpdatePointsNegative(baricadeScript.cost);
        }
    }
}
