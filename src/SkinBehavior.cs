/*
 * Each frame while isUpdated is set, rotates every transform in transforms by speed, in degrees
 * per second, scaled by frame time.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkinBehavior : MonoBehaviour {
	public ParticleSystem psFire;
	public ParticleSystem psFireGreenParticles;
	public ParticleSystem psFireBengalFires;
	public List<MeshRenderer> mesh;
	public Vector3 speed;
	public bool isUpdated = false;
	public List<Transform> transforms;

	private void Update () {
		if (isUpdated) {
			foreach (Transform tr in transforms) {
				tr.Rotate (speed * Time.deltaTime);
			}
		}
	}
}
