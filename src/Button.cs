/*
 * Counts Cube-tagged colliders inside this trigger and drives the ActivationController on the same
 * object. Each entry switches it on and shows the off material. The exit that brings the count to
 * zero switches it off and shows on. isactive mirrors the flag.
 */
using UnityEngine;

public class Button : MonoBehaviour
{
    public bool isactive;

    private bool collider1;

    private bool collider2;

    [SerializeField] private Material on;

    [SerializeField] private Material off;

    private MeshRenderer mesh;

    private ActivationController Ac;

    private int cubesOnButton;


    void Start()
    {
        mesh = GetComponent<MeshRenderer>();
        Ac = GetComponent<ActivationController>();
        isactive = false;
    }


    private void OnTriggerEnter(Collider other) 
    {
        if(other.tag == "Cube")
        {
            cubesOnButton++;
            isactive = true;
            Ac.Activated = true;
            mesh.material = off;

        }
    }
    
    private void OnTriggerExit(Collider other) 
    {
        // Only the last cube leaving releases the button.
        if(other.tag == "Cube" && --cubesOnButton == 0)
        {
            mesh.material = on;
            isactive = false;
            Ac.Activated = false;
            
        }
    }

}
