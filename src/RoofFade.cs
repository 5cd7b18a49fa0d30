/*
 * Fades this object's material out once the player looks at it, and removes its collider first so
 * the object can no longer be hit.
 */
using UnityEngine;
using System.Collections;
using SharedCode;

public class RoofFade : MonoBehaviour 
{
    public AnimationCurve fadeAnimation;
    public float fadeTime;

    void OnEnable()
    {
        Select.OnLookAt += FadeWrapper;
    }

    void OnDisable()
    {
        Select.OnLookAt -= FadeWrapper; 
    }

    void FadeWrapper()
    {
        if (Select.instance.GetLastHit().collider == GetComponent<Collider>())
            StartCoroutine("Fade");             
    }

    IEnumerator Fade()
    {
        Destroy(GetComponent<Collider>());

        Material mat = GetComponent<Renderer>().material;
        Color color = mat.color;    
    
        float t = 0.0f;
        while (t < fadeTime)
        {
            t += Time.deltaTime;
            float lerpAnim = fadeAnimation.Evaluate(t / fadeTime);            

            // Alpha runs from 1 to 0 as the curve goes from 0 to 1; for example, a curve value of
            // 0.3 gives 0.7.
            color.a = Mathf.Lerp(1.0f, 0.0f, lerpAnim);

            mat.SetColor("_Color", color);

            yield return null;
        }
    }
}
