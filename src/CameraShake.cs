/*
 * Shakes the camera: Shake, BigShake and SmallShake set a remaining duration, and Update jitters
 * the camera's local position around the one recorded in OnEnable until that time runs out.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    public static CameraShake INSTANCE;
    public Transform camTransform;
    private float shake;
    public float shakeDuration;
    public float BigshakeDuration;
    public float SmallshakeDuration;

    public float shakeAmount = 0.7f;
    public float decreaseFactor = 1.0f;

    public float BigShakeAmount = 0.7f;
    public float SmallShakeAmount = 0.7f;

    Vector3 originalPos;

    void Awake()
    {
        INSTANCE = this;

        if (camTransform == null)
        {
            camTransform = GetComponent(typeof(Transform)) as Transform;
        }
    }

    public void Shake()
    {
        // Shake keeps whichever amount the last BigShake or SmallShake set.
        shake = shakeDuration;
    }
    public void BigShake()
    {
        shake = BigshakeDuration;
        shakeAmount = BigShakeAmount;
    }
    public void SmallShake()
    {
        shake = SmallshakeDuration;
        shakeAmount = SmallShakeAmount;
    }

    void OnEnable()
    {
        originalPos = camTransform.localPosition;
    }

    void Update()
    {
        if (shake > 0)
        {
            // The offset is a random point in the unit sphere times frame time and amount, so at
            // 60 fps and 0.7 it stays under about 0.012 units.
            camTransform.localPosition = originalPos + Random.insideUnitSphere * Time.deltaTime * shakeAmount;

            shake -= Time.deltaTime * decreaseFactor;
        }
        else
        {
            shake = 0f;
            // While idle the position is rewritten every frame, so other changes to the camera's
            // local position do not last.
            camTransform.localPosition = originalPos;
        }
    }
}
