/*
 * Runs timed UI steps. Each UI_AnimSequencer_Item restarts its animator and invokes its UnityEvent
 * once the seconds since the sequence began reach its startTime. A run starts in Start when both
 * real-time flags are set, or through StartRealTime, and a coroutine then checks the list every
 * frame.
 */
using System.Collections;
using System.Collections.Generic;
using AdvancedInspector;
using UnityEngine;
using UnityEngine.Events;

//------------------------------------------------------------------------------------------------------------------------
public class UI_Animator_Sequencer: MonoBehaviour
{
    [SerializeField][Tab(Section.RealTime)] bool usingRealTime;
    [SerializeField][Tab(Section.RealTime)][Inspect("InspectUsingRealTime")] List<UI_AnimSequencer_Item> realTimeList;
    [SerializeField][Tab(Section.RealTime)][Inspect("InspectUsingRealTime")] bool realTimeStartOnAwake;
    [SerializeField][Tab(Section.PreSet)] List<UI_Animator> animatorList;
    [SerializeField][Tab(Section.PreSet)] float delay;

    private enum Section
    {
        RealTime,
        PreSet
    }

    //------------------------------------------------------------------------------------------------------------------------
    bool InspectUsingRealTime() { return usingRealTime; }
    
    //------------------------------------------------------------------------------------------------------------------------
    void Start()
    {
        if(usingRealTime && realTimeStartOnAwake)
        {
            StartRealTime();
        }
    }

    //------------------------------------------------------------------------------------------------------------------------
    public void StartRealTime()
    {
        // Each call starts another coroutine. Items already marked hasStarted do not fire again,
        // because nothing here clears the flag.
        StartCoroutine(RealTimeCR());
    }

    //------------------------------------------------------------------------------------------------------------------------
    IEnumerator RealTimeCR()
    {
        // Time.time is scaled game time, so a zero timeScale also holds the sequence still.
        float startTime = Time.time;
        // The loop never exits; it ends only when Unity stops the coroutine, for example when this
        // object is deactivated or destroyed.
        while(true)
        {
            float time = Time.time - startTime;
            foreach(UI_AnimSequencer_Item act in realTimeList)
            {
                // Items fire in list order, and several due in the same frame all fire in that
                // frame. Example: startTimes of 0, 0.5 and 2 fire on the first frame, after half a
                // second and after two seconds.
                if((time >= act.startTime) && (!act.hasStarted))
                {
                    act.DoStuff();
                }
            }
            
            yield return null;
        }
    }
}

//------------------------------------------------------------------------------------------------------------------------
[System.Serializable]
public class UI_AnimSequencer_Item
{
    [SerializeField] public UI_Animator animator;
    [SerializeField] public UnityEvent unityEvent;
    [SerializeField] public float startTime;
    public bool hasStarted;
    
    //------------------------------------------------------------------------------------------------------------------------
    void Awake()
    {
        hasStarted = false;
    }

    //------------------------------------------------------------------------------------------------------------------------
    public void DoStuff()
    {
        // Either part may be empty, and hasStarted is set even when both are missing.
        if(animator != null)
        {
            animator.InitFromController(true);
        }
        if(unityEvent != null)
        {
            unityEvent.Invoke();
        }
        hasStarted = true;
    }

    //------------------------------------------------------------------------------------------------------------------------
    public override string ToString()
    {
        // Gives a label such as "Panel (intro) : 0.5", or "[Not Set]" when there is no animator.
        string s = "[Not Set]";
        if(animator != null)
        {
            s = animator.name + " (" + animator.id + ") : " + startTime.ToString();
        }
        return s;
    }
}
