/*
 * Plays one-shot effects from a pool of AudioSources on this object, reached through a static
 * instance. Start adds three sources routed to the target mixer group. PlayEffect uses the first
 * source that is not playing and adds a new routed source when all are busy, so the pool only
 * grows. The static helpers play the inventory, failure and success clips.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections.Generic;

public class SoundEffectController : MonoBehaviour {

	public static SoundEffectController instance ;

	public AudioMixerGroup target ;
	// external variables
	public List<AudioSource> sources ;
	
	public AudioClip AddToInventory ;
	public AudioClip Success ;
	public AudioClip Unable ;
	public AudioClip poof ;

	private int startNum = 3 ;

	void Awake () {
		instance = this ;
	}

	public void Start () {
		for(int i = 0 ; i < startNum ; i ++){
			sources.Add(gameObject.AddComponent<AudioSource>()); 
						if (target ) {
				sources[i].outputAudioMixerGroup = target ;
			}

		}
	
	}
	

	public void PlayEffect(AudioClip soundClip){
		returnInactive ().PlayOneShot (soundClip);
	}

	AudioSource returnInactive () {
		foreach (AudioSource source in sources) {
			if (!source.isPlaying) {
				return source ;
			}
		}
		AudioSource temp = gameObject.AddComponent<AudioSource>();
		temp.outputAudioMixerGroup = target ;
		sources.Add(temp); 
		return temp ;
	}


	public static void InventorySound () {
		instance.PlayEffect (instance.AddToInventory);

	}
	public static void FailureSound () {
		instance.PlayEffect (instance.Unable);
	}
	public static void SuccessSound () {
		instance.PlayEffect (instance.Success);
	}
}
