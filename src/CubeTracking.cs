/*
 * Sets this object's local position each LateUpdate from the camera pitch in MouseLook.Pubrotate.
 * Pitch 90 to -90 maps linearly onto -Ypeak to Ypeak, clamped to ±Yboundry. z stays at
 * zPickupOffset until |y| passes zPeak, then blends toward zPeakOffset.
 */
using UnityEngine;

public class CubeTracking : MonoBehaviour
{
    public float zPeak;

    public float zPickupOffset;

    public float zPeakOffset;

    public float Yboundry;

    public float Ypeak;

    private MouseLook Ml;
    // Start is called before the first frame update
    void Start()
    {
        GameObject cam = GameObject.FindGameObjectWithTag("MainCamera");
        Ml = cam.GetComponent<MouseLook>();
    }

    // Update is called once per frame
   private void LateUpdate()
    {
        float z;

        if (Mathf.Abs(transform.localPosition.y) > zPeak)
        {
            // Example: zPeak 1, Yboundry 2 and y -1.5 give 0.5, halfway to zPeakOffset; Sign
            // mirrors the range for negative y. z uses last frame's y.
            z = Mathf.Lerp(zPickupOffset, zPeakOffset, Mathf.InverseLerp(zPeak * Mathf.Sign(transform.localPosition.y), Yboundry * Mathf.Sign(transform.localPosition.y), transform.localPosition.y));
        }
        else 
        {
            z = zPickupOffset;
        }

        

        transform.localPosition = new Vector3(transform.localPosition.x, Mathf.Clamp(Mathf.Lerp(-Ypeak, Ypeak, Mathf.InverseLerp(90f, -90f, Ml.Pubrotate)), -Yboundry, Yboundry), z);
    }
}
