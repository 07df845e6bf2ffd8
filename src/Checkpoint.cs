/*
 * Stores this trigger's position as GameMaster.lastCheckpoint when the Player enters; Movement
 * spawns there on load.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
    private GameMaster gm;

    void Start()
    {
        gm = GameObject.FindGameObjectWithTag("GameMaster").GetComponent<GameMaster>();
    }

    void OnTriggerEnter (Collider other)
    {
        if (other.CompareTag("Player"))
        {
                gm.lastCheckpoint = transform.position;
        }
    }
}
