/*
 * Multiplies the size, speed and force settings of each particle component present on an object,
 * legacy emitter, renderer and animator as well as ParticleSystem, and recurses into all of its
 * descendants. The scaling compounds: calling it twice with 2 leaves the values at 4 times the
 * original. Components an object lacks are skipped.
 */
using UnityEngine;

public class EffectdAjuster
{
	public static void SetEffectScale( GameObject Obj, float Scale )
	{
		// particleEmitter
		ParticleEmitter emitter = Obj.GetComponent<ParticleEmitter>();


		if( emitter != null ){
			emitter.minSize *= Scale;
			emitter.maxSize *= Scale;
			emitter.emitterVelocityScale *= Scale;
		}

		ParticleRenderer renderer = Obj.GetComponent<ParticleRenderer>();

		if( renderer != null ){
			renderer.lengthScale *= Scale;
			renderer.velocityScale *= Scale;
			renderer.maxParticleSize *= Scale;
		}

		ParticleAnimator animator = Obj.GetComponent<ParticleAnimator>();
		if( animator != null ){
			animator.sizeGrow *= Scale;
			animator.force *= Scale;
		}

		ParticleSystem system = Obj.GetComponent<ParticleSystem>();
		if( system != null ){
			system.gravityModifier *= Scale;
			system.startSpeed *= Scale;
			system.startSize *= Scale;
		}
		
		ParticleSystemRenderer systemRenderer = Obj.GetComponent<ParticleSystemRenderer>();
		if( systemRenderer != null ){
			systemRenderer.maxParticleSize *= Scale;
		}
		
		foreach( Transform Child in Obj.transform ){
			SetEffectScale( Child.gameObject, Scale );
		}
	}
}
