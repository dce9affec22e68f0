/*
 * Component with empty Start and Update methods; attaching it adds no behaviour.
 */
using DG.Tweening;
using UnityEngine;


public class MultiCardScrollDragger : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
