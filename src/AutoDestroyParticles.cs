/*
 * Destroys its object once the particle system's duration plus its start lifetime has passed,
 * giving the last particles time to finish.
 */
using UnityEngine;

public class AutoDestroyParticles : MonoBehaviour {
	void Start() {
		ParticleSystem particle = GetComponent<ParticleSystem>();
		
		Destroy(gameObject, particle.duration + particle.startLifetime);
	}
}
