using UnityEngine;

/// <summary>
/// The comet's info panel; its tail particles play only while the comet is toured.
/// </summary>
public class CometGUI : PlanetGUI
{
    public ParticleSystem cometParticle;

    public void StartCometParticle()
    {
        cometParticle.Play();
    }

    public void StopCometParticle()
    {
        cometParticle.Stop();
    }
}
