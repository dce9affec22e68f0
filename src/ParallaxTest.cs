/*
 * Moves this object along world x by the other object's x displacement since Start, multiplied by
 * scaler. For example, with scaler 0.5, the other object moving 4 units shifts this one by 2.
 */
using UnityEngine;

public class ParallaxTest : MonoBehaviour
{
    [SerializeField]
    private float scaler;

    [SerializeField]
    private GameObject otherObject;

    float origX;
    float otherOrigX;

    void Start()
    {
        origX = gameObject.transform.position.x;
        otherOrigX = otherObject.transform.position.x;
    }
    
    void Update()
    {
        Vector3 p = otherObject.transform.position;

        float off = otherObject.transform.position.x - otherOrigX;

        off *= scaler;
        {
            Vector3 ppp = transform.position;
            ppp.x = origX + off;
            transform.position = ppp;
        }
    }
}
