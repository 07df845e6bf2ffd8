using UnityEngine;

public class GameMaster : MonoBehaviour
{
    private static GameMaster instance;

    public Vector3 lastCheckpoint;

    /// <summary>
    /// Keeps one GameMaster across reloads so lastCheckpoint survives; a later copy turns itself
    /// off at once, so tag lookups find only the kept one, and destroys itself.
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
            this.gameObject.SetActive(false);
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
