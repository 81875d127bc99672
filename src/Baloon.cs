/*
 * Lets the 2D body move under physics only while the left mouse button is held, and freezes it in
 * place otherwise.
 */
using UnityEngine;

public class Baloon : MonoBehaviour
{
    public Rigidbody2D body;
    void Start()
    {
        
    }

    
    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            body.bodyType = RigidbodyType2D.Dynamic;
                } else
        {
            body.bodyType = RigidbodyType2D.Static;
        }
    }
}
