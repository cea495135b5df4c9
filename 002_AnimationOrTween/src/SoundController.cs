/*
 * Audio singleton that clones every AudioSource in the SFX and BGM banks under _soundObjectRoot
 * and indexes the clones by source name. Playback calls look up a name, act only when the matching
 * sound or music setting is on, and log an error for unknown names. Instance and both dictionaries
 * stay null until the first controller's Start has run, so no call may come before that.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundController : MonoBehaviour {
	
	/// <summary>
	/// Set only by the first controller to start; later ones leave it unchanged and build no banks.
	/// </summary>
	public static SoundController Instance {get; private set;}
	
	public AudioSource[] SFXBank;
	public AudioSource[] BGMBank;
	
	public Transform _soundObjectRoot;
	
	private Dictionary<string, AudioSource> _dictionarySFX;
	private Dictionary<string, AudioSource> _dictionaryBGM;
	
	
	/// <summary>
	/// AudioSource.Play restarts a sound that is already playing, unlike PlayBGM, which checks
	/// first.
	/// </summary>
	public void PlaySFX(string sfxName){
		if(_dictionarySFX.ContainsKey(sfxName)){
			if(PlayerSaveUtil.Instance.SFXOn){				
				_dictionarySFX[sfxName].Play();
			}
		}else{
			Debug.LogError("trying to play this sound " + sfxName + " but this sound is not on the bank SFX");
		}
	}
	/// <summary>
	/// The pitch stays on the source for later plays until ResetPitch sets it back to 1.
	/// </summary>
	public void PlaySFX(string sfxName, float pitchModifier){
		if(_dictionarySFX.ContainsKey(sfxName)){
			if(PlayerSaveUtil.Instance.SFXOn){
				_dictionarySFX[sfxName].pitch = pitchModifier;
				_dictionarySFX[sfxName].Play();
			}
		}else{
			Debug.LogError("trying to play this sound " + sfxName + " but this sound is not on the bank SFX");
		}
	}
	
	/// <summary>
	/// Like the play methods, this does nothing while SFX are switched off.
	/// </summary>
	public void ResetPitch(string sfxName){
		if(_dictionarySFX.ContainsKey(sfxName)){
			if(PlayerSaveUtil.Instance.SFXOn){
				_dictionarySFX[sfxName].pitch = 1;
			}
		}else{
			Debug.LogError("trying to reset pitch for " + sfxName + " but this sound is not on the bank SFX");
		}
	}
	
	public void StopSFX(string sfxName){
		if(_dictionarySFX.ContainsKey(sfxName)){
			if(PlayerSaveUtil.Instance.SFXOn){				
				_dictionarySFX[sfxName].Stop();
			}
		}else{
			Debug.LogError("trying to play this sound " + sfxName + " but this sound is not on the bank SFX");
		}
	}
	
	public void StopAllSFX(){
		
		foreach(AudioSource source in _dictionarySFX.Values){				
			source.Stop();
		}
	}
	
	public void SetSFXVolume(float volume){
		foreach(AudioSource source in _dictionarySFX.Values){				
			source.volume = volume;
		}
	}
	
	public void StopBGM(string bgmName){
		if(_dictionaryBGM.ContainsKey(bgmName)){
			if(PlayerSaveUtil.Instance.MusicOn){				
				_dictionaryBGM[bgmName].Stop();
			}
		}else{
			Debug.LogError("trying to play this sound " + bgmName + " but this sound is not on the bank SFX");
		}
	}
	
	public void StopAllBGM(){
		
		foreach(AudioSource source in _dictionaryBGM.Values){				
			source.Stop();
		}	
	}
	
	/// <summary>
	/// Skips Play when the track is already running, so calling this on every scene does not
	/// restart the music.
	/// </summary>
	public void PlayBGM(string bgmName){		
		if(_dictionaryBGM.ContainsKey(bgmName)){
			if(PlayerSaveUtil.Instance.MusicOn){
				if(!_dictionaryBGM[bgmName].isPlaying)
					_dictionaryBGM[bgmName].Play();
			}
		}else{
			Debug.LogError("trying to play this sound " + bgmName + " but this sound is not on the bank SFX");
		}
	}
	
	public void SetBGMVolume(float volume){
		foreach(AudioSource source in _dictionaryBGM.Values){				
			source.volume = volume;
		}
	}
	
	// Use this for initialization
	void Start () {
		
		if(Instance == null){
			// Requires SFXBank to have at least one entry; this plays the bank's own source, not a
			// clone.
			SFXBank[0].Play();
			Instance = this;
			// Passing the component keeps its whole GameObject across scene loads.
			DontDestroyOnLoad(this);							
			
			_dictionaryBGM = new Dictionary<string , AudioSource>();
			_dictionarySFX = new Dictionary<string , AudioSource>();
			
			foreach(AudioSource source in SFXBank){
				GameObject newInstance =  (GameObject) Instantiate(source.gameObject);
				newInstance.transform.parent = _soundObjectRoot;
				// Keys are the bank object names; two sources with the same name make
				// Dictionary.Add throw ArgumentException.
				_dictionarySFX.Add(source.name, newInstance.GetComponent<AudioSource>());	
			}
			
			foreach(AudioSource source in BGMBank){
				GameObject newInstance =  (GameObject) Instantiate(source.gameObject);
				newInstance.transform.parent = _soundObjectRoot;
				_dictionaryBGM.Add(source.name, newInstance.GetComponent<AudioSource>());	
			}						
			
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
