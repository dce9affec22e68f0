/*
 * Drives a UI object's alpha, tint, scale, z rotation and local position from curves and
 * gradients, each sampled by its own UI_AnimatorTimeControl clock. InitControls records the
 * transform's starting values as baselines and loads durations and loop settings. Update moves a
 * small state machine (-1 idle, 0 waiting out delayTime, 1 animating, 2 stopped) and advances the
 * clocks while animating. Evaluate then writes each enabled property from the clocks' current
 * progress. Play can begin in Awake, from InitFromController or through StartAllRecursive, and
 * animateForwards mirrors every curve for reverse play.
 */
using System;
using AdvancedInspector;
using UnityEngine;
using UnityEngine.UI;

//------------------------------------------------------------------------------------------------------------------------
/// <summary>
/// Animates different properties of this gameobject.
/// </summary>
public class UI_Animator: MonoBehaviour
{
    /// <summary>
    /// Each section's using flag gates its inspector fields and its work in InitControls, Update
    /// and Evaluate. InitControls switches the canvas and tint flags off at runtime when it finds
    /// no target component.
    /// </summary>
    [SerializeField][Tab(Section.Canvas)] public bool usingCanvas;
    [Spacing(10, 0)][SerializeField][Tab(Section.Canvas)][Inspect("InspectUsingCanvas")][Descriptor("CanvasGroup (optional)", "")] public CanvasGroup canvasGroup;
    [Spacing(10, 0)][SerializeField][Tab(Section.Canvas)][Inspect("InspectUsingCanvas")] public AnimatorTimeOptions canvasTimeOptions = new AnimatorTimeOptions();
    [SerializeField][Tab(Section.Canvas)][Inspect("InspectUsingCanvas")] public AnimationCurve canvasGroupCurve;
    /// <summary>
    /// When set, Evaluate turns the group's interactable off only at an alpha of exactly zero, and
    /// back on at any other value.
    /// </summary>
    [SerializeField][Tab(Section.Canvas)][Inspect("InspectUsingCanvas")] public bool transparentBlocksInteractions;

    [SerializeField][Tab(Section.Scale)] public bool usingScale;
    /// <summary>
    /// Scale intensities are curve values times this multiplier. With scaleIsAdditive they are
    /// offsets from the starting scale; otherwise they are the scale itself.
    /// </summary>
    [SerializeField][Tab(Section.Scale)][Inspect("InspectUsingScale")] public float scaleMultiplier = 1.0f;
    [Spacing(10, 0)][SerializeField][Tab(Section.Scale)][Inspect("InspectUsingScale")] public AnimatorTimeOptions scaleTimeOptions = new AnimatorTimeOptions();
    [SerializeField][Tab(Section.Scale)][Inspect("InspectUsingScale")] public AnimationCurve scaleCurve;
    /// <summary>
    /// When set, the y axis uses scaleCurve2 and scaleMultiplier2 while x keeps scaleCurve. Both
    /// axes still sample the progress of scaleTimeControl.
    /// </summary>
    [Spacing(10, 0)][SerializeField][Tab(Section.Scale)][Inspect("InspectUsingScale")] public bool scaleSeparateAxes;
    [SerializeField][Tab(Section.Scale)][Inspect("InspectUsingScaleAndSeparateAxes")] public float scaleMultiplier2 = 1.0f;
    [SerializeField][Tab(Section.Scale)][Inspect("InspectUsingScaleAndSeparateAxes")] public AnimationCurve scaleCurve2;
    [SerializeField][Tab(Section.Scale)][Inspect("InspectUsingScale")] public bool scaleIsAdditive = true;

    [SerializeField][Tab(Section.Rotation)] public bool usingRotation;
    [SerializeField][Tab(Section.Rotation)][Inspect("InspectUsingRotation")] public float rotationMultiplier = 1.0f;
    [Spacing(10, 0)][SerializeField][Tab(Section.Rotation)][Inspect("InspectUsingRotation")] public AnimatorTimeOptions rotationTimeOptions = new AnimatorTimeOptions();
    [Spacing(10, 0)][SerializeField][Tab(Section.Rotation)][Inspect("InspectUsingRotation")] public AnimationCurve rotationCurve;
    /// <summary>
    /// When false, the curve value times rotationMultiplier becomes the absolute z angle in
    /// degrees. When true, it is added to the starting angle.
    /// </summary>
    [SerializeField][Tab(Section.Rotation)][Inspect("InspectUsingRotation")] public bool rotationIsAdditive;

