/*
 * A trigger zone that drives one step of a scripted sequence through the tagged Player. On enter
 * or exit it records itself as the player's lastEvent. It then acts on the first flag set, in a
 * fixed order: it shows a Player action button, hands over weapon-pickup data, drops the ladder,
 * activates an object, or moves straight to nextEvent. Enabling the zone writes its objective
 * text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerEvent : MonoBehaviour
{
    public Player player;
    public PlayerShoot playerShoot;
    public bool weaponPickup;
    public int weapon;
    public int weaponType;
    public bool openGarageDoor;
    public bool pickupLadder;
    public bool dropLadder;
    public bool callForHelp;
    public bool activateObject;
    public GameObject objectToActivate;
    public bool activateSwitchButton;
    public bool activateShootButton;
    public string objectiveDesc;
    public bool firstEvent;
    public bool disableOnCollide;

    public bool onCollide;


    public bool keepObjectiveText;
    public bool delayedObjectiveIdentifier;
    public float delayObjectiveTime = 10f;
    public string delayedText = string.Empty;

    public GameObject nextEvent;
    public GameObject dropLadderGameObject;

    public bool mainEvent = true;

    void Awake()
    {
        // Without a Player-tagged object, player stays null and OnEnable skips the objective text.
        if(GameObject.FindGameObjectWithTag("Player"))
        {
            player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
            playerShoot = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerShoot>();

            player.objectiveText.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Runs after Awake on the first enable, and again each time an earlier event activates this
    /// object as nextEvent, so the objective line tracks the current step.
    /// </summary>
    private void OnEnable()
    {
        if (player)
        {
            player.objectiveText.text = objectiveDesc;
        }

    }

    void Update()
    {
        
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player") activateEvent(true);

    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player") activateEvent(false);
    }

    /// <summary>
    /// activate is true on entry and false on exit. Only the button branches use it; the
    /// dropLadder, activateObject and onCollide branches do the same work on both calls.
    /// </summary>
    public void activateEvent(bool activate)
    {
        player.lastEvent = this.gameObject;
        if (openGarageDoor)
        {
            player.openGarageButton.gameObject.SetActive(activate);
        }
        else if (weaponPickup)
        {
            player.weaponToPickup = weapon;
            player.weaponTypeToPickup = weaponType;
            player.pickupWeaponButton.gameObject.SetActive(activate);
            player.eventPickup = true;
            // These flags and the pickup data are set even when activate is false, so leaving the
            // zone keeps them.
            playerShoot.setShootButtonActive = activateShootButton;
            playerShoot.setSwitchButtonActive = activateSwitchButton;
        }
        else if (callForHelp)
        {
            player.callForHelpButton.gameObject.SetActive(activate);
            player.lastEvent = this.gameObject;
        }
        else if (pickupLadder)
        {
            player.pickupLadderButton.gameObject.SetActive(activate);
        }
        else if (dropLadder)
        {
            player.PickUpLadder(false);
            dropLadderGameObject.SetActive(true);
        }
        else if(activateObject)
        {
            if (!keepObjectiveText)
            {
                player.objectiveText.text = "HOLD OFF THE HORDE";
            }

            // The delayed text replaces the objective after delayObjectiveTime seconds.
            if (delayedObjectiveIdentifier)
            {
                StartCoroutine(ObjectiveDelay());
            }
            objectToActivate.SetActive(true);
        }else if(onCollide)
        {
            // Hands the sequence straight to the next event and deactivates this zone.
            nextEvent.SetActive(true);
            this.gameObject.SetActive(false);
        }
    }

    private IEnumerator ObjectiveDelay()
    {
        // The coroutine stops if this object is deactivated before the wait ends, and the text is
        // then left as it was.
        yield return new WaitForSeconds(delayObjectiveTime);
        player.objectiveText.text = delayedText;
    }
}
