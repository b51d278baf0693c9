/*
 * Steers the particles of the attached ParticleSystem toward a target Transform and absorbs them
 * when they arrive. Each LateUpdate copies the live particles out, adjusts them and writes them
 * back with SetParticles.
 */
using UnityEngine;
using DG.Tweening;

public class MedalEffect : MonoBehaviour
{
    ParticleSystem ps;
    public Transform target;

    void Awake()
    {
        ps = GetComponent<ParticleSystem>();
    }

    Vector3 targetdirection;
    Vector3 direction;

    void LateUpdate()
    {
        ParticleSystem.Particle[] particles = new ParticleSystem.Particle[ps.particleCount];
        int count = ps.GetParticles(particles);//获得粒子系统中的粒子  
        for (int i = 0; i < count; i++)
        {
            // A particle within 0.1 units of the target in the XY plane plays sound 13, restarts
            // the target's pop from scale 1.2 back to 1 over 0.2 seconds, and is removed. DOKill
            // stops any earlier pop first so tweens don't stack.
            if (MyFunction.Distance(target.position, particles[i].position) <= 0.1f)
            {
                AudioManager.Play(13);
                target.DOKill();
                target.localScale = Vector3.one * 1.2f;
                target.DOScale(Vector3.one, 0.2f);
                particles[i].remainingLifetime = 0;
            }
            else if (particles[i].remainingLifetime < 3)
            {
                targetdirection = target.position - particles[i].position;
                targetdirection.z = 0;
                targetdirection = targetdirection.normalized;

                direction = particles[i].velocity.normalized;
                // Turns the heading 20% of the way toward the target each frame and raises speed
                // by 20%, capped at 12: a speed of 5 goes to 6, 7.2, 8.64, 10.37 and then 12.
                direction.x += (targetdirection.x - direction.x) * 0.2f;
                direction.y += (targetdirection.y - direction.y) * 0.2f;
                float speed = particles[i].velocity.magnitude;
                speed *= 1.2f;

                particles[i].velocity = direction.normalized * Mathf.Min(12, speed);
            }
        }
        ps.SetParticles(particles, count);//更新设置粒子系统中的粒子  
    }
}
