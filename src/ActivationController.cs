/*
 * Shared on/off flag plus the materials lights use for each state.
 */
using UnityEngine;

public class ActivationController : MonoBehaviour
{
    public bool Activated;

    public Material matOff;

    public Material matOn;
}
