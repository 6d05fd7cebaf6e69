/*
 * Shows one arrow sprite per caught arrow while the shield is down; update only stores the count,
 * clamped to mArrows.Length, and show applies it.
 */
using UnityEngine;

public class ShieldOffDisplay : MonoBehaviour
{
    public SpriteRenderer[] mArrows;
    int mCurrentCount;
    
    void Start()
    {
        hide();
    }

    void Update()
    {

    }

    public void hide()
    {
        foreach (SpriteRenderer arow in mArrows)
        {
            arow.enabled = false;
        }
    }

    public void show()
    {
        for(int i = 0; i < mArrows.Length; i++)
        {
            mArrows[i].enabled = (i < mCurrentCount);
        }
    }

    public void update(int count)
    {
        mCurrentCount = count;
        if (mCurrentCount > mArrows.Length)
            mCurrentCount = mArrows.Length;
    }
}
