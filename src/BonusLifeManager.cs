/*
 * Spawns and runs a healing pickup. TryDropBonus shares one static timestamp across all callers
 * and spawns the prefab held by the BonusManager on the object named MAIN. The pickup heals a
 * touching player by 1, and otherwise disappears after 6 seconds, fading out in its last second.
 */
using UnityEngine;

public class BonusLifeManager : MonoBehaviour
{
    private const float DELAY_REMAIN_BLINK = 1f;

    private float mDelayStillAlive = 6;
    private SpriteRenderer mSpriteRenderer;
    public GameObject mInstantiateOnHeal;

    //Static

    private static float _sLastTimeBonusWasDropped = -50f;

    public static bool TryDropBonus(GameObject src)
    {
        // A drop is certain when more than 25 s have passed since the last one and otherwise has a
        // 20 percent chance; the initial -50 makes the first call succeed.
        if (Time.fixedTime - _sLastTimeBonusWasDropped > 25f || Random.value < 0.2f)
        {
            _sLastTimeBonusWasDropped = Time.fixedTime;

            GameObject root = GameObject.Find("MAIN");

            BonusManager manager = root.GetComponent<BonusManager>();

            GameObject newBonus = GameObject.Instantiate(manager.mPrefabBonus, src.transform.position, Quaternion.identity);

            newBonus.GetComponent<Rigidbody2D>().AddTorque(Random.Range(-0.1f, 0.1f), ForceMode2D.Impulse);

            return true;
        }

        return false;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        Player p = collision.gameObject.GetComponent<Player>();

        if (p != null)
        {
            p.Heal(1);
            GameObject.Instantiate(mInstantiateOnHeal, transform.position, Quaternion.identity);
            GameObject.Destroy(gameObject);
        }
    }

    void Start()
    {
        mSpriteRenderer = GetComponentInChildren<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        mDelayStillAlive -= Time.deltaTime;

        if (mDelayStillAlive < 0f)
            GameObject.Destroy(gameObject);


        // BLINK IF LOW DUR
        if (mDelayStillAlive < DELAY_REMAIN_BLINK)
        {
            Color col = mSpriteRenderer.color;
            // Alpha equals the seconds left over the one-second window, e.g. 0.25 s left gives
            // alpha 0.25.
            col.a = mDelayStillAlive / DELAY_REMAIN_BLINK;
            mSpriteRenderer.color = col;
        }
    }
}
