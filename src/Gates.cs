/*
 * Drives a gate built from four required and up to six optional mesh pieces. At start every piece
 * is tinted BaseColor; x2 gates then recompute glow and particle emission from the current ring
 * score every frame. While isAway is set, the gate travels along the game's spline. The first
 * trigger contact from a "Circle" collider breaks the gate once and reports it to RopeSwingGame as
 * an x2, switcher or plain gate. It then stops travel and launches every piece with a colour and
 * glow tween.
 */
using System.Collections;
using UnityEngine;

public class Gates : MonoBehaviour
{
	public MeshRenderer mesh1;
	public MeshRenderer mesh2;
	public MeshRenderer mesh3;
	public MeshRenderer mesh4;
	public MeshRenderer mesh5;
	public MeshRenderer mesh6;
	public MeshRenderer mesh7;
	public MeshRenderer mesh8;
	public MeshRenderer mesh9;
	public MeshRenderer mesh10;
	public float speed = 0.01f;
	public Color BaseColor;
	public Color TargetColor;
	public bool IsX2;
	public bool isSwitcher;
	public ParticleSystem SwitchParticles;
	public ParticleSystem SwitchGlowParticles;
	public bool isAway;
	private Coroutine travelCoroutine;
	/// <summary>
	/// Glow level that each piece fades from and back to in ChangeColor; for x2 gates Update
	/// overwrites it every frame.
	/// </summary>
	private float glowStart = 1.6f;
	public bool isBroken;
	public Animator animator;
	public ParticleSystem psX2Const;
	public ParticleSystem psX2;

	private void Start()
	{
		// mesh1 to mesh4 are used without null checks everywhere, so they must be assigned.
		mesh1.material.SetColor("_ColorMain", BaseColor);
		mesh2.material.SetColor("_ColorMain", BaseColor);
		mesh3.material.SetColor("_ColorMain", BaseColor);
		mesh4.material.SetColor("_ColorMain", BaseColor);
		if (mesh5 != null)
		{
			mesh5.material.SetColor("_ColorMain", BaseColor);
		}
		if (mesh6 != null)
		{
			mesh6.material.SetColor("_ColorMain", BaseColor);
		}
		if (mesh7 != null)
		{
			mesh7.material.SetColor("_ColorMain", BaseColor);
		}
		if (mesh8 != null)
		{
			mesh8.material.SetColor("_ColorMain", BaseColor);
		}
		if (mesh9 != null)
		{
			mesh9.material.SetColor("_ColorMain", BaseColor);
		}
		if (mesh10 != null)
		{
			mesh10.material.SetColor("_ColorMain", BaseColor);
		}
		// x2 gates must keep psX2Const assigned, because Update reads its emission every frame.
		if (!IsX2 && psX2Const != null)
		{
			psX2Const.gameObject.SetActive(false);
		}
	}

	public void PlaySwing()
	{
		if (animator != null)
		{
			// A random normalized start time keeps gates playing the same clip out of step.
			animator.Play("Base Layer.swingGates", 0, Random.Range(0, 1f));
		}
	}

	public void PlayUD()
	{
		if (animator != null)
		{
			animator.Play("Base Layer.upDown", 0, Random.Range(0, 1f));
		}
	}

	private void Update()
	{
		// The stored coroutine doubles as a started flag, and it is not cleared after
		// StopCoroutine, so a broken gate never resumes travel.
		if (isAway && travelCoroutine == null)
		{
			travelCoroutine = StartCoroutine(Travel());
		}
		if (IsX2)
		{
			var psEm = psX2Const.emission;
			// Example: ring score 3 gives emission 2*(3-1)=4 and glow 1.3+3*0.12=1.66; score 1
			// gives emission 0.
			psEm.rateOverTimeMultiplier = 2 * (RopeSwingGame.Instance.currentRingScore - 1);
			glowStart = 1.3f + RopeSwingGame.Instance.currentRingScore * 0.12f;
			mesh1.material.SetFloat("_Glow", glowStart);
			mesh2.material.SetFloat("_Glow", glowStart);
			mesh3.material.SetFloat("_Glow", glowStart);
			mesh4.material.SetFloat("_Glow", glowStart);
			if (mesh5 != null)
			{
				mesh5.material.SetFloat("_Glow", glowStart);
			}
			if (mesh6 != null)
			{
				mesh6.material.SetFloat("_Glow", glowStart);
			}
			if (mesh7 != null)
			{
				mesh7.material.SetFloat("_Glow", glowStart);
			}
			if (mesh8 != null)
			{
				mesh8.material.SetFloat("_Glow", glowStart);
			}
			if (mesh9 != null)
			{
				mesh9.material.SetFloat("_Glow", glowStart);
			}
			if (mesh10 != null)
			{
				mesh10.material.SetFloat("_Glow", glowStart);
			}
		}
	}

