/*
 * Emits a burst of particles in a ball's colour when it pops, and each frame shrinks, fades and
 * gently drops every live particle of one shared emitter found by its tag. Start turns the
 * component off when no emitter is found.
 */
using UnityEngine;

[System.Serializable]
public class EffectPop : MonoBehaviour
{
	public ParticleEmitter emitter;
	private Ball ball;
	public  void  Start (){
		emitter = (ParticleEmitter) GameObject.FindWithTag ("Effect Pop").GetComponent(typeof(ParticleEmitter));
		if (!emitter) {
			Debug.Log ("No emitter found for EffectCollision");
			enabled = false;
		}
	}
	
	public  void  BallPop ( Ball ball ,   float  strength  ){
		var position = ball.transform.position;
		var direction = position - ball.popCenter;
		direction.Normalize ();
		// The spread radius is 0.3 times the length of this object's scale; for a unit scale
		// (1,1,1) that is about 0.52.
		var scale = transform.localScale.magnitude * 2.0f * 0.15f;
		
		// strength sets the particle count, so 0.5 gives 50 particles; it also scales their speed
		// and size.
		for(int j = 0; j < 100 * strength; j++){
			var size = Random.Range(emitter.minSize,emitter.maxSize);
			var offset = (Random.onUnitSphere * Random.Range(0.8f,1.0f));
			var spawn = position + offset * scale;
			var color = Globals.game.colors[ball.sticky.color];
			color.a = 0.5f;
			// Particles head away from popCenter, jittered by their own offset, and live for 8
			// seconds.
			emitter.Emit (spawn, (direction + offset) * 1.1f*strength, size * strength, 8.0f, color);
		}
		Globals.sound.BallPop(transform.position);
	}
	public  void  Update (){
		if(emitter.particleCount == 0)
			return;
		Particle[] particles = emitter.particles;
		
		for (var i=0 ;i<particles.Length; i++)
		{
			
			// Size shrinks by 1 and alpha by 0.2 per second, and size is clamped at zero.
			particles[i].size -= (1* Time.deltaTime);
			var color = particles[i].color;
			color.a = particles[i].color.a - (0.2f * Time.deltaTime);
			particles[i].color = color;
			if( particles[i].size < 0)
				particles[i].size = 0;
			particles[i].velocity += Physics.gravity * (Time.deltaTime * 0.1f);
			
		}
		// The particles property hands back a copy, so the edited array must be written back or
		// nothing changes.
		emitter.particles = particles;
	}
	
}
