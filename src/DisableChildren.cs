/*
 * Shows or hides every child gathered at Start to match AC.Activated, checked each frame.
 */
using UnityEngine;

public class DisableChildren : MonoBehaviour
{
    [SerializeField] private ActivationController AC;

    [SerializeField] private Transform[] children;
    void Start()
    {
        children = this.gameObject.GetComponentsInChildren<Transform>();
    }

    
    void Update()
    {
        if (AC.Activated)
        {

            // Index 0 is this object's own Transform, which GetComponentsInChildren returns first;
            // skipping it keeps this object active.
            for (int i = 1; i < children.Length; i++)
            {
                children[i].gameObject.SetActive(true);
            }

        }
        else
        {
            for (int i = 1; i < children.Length; i++)
            {
                children[i].gameObject.SetActive(false);
            }
        }
    }
}