	private IEnumerator Travel()
	{
		// The offset to the spline stays fixed, so the gate moves parallel to the spline, starting
		// from its closest spline parameter.
		Vector3 startDiff = RopeSwingGame.Instance.spline.GetShortestConnection(transform.position, 5);
		float time = RopeSwingGame.Instance.spline.GetClosestPoint(transform.position, 5);
		while (true)
		{
			time += speed * Time.deltaTime;
			transform.position = RopeSwingGame.Instance.spline.GetPositionOnSpline(time) - startDiff;
			// Waits one frame; the loop ends only when OnTriggerEnter2D stops the coroutine.
			yield return 0;
		}
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		// isBroken stops one gate from scoring twice, and setting it on nested gates stops them
		// from scoring as well.
		if (other.tag == "Circle" && !isBroken)
		{
			isBroken = true;
			if (IsX2)
			{
				if (transform.parent.GetComponent<Gates>() != null)
				{
					transform.parent.GetComponent<Gates>().isBroken = true;
				}
				RopeSwingGame.Instance.Addx2(this);
			}
			else if (isSwitcher)
			{
				RopeSwingGame.Instance.AddNewLevel(this);
				LevelCreator.Instance.NewColors();
				SwitchParticles.Play();
				SwitchGlowParticles.gameObject.SetActive(false);
			}
			else
			{
				for (int i = 0; i < transform.childCount; i++)
				{
					if (transform.GetChild(i).GetComponent<Gates>() != null)
					{
						transform.GetChild(i).GetComponent<Gates>().isBroken = true;
					}
				}
				RopeSwingGame.Instance.Add1(this);
			}
			if (travelCoroutine != null)
			{
				StopCoroutine(travelCoroutine);
			}
			StartCoroutine(ChangeColor(mesh1));
			StartCoroutine(ChangeColor(mesh2));
			StartCoroutine(ChangeColor(mesh3));
			StartCoroutine(ChangeColor(mesh4));
			if (mesh5 != null)
			{
				StartCoroutine(ChangeColor(mesh5));
			}
			if (mesh6 != null)
			{
				StartCoroutine(ChangeColor(mesh6));
			}
			if (mesh7 != null)
			{
				StartCoroutine(ChangeColor(mesh7));
			}
			if (mesh8 != null)
			{
				StartCoroutine(ChangeColor(mesh8));
			}
			if (mesh9 != null)
			{
				StartCoroutine(ChangeColor(mesh9));
			}
			if (mesh10 != null)
			{
				StartCoroutine(ChangeColor(mesh10));
			}
		}
	}

	private IEnumerator ChangeColor(MeshRenderer mesh)
	{
		// Each piece needs a Rigidbody; turning off kinematic hands it to physics, and x2 gates
		// push harder.
		mesh.GetComponent<Rigidbody>().isKinematic = false;
		if (IsX2)
		{
			mesh.GetComponent<Rigidbody>().AddForce(new Vector3(600, Random.Range(-300, 300), 0));
			mesh.GetComponent<Rigidbody>().AddTorque(new Vector3(Random.Range(-200, 200), Random.Range(-200, 200), 0));
		}
		else
		{
			mesh.GetComponent<Rigidbody>().AddForce(new Vector3(200, Random.Range(-300, 300), 0));
			mesh.GetComponent<Rigidbody>().AddTorque(new Vector3(Random.Range(-100, 100), Random.Range(-100, 100), 0));
		}
		float time = 0.35f;
		while (time > 0)
		{
			time -= Time.deltaTime;
			// Over 0.35 s the colour moves linearly from BaseColor to TargetColor, and Color.Lerp
			// clamps the final overshoot.
			var c = Color.Lerp(BaseColor, TargetColor, 1 - time / 0.35f);
			float glowTo = 3;
			if (IsX2)
			{
				glowTo = 10;
			}
			// Glow peaks at the midpoint: time 0.175 gives t=1 (glowTo), while 0.35 or below zero
			// gives t≤0, which Mathf.Lerp clamps to glowStart.
			var glow = Mathf.Lerp(glowStart, glowTo, 1 - Mathf.Abs(time - 0.35f / 2) / (0.35f / 2));
			mesh.material.SetColor("_ColorMain", c);
			mesh.material.SetFloat("_Glow", glow);
			yield return 0;
		}
	}
}
