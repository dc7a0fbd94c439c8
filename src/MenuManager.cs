/*
 * Runs the main menu: it switches panels, keeps progress in PlayerPrefs, runs the armory and crate
 * opening, and asks for ads. Saved progress covers money, crates, unlocked weapons and the
 * equipped weapon of each class. Awake creates the crate scene and takes its weapon holder and
 * animator. Start seeds defaults on a save without the FirstTimeSetup key, then rebuilds
 * unlockedWeapons from the count-plus-indexed keys. Weapon ids are 1-based indexes into
 * weaponDisplays and weaponButtons. weaponClass holds the PlayerPrefs key of the open armory tab;
 * SwitchArmoryClass sets it, and EquipWeapon and buyWeapon read and write the equipped id through
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;

public class MenuManager : MonoBehaviour
{
	public GameObject mainMenu, levelSelect, survivorSelect, armory, primaryMenu, secondaryMenu, meleeMenu, winScreen;
	/// <summary>
	/// Parallel arrays indexed by weaponId - 1: the loops run to weaponDisplays.Length and index
	/// weaponButtons with the same i, so weaponButtons needs at least as many entries.
	/// </summary>
	public GameObject[] weaponDisplays;
	public Image[] weaponButtons;
	/// <summary>
	/// defaultColour marks idle buttons, viewColour the button of the weapon on display, and
	/// equippedColour the equip button of the equipped weapon.
	/// </summary>
	public Color defaultColour, viewColour, equippedColour;
	/// <summary>
	/// Holds "PrimaryWeapon", "SecondaryWeapon" or "MeleeWeapon" once SwitchArmoryClass has run,
	/// and is used directly as a PlayerPrefs key.
	/// </summary>
	public string weaponClass;
	/// <summary>
	/// Entries 0 to 2 are overwritten with the saved equipped id of each class, so the array needs
	/// at least three slots.
	/// </summary>
	public int[] firstOfWeaponClass;
	public GameObject crateOpen;
	/// <summary>
	/// In-memory copy of the saved unlock list; after every change the whole list is written back
	/// as UnlockedWeapons_Count plus UnlockedWeapons_0, _1 and so on.
	/// </summary>
	public List<int> unlockedWeapons;
	public GameObject buyMenu;
	public GameObject background;
	public GameObject openCrateScene;
	/// <summary>
	/// OpenCrate draws from the common, rare or epic pool according to its rarity roll.
	/// </summary>
	public GameObject[] crateDisplaysCommon;
	public GameObject[] crateDisplaysRare;
	public GameObject[] crateDisplaysEpic;
	public GameObject[] crateDisplaysLegendary;
    /// <summary>
    /// Both this and crateAnimator are overwritten in Awake with the references from the
    /// instantiated crate scene.
    /// </summary>
    public Transform crateDisplayHolder;
	public Animator crateAnimator;
	public GameObject openCrateButton;
	public GameObject backButtonOpenCrate;
	public GameObject openCrateConfirmButton;
	public Text openCrateWeaponText;
	public Text moneyText;
    public GameObject coinObject;
	public GameObject inAppPurchasesGlobal, inAppPurchasesScreen, inAppPurchasesScreenArmory, inAppPurchasesCrateOpen;
	public Text priceText;
	public GameObject priceObject;
    public GameObject survivalSelect;
    public Text crateAmountText, crateAmountTextOpenCrate;
    public Text openCrateText;
    public GameObject graphicsMenu;
    public Dropdown armoryDropdown;
    public GameObject buyCrateMenu;
    public GameObject successMenu;
    public PostProcessingProfile postProccessing;
    public GameObject lights;
    /// <summary>
    /// These four arrays are refilled by purchasedAds from tagged scene objects each time it runs.
    /// </summary>
    public Button[] noAdsButton;
    public Text[] noAdsText;
    public GameObject[] temporaryButtons;
    public GameObject[] temporaryText;
    public GameObject openCrateScenePrefab;
    public Text highScoreText;
    public Text crateCostText;
    public GameObject tutorialMenu;
    /// <summary>
    /// Scene kept back while the tutorial prompt is open; PlayGameFromTutorial loads it.
    /// </summary>
    public string lastLevel;

    // Awake is called when the script instance is being loaded.
    public void Awake()
    {
		// Counts menu loads for RequestAd. On a fresh save this makes 1 (missing key reads 0), and
		// Start then sets it to 1 again.
		PlayerPrefs.SetInt("MenuOpenAmount", PlayerPrefs.GetInt("MenuOpenAmount") + 1);
		highScoreText.text = "Best: " + PlayerPrefs.GetInt("Highscore");
        // The crate scene is instantiated on every menu load; the fields set below point at this
        // instance, not at the prefab.
        openCrateScene = Instantiate(openCrateScenePrefab, Vector3.zero, Quaternion.identity);
        OpenCrateSceneInfo o = openCrateScene.GetComponent<OpenCrateSceneInfo>();
		crateDisplayHolder = o.CrateGunHolder;
        crateAnimator = o.crateAnimator;
    }
    // Use this for initialization
    public void Start()
    {
		unlockedWeapons = new List<int>();
		//first time setup
        if(!PlayerPrefs.HasKey("FirstTimeSetup")) {
            PlayerPrefs.SetInt("Money", 0);
            PlayerPrefs.SetInt("TargetFps", 60);
			PlayerPrefs.SetInt("GraphicsQuality", 2);
			PlayerPrefs.SetFloat("LookSensitivity", 0.25f);
			// Default loadout ids 5, 2 and 3 also become the first three unlocked weapons below.
			PlayerPrefs.SetInt("PrimaryWeapon", 5);
			PlayerPrefs.SetInt("SecondaryWeapon", 2);
			PlayerPrefs.SetInt("MeleeWeapon", 3);
			PlayerPrefs.SetFloat("AimSensitivity", 0.75f);
			PlayerPrefs.SetInt("AutomaticShoot", 0);
			PlayerPrefs.SetInt("FirstTimeSetup", 1);
            PlayerPrefs.SetInt("Crates", 1);
			PlayerPrefs.SetInt("MenuOpenAmount", 1);
            PlayerPrefs.SetInt("EnableAds", 1);
            PlayerPrefs.SetInt("Highscore", 0);
            // While FirstCrate is 1, OpenCrate forces its unlock roll to 0.
            PlayerPrefs.SetInt("FirstCrate", 1);
            PlayerPrefs.SetInt("CratesOpened", 0);
            PlayerPrefs.SetInt("TutorialComplete", 0);
            unlockedWeapons.Add(PlayerPrefs.GetInt("PrimaryWeapon"));
            unlockedWeapons.Add(PlayerPrefs.GetInt("SecondaryWeapon"));
            unlockedWeapons.Add(PlayerPrefs.GetInt("MeleeWeapon"));
            // PlayerPrefs stores no lists, so the list is saved as a count plus one key per index.
            PlayerPrefs.SetInt("UnlockedWeapons_Count", unlockedWeapons.Count);
			for(int i = 0; i < unlockedWeapons.Count; i ++){
				PlayerPrefs.SetInt("UnlockedWeapons_" + i, unlockedWeapons[i]);
			}
        }
        		
		// Flag raised on GameManager before returning here; clearing it shows the win screen only
		// once.
		if(GameManager.Instance.loadLevelWinScreen){
			mainMenu.SetActive(false);
			winScreen.SetActive(true);
			GameManager.Instance.loadLevelWinScreen = false;
		}
		
		// Drops the entries added during first setup and reloads from PlayerPrefs, so both paths
		// end with the same list.
		unlockedWeapons.Clear();
		for(int i = 0; i < PlayerPrefs.GetInt("UnlockedWeapons_Count"); i ++){
			unlockedWeapons.Add(PlayerPrefs.GetInt("UnlockedWeapons_" + i));
		}
		
		// Passing zero changes nothing stored and only refreshes the money and crate labels.
		UpdateMoney(0);
		UpdateCrates(0);
		// Runs after the unlock list is loaded, because EquipWeapon relabels every unlocked weapon
		// from it.
		SwitchArmoryClass(0);
        SetGraphicsQuality(PlayerPrefs.GetInt("GraphicsQuality"));
    }
    public void purchasedAds()
    {
        // Tag searches find only active objects. Button i and text i are paired by their positions
        // in the two returned arrays.
        temporaryButtons = GameObject.FindGameObjectsWithTag("NoAdsButton");
        temporaryText = GameObject.FindGameObjectsWithTag("NoAdsText");
        noAdsButton = new Button[temporaryButtons.Length];
        noAdsText = new Text[temporaryText.Length];
        for (int i = 0; i < temporaryButtons.Length; i++) {
            print(temporaryButtons[i].name);
        }
        for (int i = 0; i < noAdsButton.Length; i++)
        {
            noAdsButton[i] = temporaryButtons[i].GetComponent<Button>();
            noAdsText[i] = temporaryText[i].GetComponent<Text>();
            noAdsButton[i].interactable = false;
            noAdsText[i].text = "Purchased";
        }
    }
    /// <summary>
    /// Maps levels 0 to 3 onto quality levels 1 to 4, adding more post-processing effects at each
    /// step. Any other value changes nothing here but is still saved.
    /// </summary>
    public void SetGraphicsQuality(int graphicsQuality)
    {
        if(graphicsQuality == 0){
            postProccessing.colorGrading.enabled = false;
            postProccessing.bloom.enabled = false;
            postProccessing.ambientOcclusion.enabled = false;
            postProccessing.vignette.enabled = false;
            // The true argument tells Unity to apply expensive changes, such as anti-aliasing,
            // right away.
            QualitySettings.SetQualityLevel(1, true);
            // lights may be unassigned, and Unity's null check on the object skips it.
            if (lights) {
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
            if (lights) {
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
            if (lights) {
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
            if (lights) {
                lights.SetActive(true);
            }
        }

        // Saved, as PlayerInitilization does, so the level applies the quality chosen here.
        PlayerPrefs.SetInt("GraphicsQuality", graphicsQuality);
    }
    public void ToggleAds()
    {
        // Any value other than 1, including a missing key, flips to 1. EnableInAppPurchasesScreen
        // treats 0 as ads purchased.
        if(PlayerPrefs.GetInt("EnableAds") == 1)
        {
            PlayerPrefs.SetInt("EnableAds", 0);
        }
        else
        {
            PlayerPrefs.SetInt("EnableAds", 1);
        }
    }
    public void ShowSuccessMenu()
    {
        // Falls back to a tag search when nothing is assigned in the inspector.
        if(successMenu == null)
        {
            successMenu = GameObject.FindGameObjectWithTag("SuccessMenu");
        }
        print(GameObject.FindGameObjectWithTag("SuccessMenu"));
        successMenu.SetActive(true);
    }
    public void UpdateMoney(int amount)
    {
        // Negative amounts spend money. There is no floor here, so callers check the balance
        // first. For example, 350 with BuyCrate's -350 leaves 0.
        PlayerPrefs.SetInt("Money", PlayerPrefs.GetInt("Money") + amount);
        // If the label is unassigned, it is looked up by tag the first time it is needed.
        if(moneyText == null) {
            moneyText = GameObject.FindGameObjectWithTag("MoneyText").GetComponent<Text>();
        }
        moneyText.text = PlayerPrefs.GetInt("Money").ToString();
    }
    public void UpdateCrates(int amount)
    {
        // Any negative amount counts as exactly one opening, whatever its size.
        if(amount < 0)
        {
            //Crate opening
            PlayerPrefs.SetInt("CratesOpened", PlayerPrefs.GetInt("CratesOpened") + 1);
        }
        PlayerPrefs.SetInt("Crates", PlayerPrefs.GetInt("Crates") + amount);
        crateAmountText.text = PlayerPrefs.GetInt("Crates").ToString();
        crateAmountTextOpenCrate.text = PlayerPrefs.GetInt("Crates").ToString();
    }
    public void BuyCrate()
    {
        // A crate costs 350. If money is short, screen 2 opens, which falls into the crate-open
        // branch of EnableInAppPurchasesScreen.
        if(PlayerPrefs.GetInt("Money") >= 350)
        {
            UpdateMoney(-350);
            UpdateCrates(1);
        }
        else
        {
            EnableInAppPurchasesScreen(2);
        }
        // Refreshes the prompt from the new crate count in either case.
        if (PlayerPrefs.GetInt("Crates") > 0)
        {
            openCrateText.text = "tap to open";
        }
        else
        {
            openCrateText.text = "you have no crates!";
        }
    }
    public void FreeAd()
    {
        AdManager.Instance.ShowRewardedAd();
    }
    public void EnableGraphics()
    {
        graphicsMenu.SetActive(true);
        mainMenu.SetActive(false);
    }
    public void PlayGame(string scene)
    {
        // Until the tutorial is marked done, the chosen scene is stored and the prompt shown
        // instead of loading.
        if(PlayerPrefs.GetInt("TutorialComplete")==1){
            GameManager.Instance.Show(SceneManager.LoadSceneAsync(scene));
            gameObject.SetActive(false);
        }else{
            lastLevel = scene;
            tutorialMenu.SetActive(true);
        }
    }
    public void PlayGameFromTutorial()
    {
        // Marked done before loading, so PlayGame never shows the prompt again.
        PlayerPrefs.SetInt("TutorialComplete", 1);
        GameManager.Instance.Show(SceneManager.LoadSceneAsync(lastLevel));
        gameObject.SetActive(false);
    }
    public void PlayTutorial(){
        PlayerPrefs.SetInt("TutorialComplete", 1);
        GameManager.Instance.Show(SceneManager.LoadSceneAsync("Tutorial"));
        gameObject.SetActive(false);
    }
    public void EnablelevelSelect()
    {
        mainMenu.SetActive(false);
        survivorSelect.SetActive(false);
        survivalSelect.SetActive(false);
        levelSelect.SetActive(true);
        // May show an interstitial; RequestAd picks the chance.
        RequestAd();
    }
    public void EnableCrateOpen()
    {
        RequestAd();
        // The prompt text follows the stored crate count, so it is right even when opened with
        // zero crates.
        if(PlayerPrefs.GetInt("Crates") > 0)
        {
            openCrateText.text = "tap to open";
        }
        else
        {
            openCrateText.text = "you have no crates!";
        }
        buyCrateMenu.SetActive(true);
		inAppPurchasesGlobal.SetActive(false);
		openCrateButton.SetActive(true);
		openCrateScene.SetActive(true);
		mainMenu.SetActive(false);
		crateOpen.SetActive(true);
		background.SetActive(false);
    }
    public void EnableSurvivorSelect()
    {
        mainMenu.SetActive(false);
        levelSelect.SetActive(false);
        survivorSelect.SetActive(true);
    }
    public void EnableSurvivalSelect()
    {
        mainMenu.SetActive(false);
        levelSelect.SetActive(false);
        survivalSelect.SetActive(true);
    }
	public void EnableInAppPurchasesScreen(int screen)
	{
		// Hides all three purchase panels, then shows one: 0 the general panel, 1 the armory
		// panel, and any other value the crate panel.
		crateOpen.SetActive(false);
		inAppPurchasesGlobal.SetActive(true);
		inAppPurchasesScreenArmory.SetActive(false);
		inAppPurchasesCrateOpen.SetActive(false);
		inAppPurchasesScreen.SetActive(false);
		if(screen == 0){
			inAppPurchasesScreen.SetActive(true);
		}else if(screen == 1){
			inAppPurchasesScreenArmory.SetActive(true);
		}else{
			inAppPurchasesCrateOpen.SetActive(true);
		}
		armory.SetActive(false);
		mainMenu.SetActive(false);
        // EnableAds is 0 after ads are turned off, so the no-ads buttons are locked and
        // relabelled.
        if(PlayerPrefs.GetInt("EnableAds") == 0)
        {
            purchasedAds();
        }
	}
    public void EnableArmory()
    {
        RequestAd();
		// Puts the dropdown back on the first class to match SwitchArmoryClass(0) below.
		armoryDropdown.value = 0;
		inAppPurchasesGlobal.SetActive(false);
		mainMenu.SetActive(false);
		background.SetActive(false);
		armory.SetActive(true);
        RequestAd();
		
		// Clears every display and highlight before the primary tab is rebuilt.
		for(int i = 0; i < weaponDisplays.Length; i ++){
			weaponDisplays[i].SetActive(false);
			weaponButtons[i].color = defaultColour;
		}
		SwitchArmoryClass(0);
    }
	public void EnableArmoryNoReset()
    {
		inAppPurchasesGlobal.SetActive(false);
		mainMenu.SetActive(false);
		background.SetActive(false);
		armory.SetActive(true);
        RequestAd();
    }
	public void ExitWinScreen()
	{
		mainMenu.SetActive(true);
		winScreen.SetActive(false);
        RequestAd();
	}
	/// <summary>
	/// Values other than 0 to 2 leave all class menus hidden and weaponClass unchanged.
	/// </summary>
	public void SwitchArmoryClass(int armoryClass)
	{
		for(int i = 0; i < weaponDisplays.Length; i ++){
			weaponDisplays[i].SetActive(false);
			weaponButtons[i].color = defaultColour;
		}
		primaryMenu.SetActive(false);
		secondaryMenu.SetActive(false);
		meleeMenu.SetActive(false);
		
		if(armoryClass == 0){
            // The tab opens on the saved equipped weapon. With PrimaryWeapon 5, display index 4 is
            // shown. EquipWeapon(5) finds it labelled EQUIPPED, not UNLOCK, so it only re-saves 5.
            firstOfWeaponClass[0] = PlayerPrefs.GetInt("PrimaryWeapon");
			primaryMenu.SetActive(true);
			weaponClass = "PrimaryWeapon";
			DisplayWeapon(firstOfWeaponClass[0]);
			EquipWeapon(firstOfWeaponClass[0]);
		}else if(armoryClass == 1){
            firstOfWeaponClass[1] = PlayerPrefs.GetInt("SecondaryWeapon");
            secondaryMenu.SetActive(true);
			weaponClass = "SecondaryWeapon";
			DisplayWeapon(firstOfWeaponClass[1]);
			EquipWeapon(firstOfWeaponClass[1]);
		}else if(armoryClass == 2){
            firstOfWeaponClass[2] = PlayerPrefs.GetInt("MeleeWeapon");
            meleeMenu.SetActive(true);
			weaponClass = "MeleeWeapon";
			DisplayWeapon(firstOfWeaponClass[2]);
			EquipWeapon(firstOfWeaponClass[2]);           
		}
		
	}
    public void ClearCache()
    {
        // Removes every key, so the next Start seeds defaults again; the in-memory lists stay as
        // they are until then.
        PlayerPrefs.DeleteAll();
    }
    public void RequestAd()
    { 
        // The ad chance rises from 0.1 to 0.3 after the fourth menu load; for example,
        // MenuOpenAmount 4 uses 0.3.
        if(PlayerPrefs.GetInt("MenuOpenAmount") > 3)
        {
            AdManager.Instance.PlayNormalAdProbability(0.3f);
        }
        else
        {
            AdManager.Instance.PlayNormalAdProbability(0.1f);
        }
    }
    public void EnableMainMenu()
    {
        survivorSelect.SetActive(false);
		inAppPurchasesGlobal.SetActive(false);
		backButtonOpenCrate.SetActive(true);
		openCrateButton.SetActive(true);
		openCrateConfirmButton.SetActive(false);
		// Resetting the bool returns the crate animator to its closed state.
		crateAnimator.SetBool("OpenLootCrate", false);
		//Remove all prefab crates.
        foreach(Transform child in crateDisplayHolder) {
            Destroy(child.gameObject);
        }
		
		crateOpen.SetActive(false);
        openCrateScene.SetActive(false);
		background.SetActive(true);
		armory.SetActive(false);
		levelSelect.SetActive(false);
		mainMenu.SetActive(true);
    }
	public void ResetCrates()
	{
        RequestAd();
		
		backButtonOpenCrate.SetActive(true);
		openCrateButton.SetActive(true);
		openCrateConfirmButton.SetActive(false);
		crateAnimator.SetBool("OpenLootCrate", false);
		//Remove all prefab crates.
        foreach(Transform child in crateDisplayHolder) {
            Destroy(child.gameObject);
        }

        // After clearing the last result, the crate screen is set up again for another opening.
        EnableCrateOpen();
	}
	public void DisplayWeapon(int weapon)
	{
        for (int i = 0; i < weaponDisplays.Length; i++)
        {
            weaponDisplays[i].SetActive(false);
            weaponButtons[i].color = defaultColour;
        }
        // weapon is 1-based: 0 or a value above weaponDisplays.Length throws an index error.
        weaponDisplays[weapon-1].SetActive(true);
        priceText.text = weaponDisplays[weapon - 1].GetComponent<SpawnDisplay>().cost.ToString();
		// The price is shown only for weapons not yet unlocked.
		if(unlockedWeapons.Contains(weapon)){
			priceObject.SetActive(false);
		}else{
			priceObject.SetActive(true); 
		}
		weaponButtons[weapon - 1].color = viewColour;
	}
	public void buyWeapon(int weaponId)
	{
		priceObject.SetActive(false);
		// The list is saved in full, the id is stored as equipped for the open class, the cost is
		// taken, and then the labels are refreshed.
		unlockedWeapons.Add(weaponId);
		PlayerPrefs.SetInt("UnlockedWeapons_Count", unlockedWeapons.Count);
		for(int i = 0; i < unlockedWeapons.Count; i ++){
			PlayerPrefs.SetInt("UnlockedWeapons_" + i, unlockedWeapons[i]);
		}
		weaponDisplays[weaponId - 1].GetComponent<SpawnDisplay>().equipText.text = "EQUIP";
		weaponDisplays[weaponId - 1].GetComponent<SpawnDisplay>().equipButton.color = defaultColour;
		PlayerPrefs.SetInt(weaponClass, weaponId);
        // No balance check here; EquipWeapon checked the balance before it opened the buy menu.
        UpdateMoney(-weaponDisplays[weaponId - 1].GetComponent<SpawnDisplay>().cost);
        // With the id now unlocked and saved as equipped, EquipWeapon takes its equip branch
        // instead of reopening the buy menu.
        EquipWeapon(weaponId);
		buyMenu.SetActive(false);
	}
	public void unlockWeapon(int weaponId)
	{
		// Keeps the list free of duplicates when a crate repeats a weapon; the list is still
		// rewritten in full.
		if(!unlockedWeapons.Contains(weaponId)){
            unlockedWeapons.Add(weaponId);
		}
        PlayerPrefs.SetInt("UnlockedWeapons_Count", unlockedWeapons.Count);
        for (int i = 0; i < unlockedWeapons.Count; i++)
        {
            PlayerPrefs.SetInt("UnlockedWeapons_" + i, unlockedWeapons[i]);
        }
        // The weapon is marked owned (EQUIP) but not equipped.
        weaponDisplays[weaponId - 1].GetComponent<SpawnDisplay>().equipText.text = "EQUIP";
		weaponDisplays[weaponId - 1].GetComponent<SpawnDisplay>().equipButton.color = defaultColour;
	}
	//Opening a crate calls this method
	public void OpenCrate(){
        // With no crates nothing happens, so no crate is taken and no model is spawned.
        if(PlayerPrefs.GetInt("Crates") < 1) { return; }
		buyCrateMenu.SetActive(false);
        UpdateCrates(-1);
        // The confirm button appears 0.65 seconds later, after the reveal animation starts.
        StartCoroutine(OpenCrateDelay());
		backButtonOpenCrate.SetActive(false);
		openCrateButton.SetActive(false);

        //Get correct rarity crate pools
        GameObject[] cratePool = crateDisplaysCommon;
		Color colour = Color.white;
		string rarity = "COMMON";
		// Roll in 0 to 1: for example, 0.3 gives common, 0.6 rare and 0.9 epic.
		float rndRarity = Random.Range(0f,1f);
		
		if(rndRarity < 0.85f && rndRarity > 0.5f){
			cratePool = crateDisplaysRare;
			colour = Color.blue;
			rarity = "RARE";
		}else if(rndRarity <=1f && rndRarity > 0.85f){
			cratePool = crateDisplaysEpic;
			colour = Color.magenta;
			rarity = "EPIC";
		}
		openCrateWeaponText.color = colour;
		
		//Get a random weapon from the pool
		int cratePick = Random.Range(0, cratePool.Length);
		GameObject crateDisplay = Instantiate(cratePool[cratePick], crateDisplayHolder.position, crateDisplayHolder.rotation, crateDisplayHolder);
		// RotateItem on the spawned model supplies both the name shown and the weaponId used
		// below.
		openCrateWeaponText.text = rarity + " " + crateDisplay.GetComponent<RotateItem>().weaponName;
		
		//Start rotating the gun
		crateAnimator.SetBool("OpenLootCrate", true);
		
        float rndItem = Random.Range(0f, 1f);
        if (PlayerPrefs.GetInt("FirstCrate") == 1)
        {
            // FirstCrate is cleared only in the gems branch, so the forced roll repeats until a
            // crate pays out gems.
            rndItem = 0f;
        }

        //50/50 chance to unlock the weapon if not unlocked
        if(!unlockedWeapons.Contains(crateDisplay.GetComponent<RotateItem>().weaponId) && rndItem < 0.5f)
        {
            unlockWeapon(crateDisplay.GetComponent<RotateItem>().weaponId);
        }
        else
        {
            // Common pays 150, rare 450 and epic 750. The money is added 0.65 seconds later
            // through ShowCrateDelay.
            int gems = 150;
            if (rarity =="RARE")
            {
                gems = 450;
            }
            if (rarity == "EPIC")
            {
                gems = 750;
            }
            StartCoroutine(ShowCrateDelay(gems));
            //Show gems reward
            Destroy(crateDisplay);
            GameObject gemDisplay = Instantiate(coinObject, crateDisplayHolder.position, crateDisplayHolder.rotation, crateDisplayHolder);
            openCrateWeaponText.text = rarity + " " + gems + " GEMS";
            PlayerPrefs.SetInt("FirstCrate", 0);
        }
	}
	IEnumerator OpenCrateDelay()
	{
        yield return new WaitForSeconds(0.65f);
		// Runs only if this object is still active after the wait, since coroutines stop when it
		// is disabled.
		openCrateConfirmButton.SetActive(true);
	}
    IEnumerator ShowCrateDelay(int coinAmount)
    {
        yield return new WaitForSeconds(0.65f);
        // Goes through UpdateMoney, so the saved total and the label change together.
        UpdateMoney(coinAmount);
    }
    public void EquipWeapon(int weaponId)
	{
		// Labels are rebuilt in three passes: every weapon is set to UNLOCK, unlocked ones to
		// EQUIP, and the saved one for weaponClass to EQUIPPED.
		for(int i = 0; i < weaponDisplays.Length; i ++){
			weaponDisplays[i].GetComponent<SpawnDisplay>().equipText.text = "UNLOCK";
			weaponDisplays[i].GetComponent<SpawnDisplay>().equipButton.color = defaultColour;
		}
		for(int i = 0; i < unlockedWeapons.Count; i ++){
			weaponDisplays[unlockedWeapons[i] - 1].GetComponent<SpawnDisplay>().equipButton.color = defaultColour;
			weaponDisplays[unlockedWeapons[i] - 1].GetComponent<SpawnDisplay>().equipText.text = "EQUIP";
		}
		// weaponClass must already be set and its saved id must be a valid 1-based index.
		weaponDisplays[PlayerPrefs.GetInt(weaponClass) - 1].GetComponent<SpawnDisplay>().equipText.text = "EQUIPPED";
		weaponDisplays[PlayerPrefs.GetInt(weaponClass) - 1].GetComponent<SpawnDisplay>().equipButton.color = equippedColour;
        //check if player has enough money to buy an unlock
        if (weaponDisplays[weaponId-1].GetComponent<SpawnDisplay>().equipText.text == "UNLOCK") 
        {
            if (PlayerPrefs.GetInt("Money") < weaponDisplays[weaponId - 1].GetComponent<SpawnDisplay>().cost)
            {
                // Not enough money opens the armory purchase panel, and nothing is saved.
                EnableInAppPurchasesScreen(1);
                return;
            }
            // BuyConfirm receives the cost and id for the confirmation panel.
            BuyConfirm b = buyMenu.GetComponent<BuyConfirm>();
            b.cost = weaponDisplays[weaponId - 1].GetComponent<SpawnDisplay>().cost;
            b.weapon = weaponId;
            buyMenu.SetActive(true);
        }else{
            // Owned weapons are equipped at once: the id is saved under the open class and the
            // labels are redrawn.
            PlayerPrefs.SetInt(weaponClass, weaponId);
            for (int i = 0; i < unlockedWeapons.Count; i++)
            {
                weaponDisplays[unlockedWeapons[i] - 1].GetComponent<SpawnDisplay>().equipButton.color = defaultColour;
                weaponDisplays[unlockedWeapons[i] - 1].GetComponent<SpawnDisplay>().equipText.text = "EQUIP";
            }
            weaponDisplays[weaponId - 1].GetComponent<SpawnDisplay>().equipText.text = "EQUIPPED";
            weaponDisplays[weaponId - 1].GetComponent<SpawnDisplay>().equipButton.color = equippedColour;
        }
        
	}
}
