/*
 * Bounces a value between 0 and 1 at mBlinkSpeed per second and paints the sprite with the
 * gradient color at that point; e.g. speed 2 takes half a second each way.
 */
using UnityEngine;

public class BlinkColor : MonoBehaviour
{
    public float mBlinkSpeed;
    public Gradient mColor;

    float mCurrentValue = 0;
    float mCurrentMult = 1;

    private void Update()
    {
        mCurrentValue += Time.deltaTime * mBlinkSpeed * mCurrentMult;
        // At either end the value is clamped and the direction flips.
        if(mCurrentMult > 0 && mCurrentValue >= 1)
        {
            mCurrentValue = 1;
            mCurrentMult = -mCurrentMult;
        }
        else if(mCurrentMult < 0 && mCurrentValue <= 0)
        {
            mCurrentValue = 0;
            mCurrentMult = -mCurrentMult;
        }

        Color newColor = mColor.Evaluate(mCurrentValue);
        GetComponent<SpriteRenderer>().color = newColor;
    }
}
