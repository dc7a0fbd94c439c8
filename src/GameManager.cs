using System.Collections;
using UnityEngine;

/// <summary>
/// Lives through scene loads; a second one, made when the menu loads again, removes itself.
/// Shows the loading screen while a scene loads.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance;
    public bool loadLevelWinScreen;
    public GameObject loadingScreen;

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

    public void Show(AsyncOperation operation)
    {
        StartCoroutine(Loading(operation));
    }

    IEnumerator Loading(AsyncOperation operation)
    {
        loadingScreen.SetActive(true);
        while (!operation.isDone)
        {
            yield return null;
        }
        loadingScreen.SetActive(false);
    }
}
