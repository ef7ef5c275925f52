/*
 * Plays a "boom" effect sound each time the attached particle system's live count drops after
 * having risen, by checking the count every frame with a two-state machine.
 */
using UnityEngine;

public class ParticleBirthSound : RHMonoBehaviour
{
	private ParticleSystem m_particle;
	private int _numberOfParticles = 0;
	public string SoundName { get; protected set; }

	public enum Status
	{
		Wait,
		Show,
	}
	Status status;

	void Start()
	{
		m_particle = cacheGameObject.GetComponent<ParticleSystem>();
	}
	// Update is called once per frame
	void Update()
	{
		if (m_particle)
		{
			int particleCount = m_particle.particleCount;
			// In Show, any drop below the count recorded when the burst started plays the sound
			// once and goes back to Wait with the count reset to 0; e.g. a recorded 5 followed by
			// 4 triggers it.
			if (status == Status.Show && particleCount < _numberOfParticles)
			{
				_numberOfParticles = 0;
				status = Status.Wait;
				SoundManager.instance.PlaySound(SoundManager.SoundType.effect,"boom", false);
			}
			else if (Status.Wait == status && particleCount > _numberOfParticles)
			{
				status = Status.Show;
				_numberOfParticles = particleCount;
			}
		}	
	}
}
