/*
 * Keeps one persistent instance that loads a JSON text asset from an asset bundle and looks up
 * strings by id and language code. Lookups pick randomly among variants and substitute numbered
 * placeholders. Until the asset has loaded, Localize returns the id itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using AssetBundles;

public class LocalizationController : MonoBehaviour {

    public string language = "pt-BR";

    public string[] acceptedLanguages;

    public bool autoInit;

    private static LocalizationController _instance;

	private JSONObject _data;

    private string _jsonName = "internacionalizacao";


    void Awake(){

        // The first instance to wake is kept across scene loads and any later copy destroys its
        // own object, so one dictionary serves every scene.
        if (_instance == null || _instance == this) {
			_instance = this;
            DontDestroyOnLoad(this.gameObject);			
            
            if (autoInit)
                StartCoroutine(LoadFromAssetBundle());
        } else if (this != _instance) {
            Destroy(this.gameObject);
        }

	}

	public IEnumerator LoadFromAssetBundle(System.Action callback = null){
        
        yield return StartCoroutine(LoadLocalizationAsync("language-bundle", _jsonName));

        if(callback != null)
            callback();
	}    

    protected IEnumerator LoadLocalizationAsync(string assetBundleName, string assetName)
    {
        AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(TextAsset));
        // If the request is null the coroutine ends and _data stays null, so Localize keeps
        // returning ids.
        if (request == null)
            yield break;
        yield return StartCoroutine(request);

        TextAsset data = request.GetAsset<TextAsset>();
		_data = new JSONObject(data.text);
    }

    public string Localize(string id, string[] parameters = null, string lang = null)
    {       
        if (lang == null)
            lang = language;       

		if (_data == null)
			return id;
		
        string ret;
        int index;

        // An array entry holds variants; Random.Range with ints excludes the upper bound, so any
        // index from 0 to Count-1 can be picked.
        if (_data[id].IsArray)
        {
            index = UnityEngine.Random.Range(0, _data[id].Count);
            ret = _data[id][index][lang].str;
        }
        else
        {
            ret = _data[id][lang].str;
        }

        if (parameters != null)
        {
            for (int i = 0; i < parameters.Length; i++)
            {
                // Placeholders are 1-based: with parameters {"5", "3"}, "{1}" becomes 5 and "{2}"
                // becomes 3.
                index = i + 1;
                ret = ret.Replace("{" + index + "}", parameters[i]);
            }
        }
        return ret;
    }

    public static LocalizationController instance {
		get {
			if (_instance == null) {
				// Falls back to a scene search when the instance is accessed before any Awake has
				// run.
				_instance = FindObjectOfType<LocalizationController>();
                if (_instance != null) DontDestroyOnLoad(_instance.gameObject);
            }				
			return _instance;
		}
	}
}
