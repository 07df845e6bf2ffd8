/*
 * Moves this object's local y between DownY and UpY, treating the player's x position as time and
 * reading the shared ActivationController flag. Each LateUpdate takes the player's change in x
 * since the previous frame. While the flag is on, the height rises by that change times MoveSpeed.
 * After it turns off, the height falls at the same rate, so walking backward replays the motion in
 * reverse. The int-keyed memory holds one node per activation first seen while walking forward,
 * recording the x and height at that moment. Walking back past a node's x either drags it along or
 * returns to the previous node.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActivateObject : MonoBehaviour
{
    [SerializeField] private ActivationController but;
    [SerializeField] private float MoveSpeed;

    /// <summary>
    /// Player x from the previous LateUpdate; subtracting it from the current x gives this frame's
    /// movement along the timeline.
    /// </summary>
    private float lasttime;
    [SerializeField] private float DownY;
    [SerializeField] private float UpY;
    private float unclampedPosition;
    private GameObject player;
    private bool inmotion;
    /// <summary>
    /// True after the active branch has run, so the per-activation setup happens only on the first
    /// active frame; cleared on the first inactive frame.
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
        // Base node, so memory[MemInstance] always resolves at index 0; the step back below needs
        // MemInstance > 0, so this node is never popped.
        memory[0] = new MemNode(0, DownY);
        player = GameObject.FindGameObjectWithTag("Player");
    }

    void LateUpdate()
    {
        float velocityX = player.transform.position.x - lasttime;

        if (but.Activated)
        {

            if (!ButtonBuffer)
            {
                if (velocityX > 0)
                {
                    Debug.Log("a");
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

                    // Moving backward into an activation rebuilds the height from the stored node:
                    // stored y plus (previous x minus activation x) times MoveSpeed, so with y 1,
                    // offset -2 and speed 0.5 the height is 0; this frame's x change is added below.
                    float velocity_TimeDifference = lasttime - memory[MemInstance].activationPoint;

                    unclampedPosition = memory[MemInstance].unclampledPosition + (velocity_TimeDifference * MoveSpeed);
                    
                }
                
                
                ButtonBuffer = true;
                


            }

            ButtonBuffer = true;


            // Example: MoveSpeed 0.5 and the player moving from x 3 to 5 raise the target height
            // by 1; moving back lowers it by the same amount.
            unclampedPosition += velocityX * MoveSpeed;
        }
        else
        {
            if (ButtonBuffer)
            {
                // Restarts from the visible, clamped height, so overshoot past UpY built up while
                // active does not delay the descent.
                unclampedPosition = transform.localPosition.y;

                if(velocityX < 0)
                {
                    Debug.Log("b");
                }

                ButtonBuffer = false;
            }
            // Released after an activation, forward movement lowers the object and backward
            // movement raises it; with no activation recorded it is pinned to DownY.
            if (MemInstance != 0)
            {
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
            // The player is behind the current node's start: while still active the node's start
            // follows the player back; otherwise the previous node becomes current.
            if (but.Activated)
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


        

        // Only the displayed height is clamped; unclampedPosition keeps its overshoot until the
        // next resync.
        transform.localPosition = new Vector3(transform.localPosition.x, Mathf.Clamp(unclampedPosition, DownY, UpY), transform.localPosition.z);


        lasttime = player.transform.position.x;


    }
    
}
