/*
 * Spins innerGO about z in two-second bursts. A coroutine switches spinSpeed between maxSpinSpeed
 * and zero every two seconds, and Update adds spinSpeed times the frame time to the angle.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

//------------------------------------------------------------------------------------------------------------------------
public class UI_Button_MegaBingo : MonoBehaviour
{
    [SerializeField] GameObject innerGO;

    [SerializeField] float maxSpinSpeed;
    float spinSpeed;
    float angle;

    //------------------------------------------------------------------------------------------------------------------------
    void Start()
    {
        StartCoroutine(UpdateCR());
        // Setting angle after StartCoroutine is fine, because the coroutine's first step only
        // touches spinSpeed.
        angle = 0.0f;
    }

    //------------------------------------------------------------------------------------------------------------------------
    IEnumerator UpdateCR()
    {
        while(true)
        {
            spinSpeed = maxSpinSpeed;
            yield return new WaitForSeconds(2.0f);
            spinSpeed = 0.0f;
            yield return new WaitForSeconds(2.0f);
        }
    }

    //------------------------------------------------------------------------------------------------------------------------
    void Update()
    {
        // maxSpinSpeed is in degrees per second; for example, 90 turns the object 180 degrees per
        // burst. angle is never wrapped, and Quaternion.Euler accepts any value.
        angle += spinSpeed * Time.deltaTime;

        innerGO.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, angle);
    }
}
