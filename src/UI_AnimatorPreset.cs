/*
 * A ScriptableObject asset that holds animator settings. For the canvas, scale, rotation and tint
 * sections it keeps an on/off flag, a curve or gradient, a duration and a loop flag. It also holds
 * the shared delay, start-on-awake and button-interactable options. Durations default to one
 * second, and CopyFrom and CopyTo take a UI_Animator as the source or target.
 */
using UnityEngine;
using UnityEngine.UI;

//------------------------------------------------------------------------------------------------------------------------
// serialized version of animator
public class UI_AnimatorPreset: ScriptableObject {
    [SerializeField] bool usingCanvas;
    [SerializeField] CanvasGroup canvasGroup;
    [SerializeField] AnimationCurve canvasGroupCurve;
    [SerializeField] bool canvasLoop;
    [SerializeField] float canvasTime = 1.0f;

    [SerializeField] bool usingScale;
    [SerializeField] bool scaleIsAdditive = true;
    [SerializeField] float scaleTime = 1.0f;
    [SerializeField] float scaleMultiplier = 1.0f;
    [SerializeField] AnimationCurve scaleCurve;
    [SerializeField] bool scaleLoop;

    [SerializeField] bool usingRotation;
    [SerializeField] bool rotationIsAdditive;
    [SerializeField] float rotationMultiplier = 1.0f;
    [SerializeField] float rotationTime = 1.0f;
    [SerializeField] bool rotationLoop;
    [SerializeField] AnimationCurve rotationCurve;

    [SerializeField] bool usingTint;
    [SerializeField] float tintTime = 1.0f;
    [SerializeField] bool tintLoop;
    [SerializeField] Gradient tintGradient = new Gradient();

    [SerializeField] float delayTime;
    [SerializeField] bool startOnAwake;
    [SerializeField] bool onlyWhenButtonInteractable;

    public void CopyFrom(UI_Animator from) {
    }

    public void CopyTo(UI_Animator to) {
    }
}
