/*
 * MouseLook's raycast sets IsActivated; each frame this clears it once that ray's latest collider
 * is no longer Col, so it stays true only while aimed at.
 */
using UnityEngine;

public class InteractableController : MonoBehaviour
{
    public bool IsActivated;

    private MouseLook ML;

    public Collider Col;

    void Start()
    {
        GameObject cam = GameObject.FindGameObjectWithTag("MainCamera");
        ML = cam.GetComponent<MouseLook>();

    }

    void Update()
    {
        if(IsActivated == true)
        {
            if(ML.rayinfo.collider != Col)
            {

                IsActivated = false;

            }
        }


    }
}
