/*
 * Keeps the last awakened instance in a static field and activates and colors the health bar
 * indexed by a player's mId.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    public HealthBar[] mHealthBar;
    public static UIManager INSTANCE;

    private void Awake()
    {
        INSTANCE = this;
    }

    public HealthBar setupPlayerHealthbar(Player p)
    {
        mHealthBar[p.mId].gameObject.SetActive(true);
        mHealthBar[p.mId].setColor(p.getColor());
        return mHealthBar[p.mId];
    }
}
