/*
 * A singleton kept across scene loads that plays random piece-merge clips through an AudioSource
 * it adds in Start. Volume and the on/off flag are stored through SettingsManager. Awake destroys
 * any later duplicate. The setters and PlayPiecePutToFieldSound go through Instance's source, so
 * they need Start to have run on the surviving instance.
 */
using UnityEngine;


public class MusicPlayer : MonoBehaviour {
	public static MusicPlayer Instance;

	private AudioSource SoundsSource;
	public static int VolumeModsCount = 10;

	[SerializeField] private AudioClip[] pieceMergeSounds;


	private AudioClip track;
	private bool initialize;

	public static float SoundVolume {

		get {
			// On first read, a missing volume is saved as 0.8, so later reads return that stored
			// default.
			if(!SettingsManager.HasKey( SettingsManager.SoundVolume )) {
				SettingsManager.SetFloat(SettingsManager.SoundVolume, 0.8f);
			}
			return SettingsManager.GetFloat(SettingsManager.SoundVolume);
		}
		set { 
			SettingsManager.SetFloat(SettingsManager.SoundVolume, value);
			Instance.SoundsSource.volume = value;
		}
	}

	public static bool isSoundEnabled {

		get { 
			// Sound counts as on until a value has been saved; unlike the volume getter, this
			// writes nothing.
			if(!SettingsManager.HasKey(SettingsManager.isSoundEnabled)) {
				return true;	
			}
			return SettingsManager.GetBoolean(SettingsManager.isSoundEnabled);
		}
		set { 

			SettingsManager.SetBoolean(SettingsManager.isSoundEnabled, value);
			Instance.SoundsSource.mute = !value;

		}
	}

	private void Awake()
	{
		if(Instance != null && Instance != this) {
			DestroyImmediate(gameObject);
			return;
		} else {
			DontDestroyOnLoad(gameObject);
			Instance = this;
		}
	}

	private void Start()
	{
		InitialiZeSource();
	}



	public static void PlayPiecePutToFieldSound(){
		if (isSoundEnabled)
			Instance.SoundsSource.PlayOneShot (Instance.pieceMergeSounds[Random.Range(0, Instance.pieceMergeSounds.Length)]);

	}

	public void Mute(){
		// Toggles the global listener pause, which affects all audio and ignores the saved sound
		// flag.
		AudioListener.pause = !AudioListener.pause;
	}

	public void InitialiZeSource()
	{
		
		SoundsSource = gameObject.AddComponent<AudioSource>();
		SoundsSource.volume = MusicPlayer.SoundVolume;
		SoundsSource.mute = !isSoundEnabled;

	}
}
