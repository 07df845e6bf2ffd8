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


    void Start()
    {
        mesh = GetComponent<MeshRenderer>();
        Ac = GetComponent<ActivationController>();
        isactive = false;
    }


    /// <summary>
    /// Only objects tagged "Cube" press the button; the player does not.
    /// </summary>
    private void OnTriggerEnter(Collider other) 
    {
        if(other.tag == "Cube")
        {
            isactive = true;
            Ac.Activated = true;
            // The pressed state shows the off material; on exit the on material returns.
            mesh.material = off;

        }
    }
    
    private void OnTriggerExit(Collider other) 
    {
        if(other.tag == "Cube")
        {
            mesh.material = on;
            isactive = false;
            // A second cube leaving clears the flag even if another cube still lies on the
            // trigger.
            Ac.Activated = false;
            
        }
    }

}
