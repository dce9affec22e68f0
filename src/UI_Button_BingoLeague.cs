/*
 * Pulses a glow image. timer grows by speed per second, glowCurve turns it into a brightness, and
 * glowScale multiplies that into a gray color with full alpha.
 */
using UnityEngine;
using UnityEngine.UI;

//------------------------------------------------------------------------------------------------------------------------
public class UI_Button_BingoLeague: MonoBehaviour {
    [SerializeField] private Image glowImage;
    [SerializeField] private float speed;
    [SerializeField] private float glowScale;
    [SerializeField] private AnimationCurve glowCurve;
    float timer;

    //------------------------------------------------------------------------------------------------------------------------
    private void Start() {
        timer = 0;
    }

    //------------------------------------------------------------------------------------------------------------------------
    private void Update() {
        // The timer is never wrapped, so once it passes the curve's last key, the curve's
        // post-wrap mode decides the value.
        timer += speed * Time.deltaTime;

        // Example: a curve value of 0.5 with glowScale 2 gives the color (1, 1, 1, 1).
        float intensity = glowCurve.Evaluate(timer) * glowScale;
        Color col = new Color(intensity, intensity, intensity, 1);
        glowImage.color = col;
    }
}