    [SerializeField][Tab(Section.Position)] public bool usingPosition;
    /// <summary>
    /// Position is always an offset from the starting local x and y, and each axis has its own
    /// clock, curve and multiplier.
    /// </summary>
    [SerializeField][Tab(Section.Position)][Inspect("InspectUsingPosition")] public Vector2 positionMultiplier = new Vector2(1.0f, 1.0f);
    [Spacing(10, 0)][SerializeField][Tab(Section.Position)][Inspect("InspectUsingPosition")] public AnimatorTimeOptions positionTimeOptionsX = new AnimatorTimeOptions();
    [SerializeField][Tab(Section.Position)][Inspect("InspectUsingPosition")] public AnimatorTimeOptions positionTimeOptionsY = new AnimatorTimeOptions();
    [Spacing(10, 0)][SerializeField][Tab(Section.Position)][Inspect("InspectUsingPosition")] public AnimationCurve positionCurveX;
    [SerializeField][Tab(Section.Position)][Inspect("InspectUsingPosition")] public AnimationCurve positionCurveY;

    [SerializeField][Tab(Section.Tint)] public bool usingTint;
    [SerializeField][Tab(Section.Tint)][Inspect("InspectUsingTint")] public Gradient tintGradient = new Gradient();
    [Spacing(10, 0)][SerializeField][Tab(Section.Tint)][Inspect("InspectUsingTint")] public AnimatorTimeOptions tintTimeOptions = new AnimatorTimeOptions();
    /// <summary>
    /// If this is left empty, InitControls looks for an Image on this object.
    /// </summary>
    [Spacing(10, 0)][SerializeField][Tab(Section.Tint)][Inspect("InspectUsingTint")][Descriptor("TintImage (optional)", "")] public Image tintImage;

    /// <summary>
    /// Seconds counted down in state 0 before the clocks start advancing.
    /// </summary>
    [SerializeField][Tab(Section.Settings)] public float delayTime;
    [SerializeField][Tab(Section.Settings)] public bool startOnAwake;
    /// <summary>
    /// With this on, a non-interactable linkedButton pins the main clocks' timers to zero on every
    /// animating frame.
    /// </summary>
    [SerializeField][Tab(Section.Settings)] public bool onlyWhenButtonInteractable;
    /// <summary>
    /// If this is left empty, GetButton fills it from a Button on this object the first time it is
    /// needed.
    /// </summary>
    [SerializeField][Tab(Section.Settings)] public Button linkedButton;
    [SerializeField][Tab(Section.Settings)] public string id;

    /// <summary>
    /// -1 means not started, 0 means counting delayTimer down, 1 means animating and 2 means
    /// stopped. Update acts only in states 0 and 1.
    /// </summary>
    private int state;
    private float delayTimer;

    /// <summary>
    /// The clocks are structs held in fields, so calls such as tintTimeControl.DoInit change the
    /// stored value in place. Copying a clock into a local would update only the copy.
    /// </summary>
    UI_AnimatorTimeControl tintTimeControl;
    UI_AnimatorTimeControl rotationTimeControl;
    UI_AnimatorTimeControl scaleTimeControl;
    UI_AnimatorTimeControl scaleTimeControl2;
    UI_AnimatorTimeControl canvasTimeControl;
    UI_AnimatorTimeControl positionTimeControlX;
    UI_AnimatorTimeControl positionTimeControlY;

    private enum Section
    {
        Settings,
        Scale,
        Canvas,
        Rotation,
        Position,
        Tint
    }

    /// <summary>
    /// When false, Evaluate samples each curve at 1 minus the progress, so playback runs from the
    /// curve's end back to its start.
    /// </summary>
    private bool animateForwards = true;

