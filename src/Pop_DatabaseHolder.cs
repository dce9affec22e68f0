using UnityEngine;

public class Pop_DatabaseHolder : MonoBehaviour
{
    /* Do not change the member variables or 
    the database will need to be re-serialized */
    [SerializeField] 
    public Pop_Buyables buyablesDatabase;

    static Pop_DatabaseHolder instance;

    /// <summary>
    /// Finds the scene instance on the first call and caches it. Returns null while none exists.
    /// </summary>
    public static Pop_DatabaseHolder Inst()
    {
        if (instance == null)
        {
            instance = FindObjectOfType<Pop_DatabaseHolder>();
        }
        return instance;
    }
}
