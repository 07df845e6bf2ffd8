/*
 * Records and replays a carryable cube's pose along the player's x position, treated as time, in
 * memory keys rounded to 0.1 between rangeMIN and rangeMAX. While the cube is held, each physics
 * step stores its pose and the player's position at the current key and fills any skipped keys.
 * When the player walks past outerbound, the furthest recorded key, the cube either stays at a
 * Laser contact or falls with a velocity set from how far the player moved; that result is stored
 * on the next step. Walking back behind outerbound replays stored poses by blending the two
 * nearest keys. Update handles E for pickup and drop, and dropping moves outerbound.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Animations;

public class Cube : MonoBehaviour
{
    public Color baseColor;

    public Color activatedColor;

    private InteractableController IC;

    public Material cubeMaterial;

    private int lastState;

    private FixedJoint fixedJoint;

    private bool IsCubeHeld;

    private GameObject cam;

    public float PickupOffset;

    public GameObject player;

    private ParentConstraint PickupConstraint;

    private Rigidbody RB;

    public float MaxHeight;

    public float MinHeight;

    private MouseLook ML;

    public int trackingSpeed;

    public Transform CubeTracker;

    public float MaxHeightTrue;

    public float MinHeightTrue;

    public float PeakRealignmentPoint;

    public float PeakOffset;

    public float rangeMAX;

    public float rangeMIN;

    private float Lastroundedpos;

    /// <summary>
    /// One recorded pose per 0.1 key: the velocity constructor is used for free, falling or
    /// socketed states, the player-position one for held states and sets heldbyplayer so replay can
    /// place fakeplayer.
    /// </summary>
    private class MemNode
    {
        public Vector3 position;

        public Quaternion rotation;

        public bool isrecorded;

        public Vector3 playerPos;

        public bool heldbyplayer;

        public float velocity;

        public MemNode(Vector3 pos, Quaternion Rotation, bool recorded, float Velocity)
        {
            this.position = pos;
            this.rotation = Rotation;
            this.isrecorded = recorded;
            this.heldbyplayer = false;
            this.velocity = Velocity;
            

        }
        public MemNode(Vector3 pos, Quaternion Rotation, bool recorded, Vector3 Playerpos)
        {
            this.position = pos;
            this.rotation = Rotation;
            this.isrecorded = recorded;
            this.playerPos = Playerpos;
            this.heldbyplayer = true;
            this.velocity = 0f;
            
        }
    }

    /// <summary>
    /// Keyed by player x on a 0.1 grid; every key is a whole number divided by 10 computed the same
    /// way, so float lookups for the same step compare equal.
    /// </summary>
    private Dictionary<float, MemNode> memory;

    /// <summary>
    /// Furthest key holding real data; beyond it the cube is simulated instead of replayed. It
    /// starts at rangeMIN and moves on drop, on socketing and after each physics step.
    /// </summary>
    private float outerbound;

    private Vector3 oldcubepos;
    private Quaternion oldcuberotation;


    [SerializeField] private Renderer rend;


    private Material outline;

    [SerializeField] private LayerMask collidermask;


    /// <summary>
    /// Lowest key written while held; when the player is below it, replay pins the cube to that
    /// node unless the value is 9999.
    /// </summary>
    [SerializeField] private float EarliestMemnode;

    [SerializeField] private GameObject ghostCube;
    private GameObject[] ghostsCubes;
    private bool Ghosting;
    private BoxCollider bc;

    [SerializeField] private GameObject fakeplayer;

    [SerializeField] private float gravity;

    /// <summary>
    /// Set once a velocity is applied, so the pose it produces is recorded on the next FixedUpdate,
    /// after the physics step has moved the Rigidbody.
    /// </summary>
    private bool PhysicsDid;

    private float PhysicPos;

    private float PhysicVelocity;

    /// <summary>
    /// Set by a Laser-tagged trigger; SocketedPosition is captured only on the first contact, so
    /// later stay calls cannot shift it.
    /// </summary>
    private bool Socketed;

    private Vector3 SocketedPosition;

    Vector3 nullposition = new Vector3(0, 690, 0);
    void Start()
    {
        outline = rend.materials[1];
        outerbound = rangeMIN;
        bc = GetComponent<BoxCollider>();

        Physics.IgnoreCollision(bc, player.GetComponent<CharacterController>(), true);

        
        IC = this.gameObject.GetComponent<InteractableController>();
        cam = GameObject.FindGameObjectWithTag("MainCamera");
        PickupConstraint = GetComponent<ParentConstraint>();
        RB = GetComponent<Rigidbody>();
        ML = cam.GetComponent<MouseLook>();

        // Prefills every key from rangeMIN through the first key at or above rangeMAX with the
        // starting pose, so replay lookups in range find an entry; e.g. rangeMIN 0 and rangeMAX
        // 0.3 give 0, 0.1, 0.2, 0.3. Rounding after each step keeps float error from drifting keys
        // off the grid the other methods compute.
        float key = rangeMIN;
        bool complete = false;

        memory = new Dictionary<float, MemNode>();

        while (!complete)
        {
            memory.Add(key, new MemNode(transform.position, transform.rotation, false, 0));

            if (key >= rangeMAX)
            {
                complete = true;
            }

            key += .1f;
            key = Mathf.Round(key * 10.0f) / 10.0f;
        }





    }
    private void Update()
    {

       

        

        // Stops the E press that drops the cube from also picking it up again in the check below.
        bool didallready = false;


        if (IC.IsActivated && !IsCubeHeld)
        {
            outline.SetInt("IsOutlined", 1);

        }
        else
        {
            outline.SetInt("IsOutlined", 0);
        }



        if (IsCubeHeld && Input.GetKeyDown(KeyCode.E))
        {
            IsCubeHeld = false;
            transform.parent = null;
            // The drop point becomes the new frontier, so walking forward from here simulates from
            // this pose with zero velocity.
            outerbound = Mathf.Round(player.transform.position.x * 10.0f) / 10.0f;

            memory[outerbound] = new MemNode(transform.position, transform.rotation, true, 0);

            didallready = true;

        }
        if (IC.IsActivated && !didallready && Input.GetKeyDown(KeyCode.E))
        {
            IsCubeHeld = true;

            Socketed = false;


            transform.parent = player.transform;

            oldcubepos = transform.position;
            oldcuberotation = transform.rotation;

            transform.localRotation = new Quaternion(0, 0, 0, 0);

            RB.constraints = RigidbodyConstraints.FreezeRotation;
            // Seeds the gap filling in FixedUpdate with the pickup key.
            Lastroundedpos = Mathf.Round(player.transform.position.x * 10.0f) / 10.0f;







        }

    }

    private void FixedUpdate()
    {
       
        // Nothing is recorded, simulated or replayed while the player is outside rangeMIN to
        // rangeMAX.
        if (player.transform.position.x >= rangeMIN && player.transform.position.x <= rangeMAX )
        {


            if (PhysicsDid)
            {



                // Example: outerbound 2.0 and PhysicPos 2.3 give stepCount 3, and the loop fills
                // keys 2.1 and 2.2 at fractions 1/3 and 2/3 between the two stored poses.
                int stepCount = Mathf.RoundToInt((PhysicPos - outerbound) * 10f);

                // The pose now reflects the velocity applied on the previous step; its velocity is
                // kept as the starting value for the next fall.
                memory[PhysicPos] = new MemNode(transform.position, transform.rotation, true, PhysicVelocity);

                if (stepCount > 1)
                {
                    for (int i = 1; i < stepCount; i++)
                    {
                        float key = Mathf.Round((outerbound + (i / 10f)) * 10.0f) / 10.0f;

                        float lerp = Mathf.InverseLerp(outerbound, PhysicPos, key);

                        Vector3 Lerpvec = Vector3.Lerp(memory[outerbound].position, memory[PhysicPos].position, lerp);

                        Lerpvec = new Vector3(Mathf.Round(Lerpvec.x * 100.0f) / 100.0f, Mathf.Round(Lerpvec.y * 100.0f) / 100.0f, Mathf.Round(Lerpvec.z * 100.0f) / 100.0f);

                        Quaternion QuatLerp = Quaternion.Lerp(memory[outerbound].rotation, memory[PhysicPos].rotation, lerp);

                        QuatLerp = new Quaternion(Mathf.Round(QuatLerp.x * 100.0f) / 100.0f, Mathf.Round(QuatLerp.y * 100.0f) / 100.0f, Mathf.Round(QuatLerp.z * 100.0f) / 100.0f, Mathf.Round(QuatLerp.w * 100.0f) / 100.0f);

                        memory[key] = new MemNode(Lerpvec, QuatLerp, true, 0);
                    }
                }


                outerbound = PhysicPos;

                PhysicsDid = false;



            }

            if (IsCubeHeld) 
            {
                
                // Follows the tracker, then a box cast of the collider's size from the camera to
                // that point pulls the cube back to the first hit, so it is not pushed into
                // geometry.
                transform.position = CubeTracker.position;

                Vector3 direction = transform.position - cam.transform.position;

                RaycastHit hit;

                if(Physics.BoxCast(cam.transform.position, bc.size * 0.5f, direction.normalized, out hit, transform.rotation, direction.magnitude, collidermask))
                {

                    transform.position = cam.transform.position + direction.normalized * hit.distance;

                }
                else
                {
                    oldcubepos = transform.position;
                    oldcuberotation = transform.rotation;
                }



                // Key for this step; the held node keeps the player's position for fakeplayer
                // during replay.
                float position = Mathf.Round(player.transform.position.x * 10.0f) / 10.0f;

                memory[position] = new MemNode(transform.position, transform.rotation, true, player.transform.position);

                bool Completed = false;

                // When the player moves more than 0.1 in one step, every skipped key is filled by
                // interpolating between the previous and current pose, if the previous one was recorded.
                if (position != Lastroundedpos && memory.ContainsKey(Lastroundedpos))
                {

                    float current = Lastroundedpos;
                    float sign = 0;



                    if (position > Lastroundedpos)
                    {
                        sign = 0.1f;
                    }
                    else if (position < Lastroundedpos)
                    {
                        sign = -0.1f;
                    }


                    

                    

                    while (!Completed)
                    {
                        // Example: Lastroundedpos 1.0 and position 1.3 write 1.1 and 1.2 at
                        // fractions 1/3 and 2/3 and stop at 1.3. Rounding each step lets current
                        // land exactly on position, and the inequality check keeps sign nonzero,
                        // so the loop ends.
                        current += sign;
                        current = Mathf.Round(current * 10.0f) / 10.0f;

                        if (current == position)
                        {
                            Completed = true;
                        }
                        else
                        {
                            float lerp = Mathf.InverseLerp(Lastroundedpos, position, current);

                            memory[current] = new MemNode(Vector3.Lerp(memory[Lastroundedpos].position, memory[position].position, lerp), Quaternion.Lerp(memory[Lastroundedpos].rotation, memory[position].rotation, lerp), true, Vector3.Lerp(memory[Lastroundedpos].playerPos, memory[position].playerPos, lerp));
                        }

                        
                        



                    }
                }

                

                if(position <= EarliestMemnode)
                {
                    EarliestMemnode = position;
                }

                

               

                Lastroundedpos = position;

                // Held cubes skip simulation and replay; outerbound stays unchanged until the cube
                // is dropped.
                return; 






            }

            

            if(player.transform.position.x > outerbound)
            {
                if (Socketed)
                {
                    // A socketed cube stays put, and every key from outerbound up to the player's
                    // key gets the socket pose before the frontier moves there.
                    transform.position = SocketedPosition;

                    for (float i = outerbound; i < Mathf.Round(player.transform.position.x * 10.0f) / 10.0f; i += 0.1f)
                    {

                        memory[Mathf.Round(i * 10.0f) / 10.0f] = new MemNode(SocketedPosition, transform.rotation, true, 0);

                        Debug.Log(i);

                    }

                    outerbound = Mathf.Round(player.transform.position.x * 10.0f) / 10.0f;

                    memory[outerbound] = new MemNode(transform.position, transform.rotation, true, 0);
                }
                else
                {
                    PhysicPos = Mathf.Round(player.transform.position.x * 10.0f) / 10.0f;
                    float DeltaPos = PhysicPos - outerbound;

                    // Example: stored velocity 0, gravity -10 and a 0.1 step give PhysicVelocity
                    // -1 and a vertical Rigidbody velocity of -0.1. Speed builds per unit of
                    // forward movement, and a DeltaPos of 0 stops the cube.
                    PhysicVelocity = memory[outerbound].velocity + gravity * DeltaPos;



                    
                    RB.velocity = new Vector3(0, PhysicVelocity * DeltaPos, 0);


                    PhysicsDid = true;


                }
            }
            else
            {
                // Walking back clears Socketed, so the next forward pass depends on a fresh Laser
                // contact and captures a new SocketedPosition.
                Socketed = false;

                float lerpStop;
                float lerpStart;


                // Below EarliestMemnode both keys are that node, freezing the cube at its earliest
                // held pose; otherwise the keys below and above x are blended.
                if (player.transform.position.x < EarliestMemnode && EarliestMemnode != 9999)
                {
                    lerpStop = EarliestMemnode;
                    lerpStart = EarliestMemnode;
                }
                else
                {
                    lerpStop = Mathf.Floor(player.transform.position.x * 10.0f) / 10.0f;

                    lerpStart = Mathf.Ceil(player.transform.position.x * 10.0f) / 10.0f;
                }

                

                // Example: x 2.34 blends the 2.3 and 2.4 nodes at 0.4; on an exact 0.1 value floor
                // and ceil match and the pose is that node's.
                float lerpGlobal = Mathf.InverseLerp(Mathf.Floor(player.transform.position.x * 10.0f) / 10.0f, Mathf.Ceil(player.transform.position.x * 10.0f) / 10.0f, player.transform.position.x);

                transform.position = Vector3.Lerp(memory[lerpStop].position, memory[lerpStart].position, lerpGlobal);
                transform.rotation = Quaternion.Lerp(memory[lerpStop].rotation, memory[lerpStart].rotation, lerpGlobal);


                // fakeplayer follows the recorded player path only where both neighbouring nodes
                // were stored while held; elsewhere it is moved to a fixed position.
                if (memory[lerpStop].heldbyplayer && memory[lerpStart].heldbyplayer)
                {

                    fakeplayer.transform.position = Vector3.Lerp(memory[lerpStop].playerPos, memory[lerpStart].playerPos, lerpGlobal);
                }
                else
                {
                    fakeplayer.transform.position = new Vector3(99, -99, 99);
                }

                
                
                
               
            }
            

            

              

            
            

            
        }
    }

    private void OnTriggerStay(Collider other)
    {
        // Only a cube at rest on a Laser trigger becomes socketed; pickup clears the flag.
        if(other.tag == "Laser" && !IsCubeHeld)
        {
            if (!Socketed)
            {
                SocketedPosition = transform.position;
            }
            Socketed = true;
        }
    }
}
