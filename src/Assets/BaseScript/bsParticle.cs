/*
 * Wraps a particle effect: CreateParticle makes a new GameObject with bsParticleScript, attaches
 * it under the given parent and marks its position as local. pSystem reaches the ParticleSystem
 * through that script.
 */
using UnityEngine;

public class bsParticle : bsGameObject {
	private bsParticleScript particleScript = null;

	public override GameObject gameObject {
		set {
			base.gameObject = value;
		}
		get {
			return base.gameObject;
		}
	}
	
	public bsParticleScript ParticleScript {
		get {
			// The script is fetched lazily from the current object and then cached.
			if(particleScript == null)
				particleScript = gameObject.GetComponent<bsParticleScript>();
			
			return particleScript;
		}
	}
	
	public ParticleSystem pSystem {
		get {
			return ParticleScript.pSystem;
		}
	}

	public void CreateParticle(GameObject parentObject) {
		GameObject o = new GameObject("bsParticle");
		o.AddComponent<bsParticleScript>();
		
		gameObject = o;
		parent = parentObject;
		isLocalPosition = true;
	}
}
