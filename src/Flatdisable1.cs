/*
 * Caches this object and each child active at Start as GameObjects, then sets every cached object
 * active or inactive to match AC.Activated each frame.
 */
using UnityEngine;

public class Flatdisable1 : MonoBehaviour
{
    [SerializeField] private ActivationController AC;

    private GameObject[] children;
    void Start()
    {
        children = System.Array.ConvertAll(this.gameObject.GetComponentsInChildren<Transform>(), child => child.gameObject);
    }

    
    void Update()
    {
        if (AC.Activated)
        {

            for (int i = 0; i < children.Length; i++)
            {
                children[i].SetActive(true);
            }

        }
        else
        {
            for (int i = 0; i < children.Length; i++)
            {
                children[i].SetActive(false);
            }
        }
    }
}
