using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays the ads. Normal ads play only while PlayerPrefs EnableAds is 1; a rewarded ad that is
/// watched to the end gives one crate. Lives through scene loads, as GameManager does.
/// </summary>
public class AdManager : MonoBehaviour
{
    public static AdManager Instance;

    void Awake()
    {
        if (Instance && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void PlayNormalAdProbability(float chance)
    {
        if (Random.value < chance)
        {
            PlayNormalAd();
        }
    }

    void PlayNormalAd()
    {
        if (PlayerPrefs.GetInt("EnableAds") == 1)
        {
            Advertisement.Show();
        }
    }

    public void ShowRewardedAd()
    {
        Advertisement.Show("rewardedVideo", new ShowOptions { resultCallback = RewardedAdFinished });
    }

    void RewardedAdFinished(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            GameObject.Find("MenuManager").GetComponent<MenuManager>().UpdateCrates(1);
        }
    }

    public void resetLevelAd()
    {
        PlayNormalAd();
        GameManager.Instance.Show(SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name));
    }

    public void returnToMenuAd()
    {
        PlayNormalAd();
        GameManager.Instance.Show(SceneManager.LoadSceneAsync("Menu"));
    }
}
