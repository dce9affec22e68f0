/*
 * Shows a selected powerup slot, either blank or with icon, name and scarcity badge. A timer state
 * machine in Update pops it in by scaling along animation curves.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class PowerupSelected : UI_Selectable_Base
{ 
    [SerializeField]
    public CanvasGroup canvasGroup;
    [SerializeField]
    public GameObject blankGO;
    [SerializeField]
    public GameObject powerupGO;
    [SerializeField]
    public Image iconImage;
    [SerializeField]
    public GameObject [] scarcityGOs;
    [SerializeField]
    public TextMeshProUGUI powerupName;

    [SerializeField]
    public AnimationCurve moveOnAnimCurve;
    [SerializeField]
    public AnimationCurve moveOffAnimCurve;
    [SerializeField]
    public float moveOnTimerMax;
    [SerializeField]
    public float moveOffTimerMax;

    /// <summary>
    /// 0 idle, 1 waiting before showing, 2 growing, 3 shown, 5 waiting before hiding, 6 shrinking.
    /// </summary>
    int state;
    float timer;
    float timerMax;


    bool isOn;


    public void Awake()
    {
        state = 0;
        isOn = false;
    }

    public void SetPowerup(int index)
    {
        blankGO.SetActive(false);
        powerupGO.SetActive(true);

        // The item's scarcity enum value picks which of the first three badges is active.
        PowerupDatabaseItem pdi = GlobalDatabase.GetAsset().powerupDatabase.GetItem(index);
        iconImage.sprite = pdi.iconSprite;

        int sIndex = (int)pdi.scarcity;
        for(int i = 0; i < 3; ++i)
        {
            scarcityGOs[i].SetActive(i == sIndex);
        }

        powerupName.text = pdi.GetDisplayName();
    }

    public void SetBlank()
    {
        blankGO.SetActive(true);
        powerupGO.SetActive(false);
    }

     
    /// <summary>
    /// Example: MoveOn(0.5) holds scale 0 for half a second, then grows over moveOnTimerMax.
    /// </summary>
    public void MoveOn(float delay)
    {
        state = 1;
        timer = delay;
        timerMax = moveOnTimerMax;
        isOn = true;
    }

    private void Update()
    {
        // Scale is forced to zero while waiting, so the slot stays invisible before its turn.
        if(state == 1)//start delay
        {
            timer -= Time.deltaTime;
            if(timer <= 0f)
            {
                // Clamping to 0 makes the growth phase start its timer from zero.
                timer = 0f;
                state = 2;
            }

            transform.localScale = new Vector3(0,0,0);
        }

        else if (state == 2)//transition on
        {
            timer += Time.deltaTime;
            if(timer >= timerMax)
            {
                timer = timerMax;
                state = 3;
            }
            // Normalises the elapsed time into 0 to 1 and reads the curve; curve values become the
            // uniform scale.
            float t = TNUtils.ScaleTo(0, 1, 0, timerMax, timer);
            float s = moveOnAnimCurve.Evaluate(t);
            transform.localScale = new Vector3(s, s, s);
        }
        else if (state == 3)//shown
        {

        }

        else if (state == 5)//off delay
        {
            timer -= Time.deltaTime;
            if (timer <= 0f)
            {
                timer = 0f;
                state = 6;
            }
        }
        else if(state == 6)//transition off
        {
            timer += Time.deltaTime;
            if (timer >= timerMax)
            {
                timer = timerMax;
                // After shrinking, the machine returns to the grow state with a reset timer and
                // the move-on duration, so the slot grows back.
                state = 2;
            }
            float t = TNUtils.ScaleTo(0, 1, 0, timerMax, timer);
            float s = moveOffAnimCurve.Evaluate(t);
            transform.localScale = new Vector3(s, s, s);

            if(state == 2)
            {
                timer = 0f;
                timerMax = moveOnTimerMax;
            }
        }
    }
}
