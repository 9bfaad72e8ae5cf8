/*
 * Runs the same copy, move and write-back loop, but each live particle moves toward target by a
 * fixed distance per frame rather than a fraction of the gap.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class particleAttractorMove : MonoBehaviour
{
	ParticleSystem ps;
	ParticleSystem.Particle[] m_Particles;

	public Transform target;
	public float speed = 5f;

	int numParticlesAlive;

	void Start()
	{
		ps = GetComponent<ParticleSystem> ();

		if (!GetComponent<Transform>())
		{
			GetComponent<Transform>();
		}
	}

	void Update()
	{
		m_Particles = new ParticleSystem.Particle[ps.main.maxParticles];

		numParticlesAlive = ps.GetParticles(m_Particles);

		// Change only the particles that are alive
		for (int i = 0; i < numParticlesAlive; i++)
		{
			// MoveTowards caps each step at speed*deltaTime units and never passes target: speed 5
			// at 0.02 s moves 0.1 units, and a particle stops once it arrives.
			m_Particles[i].position = Vector3.MoveTowards(m_Particles[i].position, target.position, speed * Time.deltaTime);
		}

		ps.SetParticles(m_Particles, numParticlesAlive);
	}
}
