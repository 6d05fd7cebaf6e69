using UnityEngine;
using UnityEngine.UI;

public class Blinker : MonoBehaviour
{
    public Text[] mTextToBlink;
    public Image[] mImageToBLink;
    public float mBlinkDelay;

    float mLastBlinkTime;
    bool mShow;
    // Start is called before the first frame update
    void Start()
    {
        mShow = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Unscaled time keeps the blink steady while slow-motion effects change timescale.
        if(mLastBlinkTime+mBlinkDelay <= Time.unscaledTime)
        {
            mLastBlinkTime = Time.unscaledTime;
            // Toggling first means the first switch at start hides the elements.
            mShow = !mShow;
            foreach(Text txt in mTextToBlink)
            {
                txt.enabled = mShow;
            }
            foreach(Image im in mImageToBLink)
            {
                im.enabled = mShow;
            }
        }
    }
}
