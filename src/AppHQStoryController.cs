/*
 * Shows comic pages before or after a level and picks the next scene. Start chooses the final or
 * the regular page list, InstantiateGameObjectAsync loads every page prefab from the quests
 * bundle, and CreatePage then shows the one at GameSettings.pageCount. OnMovePage records whether
 * the reader scrolled near the end, and OnClickPlay sends that to analytics with the level before
 * loading the next scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using System.Collections.Generic;
using AssetBundles;

public class AppHQStoryController : MonoBehaviour {


    public Transform container;
    public FadeImage fadeFx;

    /// <summary>
    /// Loaded page prefabs, one per asset name and in the same order.
    /// </summary>
    GameObject[] _prefabMag;

    //flag para testar se o jogador leu a história até o fim
    private bool _readed = false;

    private void Awake()
    {
        
    }

    private IEnumerator Start()
    {        
        string[] hqs = GameSettings.showingLevelFinal ? GameSettings.currentFinalHQs : GameSettings.hqAsset;

        if (GameSettings.showingLevelFinal)
        {
            MusicController.instance.PlayMusic("Endgame");
        }

        yield return StartCoroutine(InstantiateGameObjectAsync("quests-bundle", hqs));
    }

    protected IEnumerator InstantiateGameObjectAsync(string assetBundleName, string[] assetNames)
    {
        _prefabMag = new GameObject[assetNames.Length];

        for(int i=0; i< assetNames.Length;i++)
        {

            // A null load request stops loading, so CreatePage never runs and no page is shown.
            AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundleName, assetNames[i], typeof(GameObject));
            if (request == null)
            {
                yield break;
            }            

            yield return StartCoroutine(request);

            _prefabMag[i] = request.GetAsset<GameObject>();
        }
        CreatePage();
    }

    /// <summary>
    /// Replaces only the container's first child, whose Destroy takes effect at the end of the
    /// frame. It then fits the container to the new page's rect and starts the fade-out.
    /// </summary>
    private void CreatePage()
    {        
        if (container.childCount > 0)
        {
            Destroy(container.GetChild(0).gameObject);
        }

        // pageCount must be a valid index into the loaded prefabs.
        GameObject go = Instantiate(_prefabMag[GameSettings.pageCount]);
        go.transform.SetParent(container, false);

        Vector3 pos = go.transform.localPosition;
        pos.x = 0;
        go.transform.localPosition = pos;

        Rect r = go.GetComponent<RectTransform>().rect;

        container.GetComponent<RectTransform>().sizeDelta = new Vector2(r.width, r.height);
        container.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

        fadeFx.FadeOut(null);
    }

    public void OnClickPlay()
    {
        // The scene change happens in the fade-in callback, while the Ok sound plays at once.
        fadeFx.FadeIn(() => {

            //Parameter from analytics
            Analytics.CustomEvent("openLevelHQ", new Dictionary<string, object>
            {
                { "level", GameSettings.currentLevel },
                {"readStory", _readed}
            });

            // After a final, a non-empty currentFinal scene is loaded and the flag is cleared;
            // with no final scene set, the road map opens, and regular stories go to the game
            // scene.
            if (GameSettings.showingLevelFinal && GameSettings.currentFinal != string.Empty)
            {
                GameSettings.showingLevelFinal = false;
                SceneManager.LoadScene(GameSettings.currentFinal, LoadSceneMode.Single);
            }
            else if(GameSettings.showingLevelFinal)
            {
                SceneManager.LoadScene("RoadMapScreen", LoadSceneMode.Single);
            }
            else
            {                
                SceneManager.LoadScene("CoreLoopGame", LoadSceneMode.Single);
            }
        });

        MusicController.instance.PlaySound("Ok");
    }

    /// <summary>
    /// The flag latches: once a y value under 0.1 arrives it stays true, and later moves are
    /// ignored.
    /// </summary>
    public void OnMovePage(Vector2 p)
    {
        if (_readed)
            return;

        _readed = p.y < 0.1f;
    }
}
