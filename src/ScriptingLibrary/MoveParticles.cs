/*
 * Shifts every live particle of the given particle systems by a translation. Translate reads each
 * system's particles, offsets them and writes them back at once. A coroutine then waits one frame,
 * clears each system and writes the same offset arrays again. Systems and the collected arrays are
 * matched by index, so they must stay in the same order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ScriptingLibrary {
    public class MoveParticles : Singleton<MoveParticles> {
        internal override void Initialize() { }

        public void Translate(ParticleSystem[] Systems, Vector3 Translation) {
            List<ParticleSystem.Particle[]> Particles = new List<ParticleSystem.Particle[]>();

            for (int s = 0; s < Systems.Length; s++) {
                ParticleSystem system = Systems[s];
                // The array is sized to the current particle count so that GetParticles can fill
                // every live particle.
                ParticleSystem.Particle[] particles = new ParticleSystem.Particle[system.particleCount];
                system.GetParticles(particles);
                for (int i = 0; i < particles.Length; i++) { particles[i].position += Translation; }
                Particles.Add(particles);

                system.SetParticles(particles, particles.Length);
            }

            StartCoroutine(DoTranslate(Systems, Particles));
        }

        public void Translate(GameObject SystemsOnObject, Vector3 Translation) { Translate(SystemsOnObject.GetComponentsInChildren<ParticleSystem>(), Translation); }

        IEnumerator DoTranslate(ParticleSystem[] Systems, List<ParticleSystem.Particle[]> Particles) {
            // Resumes on the next frame; the arrays written then are the snapshot taken at
            // translation, so any particle change made in between is replaced by it.
            yield return null;
            for (int i = 0; i < Systems.Length; i++) {
                Systems[i].Clear();
                Systems[i].SetParticles(Particles[i], Particles[i].Length);
            }
        }
    }
}
