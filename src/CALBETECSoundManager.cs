using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Loads sounds from Resources into named groups of AudioSources on this object, so that a whole
/// group (BGM, SE) can be stopped at once. The groups are made on first use, so AppSound may call
/// it before this object's own Awake has run.
/// </summary>
public class CALBETECSoundManager : MonoBehaviour {

	/// Resources folder that LoadResourceSound reads from, for example "Audio/SE/".
	public string mSoundFolder = string.Empty;

	private Dictionary<string, List<AudioSource>> mGroups = new Dictionary<string, List<AudioSource>>();

	public void CreateGroup(string pGroupName){
		// The title scene and its AppSound are loaded again at each visit, so an existing group
		// keeps what it holds.
		if(!mGroups.ContainsKey(pGroupName)){
			mGroups.Add(pGroupName, new List<AudioSource>());
		}
	}

	/// Loads mSoundFolder + pSoundName into a new AudioSource on this object, in group pGroupName.
	public AudioSource LoadResourceSound(string pGroupName, string pSoundName){
		AudioSource lSource = gameObject.AddComponent<AudioSource>();
		lSource.clip = Resources.Load<AudioClip>(mSoundFolder + pSoundName);
		mGroups[pGroupName].Add(lSource);
		return lSource;
	}

	public void Stop(string pGroupName){
		foreach(AudioSource lSource in mGroups[pGroupName]){
			lSource.Stop();
		}
	}

	public void PlayOneShot(AudioSource pSource){
		pSource.PlayOneShot(pSource.clip);
	}
}
