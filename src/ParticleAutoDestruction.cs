/*
 * Destroys its GameObject in the first Update after Start in which every ParticleSystem on it or
 * its children reports stopped; with none found, it is destroyed at once.
 */
using UnityEngine;

public class ParticleAutoDestruction : MonoBehaviour {
	ParticleSystem[] particleSystems;

	void Start () {
		particleSystems = GetComponentsInChildren<ParticleSystem>();
	}
	
	void Update () {
		var destroy = true;
		foreach(var p in particleSystems){
			if(!p.isStopped){
				destroy = false;
			}
		}
		if(destroy){
			Destroy(gameObject);
		}
	}
}
