/*
 * Ensures its GameObject has a ParticleSystem when it wakes, and hands that system out through a
 * lazily cached getter.
 */
using UnityEngine;

public class bsParticleScript : bsGameObjectScript {
	private ParticleSystem system;

	public ParticleSystem pSystem {
		get {
			if(system == null)
				system = gameObject.GetComponent<ParticleSystem>();
			
			return system;
		}
	}

	// Use this for initialization
	protected override void Awake () {
		base.Awake ();

		// A ParticleSystem is added only when none is present, so an object that already has one
		// keeps its settings.
		if(gameObject.GetComponent<ParticleSystem>() == null) {
			gameObject.AddComponent<ParticleSystem>();
		}
	}

	protected override void Start () {
		base.Start ();
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update ();
	}
}
