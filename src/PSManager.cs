/*
 * Each frame after Update, reads the live particles and sets every particle past half its lifetime
 * to move at minus five times its position, pulling it toward the origin, then writes them back.
 */
using UnityEngine;
public class PSManager : MonoBehaviour {
     ParticleSystem ps;

    // Use this for initialization
    void Awake () {
        ps = GetComponent<ParticleSystem>();
    }
    void LateUpdate()
    {
         ParticleSystem.Particle[] particles = new ParticleSystem.Particle[ps.particleCount];
        int numParticlesAlive = ps.GetParticles(particles);
        for (int i = 0; i < numParticlesAlive; i++)
        {
            if (particles[i].remainingLifetime < particles[i].startLifetime/2)
            {
                particles[i].velocity = Vector3.zero - particles[i].position * 5f;
            }
        }
        ps.SetParticles(particles, numParticlesAlive);
    }
}
