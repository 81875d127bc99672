/*
 * Plays break particles and hides its mesh on the first trigger contact from a "Circle" collider;
 * clearing isActive blocks repeats.
 */
using UnityEngine;

public class glass : MonoBehaviour
{
	public ParticleSystem BreakParticles;
	public bool isActive = true;

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag == "Circle" && isActive)
		{
			BreakParticles.Play();
			GetComponent<MeshRenderer>().enabled = false;
			isActive = false;
		}
	}
}
