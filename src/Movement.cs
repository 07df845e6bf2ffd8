/*
 * Spawns the player at GameMaster.lastCheckpoint and moves it through a CharacterController.
 * Update reads the axes and handles Escape to quit and R to reload the scene. FixedUpdate applies
 * walking and falling, except on the first step after Start, which only clears resetToken.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Movement : MonoBehaviour
{
    [SerializeField] private Material mat;

    public CharacterController controller;
    public float speed = 12f;
    public float gravity = -9.1f;
    Vector3 fallVelocity;
    public Transform groundcheck;
    public LayerMask collidable;

    private float x;
    private float z;

    private GameMaster gm;

    private bool resetToken;
    void Start()
    {
        gm = GameObject.FindGameObjectWithTag("GameMaster").GetComponent<GameMaster>();
        this.transform.position = gm.lastCheckpoint;
        Debug.Log(this.transform.position);
        resetToken = true;
    }

    void Update()
    {
        // Passes the player's x to a material property every frame.
        mat.SetFloat("Vector1_7a4205ba8e6c42b6925f2ca2b6e796b7", this.transform.position.x);

        x = Input.GetAxis("Horizontal");
        z = Input.GetAxis("Vertical");


        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }

        if (Input.GetKeyDown(KeyCode.R))
        {

            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
    }

    private void FixedUpdate()
    {
        


        if (!resetToken)
        {

            // A sphere of radius 0.00001 at groundcheck against the collidable layers decides
            // grounding; airborne, fallVelocity gains gravity each step, e.g. -9.1 × 0.02 = -0.182
            // with a 0.02 s fixed step, and landing resets it to 0.
            bool isgrounded = Physics.CheckSphere(groundcheck.position, 0.00001f, collidable);


            Vector3 move = transform.right * x + transform.forward * z;

            // Time.deltaTime inside FixedUpdate is the fixed step, so walking speed does not
            // depend on frame rate.
            controller.Move(move * speed * Time.deltaTime);

            if (!isgrounded)
            {
                fallVelocity.y += gravity * Time.deltaTime;

                controller.Move(fallVelocity * Time.deltaTime);
            }
            else
            {

                fallVelocity.y = 0;


            }
        }
        else
        {
            resetToken = false;
        }
    }
}
