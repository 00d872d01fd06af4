using UnityEngine;
using System.Collections;

/// <summary>
/// Persistent audio singleton. Music uses one fixed source, and each effect gets its own
/// AudioSource on this object, destroyed once it stops.
/// </summary>
public class MusicController : MonoBehaviour{

	private static MusicController _instance;

	
	private ArrayList clipSources; //Lista que estão sendo tocados

	
	//Sons usados no jogo.
	public ObjectDictionary musics;
	public ObjectDictionary sfxs;

	// CONTROLA O VOLUME DA MÚSICA
	public AudioSource musicsSource;
	
	public bool isMute;
	public float audioVolume;

	void Awake()
	{	
		// The first instance survives scene loads; later copies destroy themselves.
		if (_instance == null || _instance == this) {
			_instance = this;
			DontDestroyOnLoad (gameObject);

			clipSources = new ArrayList();

			// Saved volumes are applied only when the key exists; otherwise the inspector values
			// stay.
			if(PlayerPrefs.HasKey("metaDataLBVA_AudioConfig"))
			{
				float savedMusicVolume = PlayerPrefs.GetFloat("metaDataLBVA_MusicConfig", musicsSource.volume);
				float savedAudioVolume = PlayerPrefs.GetFloat("metaDataLBVA_AudioConfig");

				OnChangeMusicVolume(savedMusicVolume);
				OnChangeAudioVolume(savedAudioVolume);
			}
		} else {
			if (this != _instance) {
				Destroy(gameObject);
			}
		}
	}

	void Update()
	{
		//Faz as checagens para retirar da lista os sons que já tocaram.
		if(clipSources != null && clipSources.Count > 0)
		{
			// Iterates backwards so RemoveAt does not skip the next entry.
			for(int i = clipSources.Count-1; i >= 0; i--)
			{
				AudioSource audio = clipSources[i] as AudioSource;

				// Reapplied every frame so volume changes reach effects already playing.
				audio.volume = audioVolume;

				// Looping effects keep isPlaying true and stay until StopSound or StopAll.
				if(!audio.isPlaying)
				{
					clipSources.RemoveAt(i);
					Destroy(audio);
				}
			}
		}
	}

	public static MusicController instance {
		get {
			// Falls back to searching the scene when accessed before Awake has run.
			if(_instance == null) {
				_instance = FindObjectOfType<MusicController>();
				//Tell unity not to destroy this object when loading a new scene!
				if (_instance != null) DontDestroyOnLoad(_instance.gameObject);
			}
			
			return _instance;
		}
	}

	public void OnChangeMusicVolume(float value)
	{
		musicsSource.volume = value;
	}

	public void OnChangeAudioVolume(float value)
	{
		audioVolume = value;
	}

	/// <summary>
	/// Plays the music.
	/// Troca a música atual pela indicada, caso ainda não esteja tocando.
	/// </summary>
	/// <param name='music'>
	/// Nome da música.
	/// </param>
	public void PlayMusic(string music)
	{
		// Requesting the clip already assigned does not restart it.
		if(musicsSource.clip != (AudioClip)musics[music])
		{
			musicsSource.Stop();
			musicsSource.clip = (AudioClip)musics[music];
			musicsSource.Play();
		}
	}

	/// <summary>
	/// Stops all sounds that are playing.
	/// </summary>
	public void StopAll()
	{
		//Para todos os sons de efeito atuais.
		if(clipSources != null && clipSources.Count > 0)
		{
			for(int i = clipSources.Count-1; i >= 0; i--)
			{
				AudioSource audio = clipSources[i] as AudioSource;
				audio.Stop();

				clipSources.RemoveAt(i);
				Destroy(audio);
			}
		}

		musicsSource.Stop();
	}

	/// <summary>
	/// Plays the sound.
	/// </summary>
	/// <param name='sound'>
	/// Nome do som.
	/// </param>
	/// <param name='repeat'>
	/// Repetir som?
	/// </param>
	public void PlaySound(string sound, bool repeat = false)
	{		
		if(sfxs[sound] == null)
		{
			Debug.Log("Sound Not Found: " + sound);
			return;
		}
		
		// Every call adds a new source, so repeated calls of one sound overlap.
		AudioSource audio = gameObject.AddComponent<AudioSource>();
		audio.loop = repeat;
		audio.volume = audioVolume;
		
		//Coloca o som no som que será tocado.
		audio.clip = (AudioClip)sfxs[sound];
		audio.Play();
		
		//adiciona o som na lista dos que estão sendo tocados.
		clipSources.Add(audio);
	}

	/// <summary>
	/// Stops the sound.
	/// </summary>
	/// <param name='sound'>
	/// Nome do som que quer parar de tocar.
	/// </param>
	public void StopSound(string sound)
	{
		if(sfxs[sound] == null)
		{
			Debug.Log("Sound Not Found: " + sound);
			return;
		}
		
		// Stops every playing instance of that clip, not only one.
		for(int i=clipSources.Count-1; i>=0; i--)
		{
			AudioClip audioClip = (clipSources[i] as AudioSource).clip;
			AudioSource audioSource = clipSources[i] as AudioSource;
			
			//Para o som que estava sendo tocado com o nome. 
			if(audioClip == (AudioClip)sfxs[sound])
			{
				audioSource.loop = false;
				audioSource.Stop();
				
				clipSources.RemoveAt(i);
				Destroy(audioSource);
			}
		}
	}

}
