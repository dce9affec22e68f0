/*
 * A temporary overlay. Show activates this object for five seconds, after which Update hides it
 * again, and pressing the button while it is shown hides it early. state is 1 while shown and 0
 * otherwise, so presses and countdown ticks outside a Show do nothing.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

//------------------------------------------------------------------------------------------------------------------------
public class UI_BackToQuitOverlay: MonoBehaviour {
    [SerializeField] private Button button;

    int state;
    float timer;

    //------------------------------------------------------------------------------------------------------------------------
    public void Awake() {
        state = 0;
        UIHelper.AddButton(button, ButtonPressed, true);
    }

    //------------------------------------------------------------------------------------------------------------------------
    private void ButtonPressed(GameObject go) {
        if(state == 1) {
            state = 0;
            gameObject.SetActive(false);
        }
    }

    //------------------------------------------------------------------------------------------------------------------------
    public void Show() {
        gameObject.SetActive(true);
        // Calling Show while the overlay is already visible restarts the full five seconds.
        timer = 5.0f;
        state = 1;
    }

    //------------------------------------------------------------------------------------------------------------------------
    private void Update() {
        if(state == 1) {
            // Update runs only while the object is active, so the countdown pauses if something
            // else deactivates it.
            timer -= Time.deltaTime;
            if(timer <= 0.0f) {
                state = 0;
                gameObject.SetActive(false);
            }
        }
    }
}
