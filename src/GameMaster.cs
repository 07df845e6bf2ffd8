using UnityEngine;

public class GameMaster : MonoBehaviour
{
    private static GameMaster instance;

    public Vector3 lastCheckpoint;

    /// <summary>
    /// Keeps one GameMaster across reloads so lastCheckpoint survives; a later copy destroys
    /// itself.
    /// </summary>
    void Awake()
    {
        if(instance == null)
        {
            instance = this;
            DontDestroyOnLoad(instance);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    void Start()
    {

    }

    
    void Update()
    {
        
    }
}