    //------------------------------------------------------------------------------------------------------------------------
    bool InspectUsingTint() { return usingTint; }
    /// <summary>
    /// These are the predicates named by the Inspect attributes above. Each returns its section's
    /// toggle; the separate-axes one needs both usingScale and scaleSeparateAxes.
    /// </summary>
    bool InspectUsingCanvas() { return usingCanvas; }
    bool InspectUsingScale() { return usingScale; }
    bool InspectUsingScaleAndSeparateAxes()
    {
        if(!usingScale) { return false; }
        if(!scaleSeparateAxes) { return false; }
        return true;
    }
    bool InspectUsingRotation() { return usingRotation;  }
    bool InspectUsingPosition() { return usingPosition; }

    //------------------------------------------------------------------------------------------------------------------------
    void Awake()
    {
        animateForwards = true;

        // The state is set to idle before InitControls and Evaluate, so the object at once shows
        // its progress-zero pose. Only startOnAwake moves it on to the delay state.
        state = -1;
        InitControls();
        delayTimer = 0;
        Evaluate();
        if(startOnAwake)
        {
            state = 0;
            delayTimer = delayTime;
        }
    }

    //------------------------------------------------------------------------------------------------------------------------
    void InitControls()
    {
        // tint
        if(usingTint)
        {
            // The tint and canvas clocks take only timing, because their values come straight from
            // the gradient or curve and not from a baseline.
            tintTimeControl.DoInit(tintTimeOptions);
            if(tintImage == null)
            {
                tintImage = GetComponent<Image>();
                // Without an Image, tint stays off from here on, so later InitControls and
                // Evaluate calls skip it.
                if(tintImage == null)
                {
                    // no image found
                    usingTint = false;
                }
            }
        }

        // rotation
        if(usingRotation)
        {
            // Baselines are re-read from the current transform on every InitControls call. A
            // restart therefore takes the object's present pose as its new start.
            rotationTimeControl.DoInit(transform.localRotation.eulerAngles.z, rotationTimeOptions);
        }

        // scale
        if(usingScale)
        {
            // The whole local scale is stored so that additive mode can restore its z.
            scaleTimeControl.DoInit(transform.localScale, scaleTimeOptions);
        }

        // canvases
        if(usingCanvas)
        {
            canvasTimeControl.DoInit(canvasTimeOptions);

            if(canvasGroup == null)
            {
                canvasGroup = GetComponent<CanvasGroup>();
                if(canvasGroup == null)
                {
                    // no canvas group
                    usingCanvas = false;
                }
            }
        }

        // position
        if(usingPosition)
        {
            positionTimeControlX.DoInit(transform.localPosition.x, positionTimeOptionsX);
            positionTimeControlY.DoInit(transform.localPosition.y, positionTimeOptionsY);
        }
    }

    //------------------------------------------------------------------------------------------------------------------------
    public bool HasStarted()
    {
        // This becomes true after InitFromController, or after Awake with startOnAwake, and Stop
        // leaves it true.
        return state != -1;
    }

    //------------------------------------------------------------------------------------------------------------------------
    public void InitFromController(bool forwards = true)
    {
        // Reinitializes every clock, shows the first pose in the chosen direction and enters the
        // delay state with the full delayTime.
        animateForwards = forwards;
        InitControls();
        Evaluate();
        state = 0;
        delayTimer = delayTime;
    }

    //------------------------------------------------------------------------------------------------------------------------
    public void InitFromController(float d)
    {
        animateForwards = true;
        InitControls();
        Evaluate();
        // Stores d as the delay, then calls the bool overload. That overload initializes and
        // evaluates again and starts the countdown from d.
        delayTime = d;
        InitFromController(true);
    }

    //------------------------------------------------------------------------------------------------------------------------
    Button GetButton()
    {
        if(linkedButton == null)
        {
            linkedButton = GetComponent<Button>();
        }
        return linkedButton;
    }

