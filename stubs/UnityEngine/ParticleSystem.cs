// Stand-in for Unity's ParticleSystem (UnityEngine): play state and a plain list of particles that scripts read and write; nothing is emitted or simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position { get; set; }
        }

        List<Particle> particles = new List<Particle>();

        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public int particleCount { get { return particles.Count; } }

        /// <summary>Play, Stop, Pause and Clear act on this system and the ones below it, as Unity's withChildren default does.</summary>
        public void Play() { foreach (var s in Tree()) { s.isPlaying = true; s.isPaused = false; } }

        /// <summary>Stops emitting; the particles there are stay.</summary>
        public void Stop() { foreach (var s in Tree()) { s.isPlaying = false; s.isPaused = false; } }

        public void Pause() { foreach (var s in Tree()) { s.isPlaying = false; s.isPaused = true; } }

        public void Clear() { foreach (var s in Tree()) { s.particles.Clear(); } }

        ParticleSystem[] Tree() { return GetComponentsInChildren<ParticleSystem>(true); }

        /// <summary>Copies as many particles as fit into the array; returns how many.</summary>
        public int GetParticles(Particle[] particles)
        {
            int count = Math.Min(particles.Length, this.particles.Count);
            this.particles.CopyTo(0, particles, 0, count);
            return count;
        }

        /// <summary>The first size particles of the array become the system's particles.</summary>
        public void SetParticles(Particle[] particles, int size)
        {
            this.particles.Clear();
            this.particles.AddRange(new ArraySegment<Particle>(particles, 0, Math.Min(size, particles.Length)));
        }
    }
}
