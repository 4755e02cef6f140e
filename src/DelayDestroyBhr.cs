/*
 * Destroys its object after delayTime seconds when that is positive; reset cancels any pending
 * destroy and schedules a new one.
 */
using UnityEngine;

public class DelayDestroyBhr : MonoBehaviour
{
    public float delayTime=0f;
    void Awake()
    {
        if (delayTime > 0)
        {
            Invoke("DelayDestroy" ,delayTime);
        }
    }

    void DelayDestroy()
    {
        Destroy(gameObject);
    }

    public void reset(float resetDelayTime )
    {
        CancelInvoke("DelayDestroy");
        // A zero or negative delay leaves nothing scheduled.
        if (resetDelayTime > 0)
        {
            Invoke("DelayDestroy", resetDelayTime);
        }
    }
}