    //------------------------------------------------------------------------------------------------------------------------
    public void Stop(bool resetValues)
    {
        // With resetValues, the clocks and pose return to their start in the current direction
        // before stopping. Either way, state 2 freezes the object where it is, because Update
        // ignores that state.
        if(resetValues)
        {
            InitFromController(animateForwards);
        }
        state = 2;
    }

    //------------------------------------------------------------------------------------------------------------------------
    void Update()
    {
        if(state == -1)
        {
            return;
        }

        float dt = Time.deltaTime;

        if(state == 0)
        {
            // waiting to start
            delayTimer -= dt;
            // Any overshoot of the delay is dropped, and the clocks first advance on the next
            // frame.
            if(delayTimer <= 0)
            {
                delayTimer = 0;
                state = 1;
            }
        }
        else if(state == 1)
        {
            // animating
            if(usingCanvas)
            {
                canvasTimeControl.DoUpdate(dt);
            }
            if(usingScale)
            {
                scaleTimeControl.DoUpdate(dt);
                if(scaleSeparateAxes)
                {
                    scaleTimeControl2.DoUpdate(dt);
                }
            }
            if(usingRotation)
            {
                rotationTimeControl.DoUpdate(dt);
            }
            if(usingTint)
            {
                tintTimeControl.DoUpdate(dt);
            }
            if(usingPosition)
            {
                positionTimeControlX.DoUpdate(dt);
                positionTimeControlY.DoUpdate(dt);
            }

            // This check runs after the clocks advance, so the zeroed timers are what Evaluate
            // shows this frame.
            if(onlyWhenButtonInteractable)
            {
                Button button = GetButton();
                if(button != null && button.interactable == false)
                {
                    rotationTimeControl.timer = 0;
                    scaleTimeControl.timer = 0;
                    canvasTimeControl.timer = 0;
                    tintTimeControl.timer = 0;
                    positionTimeControlX.timer = 0;
                    positionTimeControlY.timer = 0;
                }
            }

            Evaluate();
        }
    }

