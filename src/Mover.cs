/*
 * Plain helper that moves a position from one point to another over a set time, advanced by the
 * caller's delta time rather than by Unity. Init must be called first, with both ends flattened to
 * z 0, and the caller then polls GetPos and HasFinished.
 */
using UnityEngine;

public class Mover
{
    Vector3 fromPos;
    Vector3 toPos;

    float timer;
    float timerMax;

    Vector3 pos;

    bool hasFinishedMoving = false;

    public void Init(Vector3 _from, Vector3 _to, float t)
    {
        fromPos = _from;
        toPos = _to;

        timer = 0f;
        timerMax = t;

        fromPos.z = 0f;
        toPos.z = 0f;
        pos = fromPos;

        hasFinishedMoving = false;
    }

    public void UpdateFromController(float dt)
    {
        timer += dt;
        if (timer >= timerMax)
        {
            timer = timerMax;
            hasFinishedMoving = true;
        }

        float a = TNUtils.ScaleTo(0f, 1f, 0f, timerMax, timer);

        pos = Vector3.Lerp(fromPos, toPos, a);
        pos.z = 0f;
    }

    public bool HasFinished()
    {
        return (hasFinishedMoving);
    }

    public Vector3 GetPos()
    {
        return (pos);
    }

}
