/*
 * Holds a balloon sprite whose color other scripts read and set; Explode detaches it, and each
 * Update after that shrinks it until it is destroyed.
 */
using UnityEngine;

public class Ballon : MonoBehaviour
{
    Vector3 mSizeReduce = new Vector3(3,3,0);

    bool mExploding;

    EnemyLifeController mRootParentLifeCtrl;

    SpriteRenderer mSpriteRenderer;

    void Awake()
    {
        mRootParentLifeCtrl = transform.parent.GetComponent<EnemyLifeController>();
        mSpriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void SetColor(Color rgba)
    {
        mSpriteRenderer.color = rgba;
    }

    public Color GetColor()
    {
        return mSpriteRenderer.color;
    }

    public void Init()
    {
    }

    public void Explode()
    {
        mExploding = true;
        transform.SetParent(null);
    }

    void Update()
    {
        if(mExploding == false)
        {
            return;
        }

        // Only x and y shrink, by 3 per second, so a balloon at scale 1 is gone after about a
        // third of a second.
        transform.localScale = transform.localScale - mSizeReduce * Time.deltaTime;
        if (transform.localScale.x <=0)
        {
            Destroy(gameObject);
        }
    }
}
