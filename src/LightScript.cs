/*
 * Swaps this mesh between the ActivationController's matOff and matOn as its Activated flag
 * changes. laststate ensures the material is assigned only on a change. Without an assigned AC,
 * the nearest one on this object or a parent is used; Start applies matOff, matching laststate's
 * initial false.
 */
using UnityEngine;

public class LightScript : MonoBehaviour
{
    public ActivationController AC;

    private MeshRenderer mesh;

    private bool laststate;


    void Start()
    {
        mesh = GetComponent<MeshRenderer>();
        if (AC == null)
        {
            AC = gameObject.GetComponentInParent<ActivationController>();
        }
        mesh.material = AC.matOff;
    }

    // Update is called once per frame
    void Update()
    {
        if (AC.Activated)
        {
            if (!laststate)
            {
                mesh.material = AC.matOn;
                laststate = true;
            }
        }
        else
        {
            if (laststate)
            {
                mesh.material = AC.matOff;
                laststate = false;
            }
        }
    }
}
