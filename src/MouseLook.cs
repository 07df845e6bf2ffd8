using UnityEngine;

public class MouseLook : MonoBehaviour
{
    public float MouseSensitivity = 100f;

    public Transform playerbody;

    public float Pubrotate;

    private Camera PlayerCamera;

    private float xrotation = 0;

    public RaycastHit rayinfo;

    public float ReachDistance;

    public LayerMask interactable;

    // Start is called before the first frame update
    void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;
    }

    // Update is called once per frame
    void Update()
    {
        //Get mouse input and syncing

        float mouseX = Input.GetAxis("Mouse X") * MouseSensitivity;
        // Both axes are scaled by deltaTime once: mouseY here, mouseX at the Rotate call.
        float mouseY = Input.GetAxis("Mouse Y") * MouseSensitivity * Time.deltaTime;

        playerbody.Rotate(Vector3.up * mouseX * Time.deltaTime);

        xrotation -= mouseY;
        // Pitch is kept within ±90 degrees, so the camera cannot flip; CubeTracking relies on this
        // range.
        xrotation = Mathf.Clamp(xrotation, -90f, 90f);

        transform.localRotation = Quaternion.Euler(xrotation, 0f, 0f);

        Pubrotate = xrotation;


        //Get raycast and convert it to interactable object

        Debug.DrawRay(this.transform.position, this.transform.forward, Color.blue);

        Physics.Raycast(this.transform.position, this.transform.forward, out rayinfo, ReachDistance, interactable);
        
        if(rayinfo.collider != null)
        {
            // Every collider on the interactable layer must have an InteractableController, or
            // this throws.
            rayinfo.collider.gameObject.GetComponent<InteractableController>().IsActivated = true;
            
        }
    }
}
