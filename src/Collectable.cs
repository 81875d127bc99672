/*
 * Breaks the object the first time a Circle-tagged collider enters its trigger, playing effects
 * and hiding its mesh.
 */
using UnityEngine;

public class Collectable : MonoBehaviour
{
    bool isBroken = false;
    public ParticleSystem ps;
    public MeshRenderer mesh;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Circle" && !isBroken)
        {
            // Set before the effects play so any later overlap does nothing.
            isBroken = true;
            BaseSceneManager<RopeSwingGame>.Instance.collectable.Play();
            ps.Play();
            mesh.enabled = false;
        }
    }
}
