/*
 * Drop detaches the object from its parent and turns on its 2D physics so it falls.
 */
using UnityEngine;

public class Baliste : MonoBehaviour
{
    public void Drop()
    {
        transform.SetParent(null);
        GetComponent<Rigidbody2D>().simulated = true;
    }
}