    //------------------------------------------------------------------------------------------------------------------------
    void Evaluate()
    {
        // Each block turns its clock's timer and time into a progress value through
        // TNUtils.ScaleTo. That value is treated as 0 to 1 and, for reverse play, mirrored as 1
        // minus it before the curve or gradient is sampled.
        if(usingCanvas && canvasGroup != null)
        {
            // using canvas : we need to evaluate the intensity
            float evalCanvas = TNUtils.ScaleTo(0.0f, 1.0f, 0.0f, canvasTimeControl.time, canvasTimeControl.timer);
            if(animateForwards == false)
            {
                evalCanvas = 1.0f - evalCanvas;
            }
            float intensity = canvasGroupCurve.Evaluate(evalCanvas);
            canvasGroup.alpha = intensity;

            if(transparentBlocksInteractions)
            {
                // This is an exact comparison: an alpha of 0.001 still counts as visible and keeps
                // the group interactable.
                if(intensity == 0)
                {
                    canvasGroup.interactable = false;
                }
                else
                {
                    canvasGroup.interactable = true;
                }
            }
        }

        if(usingTint && tintImage != null)
        {
            // using tint
            float evalTint = TNUtils.ScaleTo(0.0f, 1.0f, 0.0f, tintTimeControl.time, tintTimeControl.timer);
            if(animateForwards == false)
            {
                evalTint = 1.0f - evalTint;
            }
            Color col = tintGradient.Evaluate(evalTint);
            tintImage.color = col;
        }

        if(usingScale)
        {
            // using scale : we need to evaluate the intensity
            float evalScale = TNUtils.ScaleTo(0.0f, 1.0f, 0.0f, scaleTimeControl.time, scaleTimeControl.timer);
            if(animateForwards == false)
            {
                evalScale = 1.0f - evalScale;
            }
            // Example: a curve value of 0.2, multiplier 1 and starting scale (1, 1, 1) give (1.2,
            // 1.2, 1) when additive and (0.2, 0.2, 1) when not.
            float intensity = scaleCurve.Evaluate(evalScale) * scaleMultiplier;
            float intensity2 = intensity;
            if(scaleSeparateAxes)
            {
                intensity2 = scaleCurve2.Evaluate(evalScale) * scaleMultiplier2;
            }

            Vector3 localScale = new Vector3(intensity, intensity2, 1.0f);

            if(scaleIsAdditive)
            {
                localScale = localScale + scaleTimeControl.GetOriginalVector3();
                // This undoes the added z term of 1, so depth keeps its starting value.
                localScale.z = scaleTimeControl.GetOriginalVector3().z;
            }

            transform.localScale = localScale;
        }

        if(usingRotation)
        {
            // using rotation : we need to evaluate the intensity
            float evalRotation = TNUtils.ScaleTo(0.0f, 1.0f, 0.0f, rotationTimeControl.time, rotationTimeControl.timer);
            if(animateForwards == false)
            {
                evalRotation = 1.0f - evalRotation;
            }
            // Example: a starting angle of 30, curve value 0.5 and multiplier 20 give 40 degrees
            // when additive, or 10 when absolute.
            float intensity = rotationCurve.Evaluate(evalRotation) * rotationMultiplier;

            if(rotationIsAdditive)
            {
                transform.localRotation = Quaternion.Euler(0.0f, 0.0f, intensity + rotationTimeControl.GetOriginalFloat());
            }
            else
            {
                transform.localRotation = Quaternion.Euler(0.0f, 0.0f, intensity);
            }
        }

        if(usingPosition)
        {
            // using position X : we need to evaluate the intensity
            float evalX = TNUtils.ScaleTo(0.0f, 1.0f, 0.0f, positionTimeControlX.time, positionTimeControlX.timer);
            if(animateForwards == false)
            {
                evalX = 1.0f - evalX;
            }
            float intensityX = positionCurveX.Evaluate(evalX) * positionMultiplier.x;

            // using position Y : we need to evaluate the intensity
            float evalY = TNUtils.ScaleTo(0.0f, 1.0f, 0.0f, positionTimeControlY.time, positionTimeControlY.timer);
            if(animateForwards == false)
            {
                evalY = 1.0f - evalY;
            }
            float intensityY = positionCurveY.Evaluate(evalY) * positionMultiplier.y;

            // z is forced to 0. Example: a start of (100, 50), curve values 0.5 and 1 and
            // multiplier (40, 10) give (120, 60, 0).
            transform.localPosition = new Vector3(intensityX, intensityY, 0.0f)
                                        + new Vector3(positionTimeControlX.GetOriginalFloat(), positionTimeControlY.GetOriginalFloat(), 0.0f);
        }
    }

    //------------------------------------------------------------------------------------------------------------------------
    public static void StartAllRecursive(MonoBehaviour mb)
    {
        // Called this way, GetComponentsInChildren includes mb's own object but skips inactive
        // ones. Each animator found restarts forwards after its own delayTime.
        UI_Animator[] all = mb.GetComponentsInChildren<UI_Animator>();
        foreach(UI_Animator act in all)
        {
            act.InitFromController(true);
        }
    }

    //------------------------------------------------------------------------------------------------------------------------
    public override string ToString()
    {
        // Labels the animator by its id, for example "Animator intro".
        string s = "Animator ";
        s += id;
        return s;
    }
}

//------------------------------------------------------------------------------------------------------------------------
public struct UI_AnimatorTimeControl
{
    /// <summary>
    /// Seconds into the current cycle; without looping, the timer stops at time. Evaluate reads it
    /// together with time to get progress.
    /// </summary>
    public float timer;
    /// <summary>
    /// The baseline captured at init. The float overloads write only x and leave y and z as they
    /// were.
    /// </summary>
    public Vector3 original;
    /// <summary>
    /// 0 while the timer runs and 1 while waiting out loopDelay between cycles.
    /// </summary>
    public int state;
    public float time;
    public bool doLoop;
    public float loopDelay;
    public float delayTimer;

    // ------------------------------------------------------------
    void Reset()
    {
        // Leaves original and the timing fields alone, and each DoInit overload then sets the
        // values it needs.
        timer = 0.0f;
        state = 0;
        delayTimer = 0.0f;
    }

