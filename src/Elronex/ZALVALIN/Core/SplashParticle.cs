/*
 * A pooled particle effect: PlayParticle activates and plays it, then Disable starts a coroutine
 * that deactivates it after lifeTime seconds. Calling Disable again stops the pending coroutine
 * and restarts the timer.
 */
using UnityEngine;
using Elronex.Core.Management;

namespace Elronex.ZALVALIN.Core
{
    public class SplashParticle : PoolObject
    {
        [SerializeField]
        private float lifeTime;

        ParticleSystem particle;

        System.Collections.IEnumerator currentRoutine;

        void Awake()
        {
            particle = GetComponent<ParticleSystem>();
        }

        public void SetColor(Color color)
        {
            ParticleSystem.MainModule mm = particle.main;
            mm.startColor = new ParticleSystem.MinMaxGradient(color);
        }

        public void PlayParticle()
        {
            SetActive(true);
            Disable();
        }

        public override void SetActive(bool value)
        {
            // Stopping before toggling makes Play restart the effect from the beginning.
            particle.Stop();
            gameObject.SetActive(value);
            if (value) particle.Play();
        }

        public override void Disable()
        {
            if(currentRoutine != null) StopCoroutine(currentRoutine);
            currentRoutine = DisableRoutine();
            StartCoroutine(currentRoutine);
        }

        System.Collections.IEnumerator DisableRoutine()
        {
            yield return new WaitForSeconds(lifeTime);

            currentRoutine = null;

            SetActive(false);
        }
    }
}
