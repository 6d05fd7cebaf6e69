/*
 * Holds the bonus prefab that BonusLifeManager.TryDropBonus instantiates; both methods are empty.
 */
using UnityEngine;

public class BonusManager : MonoBehaviour
{
    public GameObject mPrefabBonus;

    void Start()
    {        
    }

    void Update()
    {
    }
}
