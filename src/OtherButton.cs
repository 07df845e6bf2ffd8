/*
 * Toggles a two-position switch with E while either it or its button object is aimed at, and
 * replays those toggles along the player's x position as time. Each toggle moves the button
 * between buttonPositionA and buttonPositionB and sets AC.Activated. It then records a memnode
 * with the player's x and the previous toggle's x, and writes this x into the earlier node's
 * NextSwitch. Walking back below the current node's x undoes that toggle; reaching a node's
 * NextSwitch reapplies the next one.
 */
using System.Collections.Generic;
using UnityEngine;

public class OtherButton : MonoBehaviour
{
    [SerializeField] private GameObject button;

    [SerializeField] private Vector3 buttonPositionA;
    [SerializeField] private Vector3 buttonPositionB;

    [SerializeField] private ActivationController AC;
    private GameObject player;
    private bool isactive;

    /// <summary>
    /// Index of the node for the latest toggle in effect; node 0 is the base entry from Start.
    /// </summary>
    private int Meminstance;

    private float lastTime;
    private float NextTime;

    private class memnode
    {
        public float lastSwitch;
        public float time;
        public float NextSwitch;
        public memnode(float t, float last, float next)
        {
            this.time = t;
            this.lastSwitch = last;
            this.NextSwitch = next;
        }
    }

    private Dictionary<int, memnode> memory;

    private InteractableController ButtonIC;

    private InteractableController IC;


    [SerializeField] private GameObject buttonShadow;
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        memory = new Dictionary<int, memnode>();
        // Base node at x 0; a NextSwitch of 999 is what the forward check below skips, so replay
        // never runs past the last toggle.
        memory.Add(0, new memnode(0, 0, 999));
        IC= this.GetComponent<InteractableController>();

        ButtonIC = button.GetComponent<InteractableController>();
    }

    void Update()
    {

        bool hasmadeinput = false;

        if (Input.GetKeyDown(KeyCode.E)) 
        {
            hasmadeinput = true;
        }



        if (IC.IsActivated || ButtonIC.IsActivated)
        {
            

            buttonShadow.SetActive(true);

            if (hasmadeinput) 
            {
                if (isactive)
                {

                    button.transform.localPosition = buttonPositionA;

                    isactive = false;
                    AC.Activated = false;
                }
                else
                {

                    button.transform.localPosition = buttonPositionB;

                    isactive = true;
                    AC.Activated = true;
                }

                Meminstance++;

                // After walking back, the next index may already hold a node, so Add throws
                // ArgumentException and the entry is overwritten; its NextSwitch of 999 stops
                // replay of the older later nodes.
                try
                {
                    memory.Add(Meminstance, new memnode(player.transform.position.x, memory[Meminstance - 1].time, 999));
                }
                catch(System.ArgumentException)
                {
                    memory[Meminstance] = new memnode(player.transform.position.x, memory[Meminstance - 1].time, 999);
                }

                // Example: a toggle at x 5 gives node 1 time 5 and sets node 0's NextSwitch to 5;
                // the new time equals the current x, so the check below cannot undo it in the same
                // frame.
                memory[Meminstance - 1].NextSwitch = memory[Meminstance].time;


            }
            }
        else
        {
            buttonShadow.SetActive(false);
        }

        



        // Walking back to x 4.9 returns to node 0 and flips the state back; reaching x 5 again
        // meets node 0's NextSwitch, so the block below moves to node 1 and flips it again.
        if (player.transform.position.x < memory[Meminstance].time && Meminstance != 0)
        {

            Meminstance--;


            if (isactive)
            {

                button.transform.localPosition = buttonPositionA;

                isactive = false;
                AC.Activated = false;
            }
            else
            {

                button.transform.localPosition = buttonPositionB;

                isactive = true;
                AC.Activated = true;
            }
        }

        if (player.transform.position.x >= memory[Meminstance].NextSwitch && memory[Meminstance].NextSwitch != 999)
        {
            Debug.Log("gf");
            Meminstance++;
            if (isactive)
            {

                button.transform.localPosition = buttonPositionA;

                isactive = false;
                AC.Activated = false;
            }
            else
            {

                button.transform.localPosition = buttonPositionB;

                isactive = true;
                AC.Activated = true;
            }
        }







    }

}
