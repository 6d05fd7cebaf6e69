using UnityEngine;

/// <summary>
/// Holds empty Start and Update only and does nothing.
/// </summary>
public class NoTuchMyAlpha : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
