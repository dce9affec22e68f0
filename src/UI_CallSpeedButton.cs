/*
 * Holds one call-speed choice: its index and a tick showing whether it is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_CallSpeedButton : MonoBehaviour
{
    [SerializeField]
    public Button button;

    [SerializeField]
    GameObject tickGO;

    public int index;    
    public bool isSet;

    public void InitFromController(int _index, bool _isSet)
    {
        index = _index;
        SetTick(_isSet);
    }

    public void SetTick(bool _isSet)
    {
        isSet = _isSet;
        // Keeps isSet and the tick's visibility in step.
        tickGO.SetActive(isSet);
    }
}
