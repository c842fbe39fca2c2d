/*
 * Drives a list of particle emitters chosen by index, with the index taken as a float.
 */
using UnityEngine;

[AddComponentMenu("Animation/Particle")]
public class ParticleFunction : MonoBehaviour {
	public ParticleEmitter[] emitters;
	
	public void EmitParticles(float number) {
		// The cast truncates, so 1.9 selects emitter 1, and an index outside the array throws.
		emitters[(int)number].Emit();
	}
	
	public void ClearParticles(float number) {
		emitters[(int)number].ClearParticles();
	}
	
	public void StartEmit(float number) {
		emitters[(int)number].emit = true;
	}
	
	public void StopEmit(float number) {
		emitters[(int)number].emit = false;
	}
	
	public void EmitParticles() {
		particleEmitter.Emit();
	}
}
