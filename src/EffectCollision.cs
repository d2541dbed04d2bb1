/*
 * Emits particle effects for ball contacts. Start finds two emitters by tag and disables the
 * component if either is missing. BallCollide sprays sparks in the second ball's color, plays a
 * connect sound, and adds a heart burst when both balls share a color. Update reshapes each live
 * spark by its remaining energy.
 */
using UnityEngine;

[System.Serializable]
public class EffectCollision : MonoBehaviour {
	public ParticleEmitter emitter;
	public ParticleEmitter heartEmitter;


	

	public void Start() {
		emitter = (ParticleEmitter)GameObject.FindWithTag("Effect Collide").GetComponent( typeof(ParticleEmitter) );
		if( !emitter ) {
			Debug.Log("No emitter found for EffectCollision");
			enabled = false;
		}
		
		heartEmitter = (ParticleEmitter)GameObject.FindWithTag("Effect Heart").GetComponent( typeof(ParticleEmitter) );
		if( !heartEmitter ) {
			Debug.Log("No heartEmitter found for EffectCollision");
			enabled = false;
		}
	}

	
	public void BallCollide( Vector3 point, Vector3 velocity, Sticky sticky1, Sticky sticky2 ) {
		if( BallManager.instance.preloading ) return;
		if( sticky2.color < 0 ) return;
		
		// Spark count is speed times 0.6, truncated, so a speed of 5 gives 3 sparks and speeds
		// under about 1.67 give none.
		Vector3 push = velocity * Time.fixedDeltaTime * 8;
		int count = (int)(velocity.magnitude * 0.6f);
		float size = 0;
		for( int i = 0; i < count; i++) {
			Vector3 pushA = push;
			pushA *= Random.Range(0.5f, 2.0f);
			pushA = Quaternion.AngleAxis(Random.Range(-45,45), Vector3.forward) * pushA;
			
			size = Random.Range(emitter.minSize, emitter.maxSize);

			emitter.Emit(point + (Random.insideUnitSphere*0.3f), pushA, size, Random.Range(0.2f, 0.35f), Globals.game.colors[sticky2.color]);
		}
		
		Globals.sound.BallConnect(point);

		// Create a heart
		if( sticky1.color == sticky2.color ) {
			int heartCount = 50;
			for( int i = 0; i < heartCount; i++) {
				
				Vector3 point2 = point + new Vector3(0,0.2f,0);
				// Hearts take the size of the last spark, which stays 0 when no sparks were
				// emitted.
				heartEmitter.Emit(point2, Vector3.up, size, 1, Color.white);
			}
		
		}
	}
	

	public void Update() {
		if( emitter.particleCount == 0 ) return;
		
		Particle[] particles = emitter.particles;
		for( int i = 0; i < particles.Length; i++ ) {
			// This assumes energy started at or below 0.35. Size peaks near 0.43 at energy 0.175
			// and is 0.1 at both 0.35 and 0, while alpha rises toward 1 as energy runs out.
			particles[i].size = Mathf.Sin( particles[i].energy * (Mathf.PI / 0.35f) ) / 3 + 0.1f;
			float energy = 1 - (particles[i].energy / 0.35f);
			Color newColor = particles[i].color;
			newColor.a = energy;
			particles[i].color = newColor;
		}

		emitter.particles = particles;
	}
}
