/*
 * Switches the player's visible hat by reference name. ApplyCosmetic runs as a coroutine: it
 * resolves the name, plays a humanoid poof at the player and waits 0.2 seconds. It then hides
 * every alternate hat and the default hat before showing the chosen one. Names match without
 * regard to case, and an unknown name logs an error and falls back to the default hat.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WitchCosmetics : MonoBehaviour {

	public static WitchCosmetics instance ;

	void Awake () {
		instance = this ;
	}

	public HatCosmetics defaultHat ;

	[SerializeField]
	private List<HatCosmetics> AlternateHats ;
	// Set new cosmetic after a poof effect
	public IEnumerator ApplyCosmetic (string cosmeticRef) {
		var kosmetic = refCosmetic (cosmeticRef);
		PoofPooler.instance.DoPoofVoid (PoofPooler.PoofType.Humanoid, transform);
		yield return new WaitForSeconds (.2f);
		// A cosmetic whose type is Null falls through the switch and changes nothing.
		switch (kosmetic.type ()) {
			case Cosmetic.cosmeticType.Hat:
			foreach(HatCosmetics kset in AlternateHats){
				kset.Hat.SetActive (false);
			}
			defaultHat.Hat.SetActive (false);
			(kosmetic as HatCosmetics).Hat.SetActive (true);
				break;
		}
	}


	// referencing cosmetic 
	Cosmetic refCosmetic (string refString) {
		if (defaultHat.refName.ToLower () == refString.ToLower ()) {
			return defaultHat;
		}
		foreach (Cosmetic cosm in AlternateHats) { if (cosm.refName.ToLower () == refString.ToLower ()) {
				return cosm ;
			}
		}
		Debug.LogError ("Target cosmetic does not exist, check ref names, setting to default hat");
		return defaultHat;
	}
}


[System.Serializable]
public class Cosmetic {
	public string refName = "Default";

	public enum cosmeticType{
		Null ,
		Hat 
	} 

	public virtual cosmeticType type () {
		return cosmeticType.Null ;
	}
	
}

[System.Serializable]
public class HatCosmetics : Cosmetic {
	public GameObject Hat ;
	public override cosmeticType type () {
		return cosmeticType.Hat ;
	}
}
