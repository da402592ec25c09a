/*
 * Destroys its own game object once its particle system is no longer alive.
 */
using UnityEngine;


public class DestroyParticle : MonoBehaviour{

	private void Start(){
	}
	private void	Update(){
	}
	private void LateUpdate () {
		if (!GetComponent<ParticleSystem>().IsAlive()){
			Destroy(gameObject);
		}
	}
}