    // ------------------------------------------------------------
    public void DoInit(Vector3 _original, AnimatorTimeOptions timeOptions)
    {
        Reset();
        original = _original;
        time = timeOptions.totalTime;
        doLoop = timeOptions.useLoop;
        loopDelay = timeOptions.loopDelayTime;
    }

    // ------------------------------------------------------------
    public void DoInit(float _original, AnimatorTimeOptions timeOptions)
    {
        Reset();
        original.x = _original;
        time = timeOptions.totalTime;
        doLoop = timeOptions.useLoop;
        loopDelay = timeOptions.loopDelayTime;
    }

    // ------------------------------------------------------------
    public void DoInit(AnimatorTimeOptions timeOptions)
    {
        Reset();
        time = timeOptions.totalTime;
        doLoop = timeOptions.useLoop;
        loopDelay = timeOptions.loopDelayTime;
    }


    // ------------------------------------------------------------
    public void DoInit(float _time, bool _doLoop, float _loopDelay)
    {
        Reset();
        time = _time;
        doLoop = _doLoop;
        loopDelay = _loopDelay;
    }

    // ------------------------------------------------------------
    public void DoInit(float _original, float _time, bool _doLoop, float _loopDelay)
    {
        Reset();
        original.x = _original;
        time = _time;
        doLoop = _doLoop;
        loopDelay = _loopDelay;
    }

    // ------------------------------------------------------------
    public void DoInit(Vector3 _original, float _time, bool _doLoop, float _loopDelay)
    {
        Reset();
        original = _original;
        time = _time;
        doLoop = _doLoop;
        loopDelay = _loopDelay;
    }

    // ------------------------------------------------------------
    public float GetOriginalFloat()
    {
        return original.x;
    }

    // ------------------------------------------------------------
    public Vector3 GetOriginalVector3()
    {
        return original;
    }

    // ------------------------------------------------------------
    public void DoUpdate(float dt)
    {
        if(state == 0)
        {
            // main counter
            timer += dt;
            // Example: with time 1, a timer of 0.98 plus dt 0.05 reaches 1.03. Without looping it
            // stops at 1; with looping it wraps to 0.03, so the overshoot carries into the next
            // cycle.
            if(timer >= time)
            {
                if(!doLoop)
                {
                    timer = time; // saturate
                }
                else
                {
                    if(loopDelay != 0)
                    {
                        // During the wait the wrapped timer is held, so the pose stays near the
                        // start of the next cycle until the delay runs out.
                        state = 1; // wait
                        delayTimer = loopDelay;
                    }
                    timer -= time; // remove extra time
                }
            }
        }
        else
        {
            // counting delay between loops
            delayTimer -= dt;
            // Any negative leftover of the delay is discarded when counting resumes.
            if(delayTimer <= 0)
            {
                state = 0;
            }
        }
    }
}

//------------------------------------------------------------------------------------------------------------------------
// classes
[System.Serializable]
public class AnimatorTimeOptions
{
    /// <summary>
    /// This is the serialized timing for one clock, which DoInit copies into a
    /// UI_AnimatorTimeControl. totalTime defaults to one second.
    /// </summary>
    [SerializeField] public bool useLoop;
    [SerializeField][Inspect("InspectUsingLoop")] public float loopDelayTime;
    [SerializeField] public float totalTime = 1.0f;

    bool InspectUsingLoop() { return useLoop; }
}

//------------------------------------------------------------------------------------------------------------------------
public static class AnimationCurveCopier
{
    /// <summary>
    /// Copies the keys and both wrap modes into an existing curve. CreateCopy does the same into a
    /// new AnimationCurve and returns that separate object.
    /// </summary>
    public static void Copy(AnimationCurve inSource, AnimationCurve inDest)
    {
        inDest.keys = inSource.keys;
        inDest.preWrapMode = inSource.preWrapMode;
        inDest.postWrapMode = inSource.postWrapMode;
    }

    public static AnimationCurve CreateCopy(AnimationCurve inSource)
    {
        AnimationCurve outDest = new AnimationCurve();
        Copy(inSource, outDest);
        return outDest;
    }
}
