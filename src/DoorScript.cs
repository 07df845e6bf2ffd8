/*
 * Raises and lowers this door's local y between DownY and UpY from the player's x movement,
 * reading Button.isactive each LateUpdate and treating x as time, so walking backward plays the
 * motion in reverse. While pressed, the door rises by MoveSpeed per unit of forward x. After a
 * release it lowers at the same rate, or sits at DownY if no press was recorded. memory keeps one
 * node per press first seen while walking forward, holding that x and height.
 */
using System.Collections.Generic;
using UnityEngine;

public class DoorScript : MonoBehaviour
{
    [SerializeField] private Button but;
    [SerializeField] private float MoveSpeed;
    private float lasttime;
    [SerializeField] private float DownY;

    [SerializeField] private float UpY;

    private float unclampedPosition;

    private GameObject player;

    private bool inmotion;

    /// <summary>
    /// Holds the previous frame's pressed state, so the pressed-branch setup and the
    /// released-branch resync each run once per change.
    /// </summary>
    private bool ButtonBuffer;

    private float ActivatedDoorY;

    private float ActivatedTime;

    private int MemInstance;

    private class MemNode
    {
        public float activationPoint;
        public float unclampledPosition;
        public MemNode(float time, float Yposition)
        {
            this.activationPoint = time;
            this.unclampledPosition = Yposition;
        }
    }

    private Dictionary<int, MemNode> memory;


    void Start()
    {
        memory = new Dictionary<int, MemNode>();
        // Base entry, so lookups at MemInstance 0 always succeed; the step back below never goes
        // under it.
        memory[0] = new MemNode(0, DownY);
        player = GameObject.FindGameObjectWithTag("Player");
    }

    // Update is called once per frame
    void LateUpdate()
    {
        float velocityX = player.transform.position.x - lasttime;

        if (but.isactive)
        {

            if (!ButtonBuffer)
            {
                if (velocityX > 0)
                {
                    Debug.Log("a");
                    // A press met while walking forward opens a new node at the current x and door
                    // height.
                    MemInstance++;


                    unclampedPosition = transform.localPosition.y;
                    try
                    {

                        memory[MemInstance] = new MemNode(player.transform.position.x, unclampedPosition);
                    }
                    catch (System.NullReferenceException)
                    {
                        memory.Add(MemInstance, new MemNode(player.transform.position.x, unclampedPosition));

                    }
                }
                else if (velocityX < 0) 
                {

                    // Example: a node at x 10 with height 2, last x 12 and MoveSpeed 0.5 rebuild a
                    // height of 3 before this frame's change is added below.
                    float velocity_TimeDifference = lasttime - memory[MemInstance].activationPoint;

                    unclampedPosition = memory[MemInstance].unclampledPosition + (velocity_TimeDifference * MoveSpeed);
                    
                }
                
                
                ButtonBuffer = true;
                


            }

            ButtonBuffer = true;


            unclampedPosition += velocityX * MoveSpeed;
        }
        else
        {
            if (ButtonBuffer)
            {
                // Resyncs to the clamped height, so overshoot past UpY from the press does not
                // stall the descent.
                unclampedPosition = transform.localPosition.y;

                if(velocityX < 0)
                {
                    Debug.Log("b");
                }

                ButtonBuffer = false;
            }
            if (MemInstance != 0)
            {
                // Example: MoveSpeed 2 and a step of +0.5 in x lower the target by 1 while
                // released.
                unclampedPosition -= velocityX * MoveSpeed;
            }
            else
            {
                unclampedPosition = DownY;
            }
        }







        // Memory

        if (player.transform.position.x < memory[MemInstance].activationPoint && MemInstance > 0)
        {
            // Behind the current node's start: a held press drags the node's start back with the
            // player, while a release returns to the node before it.
            if (but.isactive)
            {


                try
                {

                    memory[MemInstance] = new MemNode(player.transform.position.x, unclampedPosition);
                }
                catch (System.NullReferenceException)
                {
                    memory.Add(MemInstance, new MemNode(player.transform.position.x, unclampedPosition));

                }
            }
            else
            {
                MemInstance--;

            }
        }


        

        // Only the shown height is clamped; unclampedPosition keeps its overshoot.
        transform.localPosition = new Vector3(transform.localPosition.x, Mathf.Clamp(unclampedPosition, DownY, UpY), transform.localPosition.z);


        lasttime = player.transform.position.x;


    }
}
