using UnityEngine;
using System.Collections;

//Delays, random repeats and button tweens, run on the kept App object
public class MgrTool : MonoBehaviour
{
    public void YieldMethod(float delay, System.Action method)
    {
        StartCoroutine(IE_YieldMethod(delay, method));
    }

    IEnumerator IE_YieldMethod(float delay, System.Action method)
    {
        yield return new WaitForSeconds(delay);
        if (method != null)
            method();
    }

    //Calls again and again after min to max seconds while go lives
    public void RandomMethod(GameObject go, System.Action method, float min, float max)
    {
        RandomMethod(go, (float wait) => method(), min, max);
    }

    //The method is given the wait it came after
    public void RandomMethod(GameObject go, System.Action<float> method, float min, float max)
    {
        StartCoroutine(IE_RandomMethod(go, method, min, max));
    }

    IEnumerator IE_RandomMethod(GameObject go, System.Action<float> method, float min, float max)
    {
        while (go != null)
        {
            float wait = Random.Range(min, max);
            yield return new WaitForSeconds(wait);
            if (go != null)
                method(wait);
        }
    }

    //If the first number is the excepted one, tries again
    public int RandomExcept(int min, int max, int except)
    {
        int a = Random.Range(min, max);
        if (a == except)
            return RandomExcept(min, max, except);
        return a;
    }

    //After the delay, a short swing that ends where it began
    public void TweenShake(GameObject go, float delay)
    {
        StartCoroutine(IE_TweenShake(go, delay));
    }

    IEnumerator IE_TweenShake(GameObject go, float delay)
    {
        yield return new WaitForSeconds(delay);
        if (go == null)
            yield break;
        Quaternion start = go.transform.localRotation;
        for (float t = 0; t < 0.3f; t += Time.deltaTime)
        {
            go.transform.localRotation = start * Quaternion.Euler(0, 0, 10f * Mathf.Sin(t * 60f) * (1 - t / 0.3f));
            yield return null;
            if (go == null)
                yield break;
        }
        go.transform.localRotation = start;
    }

    //Scales up and back; fromOne presses an idly pulsing button from and back to its normal size
    public void TweenPress(GameObject go, float duration = 0.2f, float to = 1.2f, bool fromOne = false)
    {
        Vector3 startScale = fromOne ? Vector3.one : go.transform.localScale;
        TweenScale.Begin(go, duration, startScale * to);
        YieldMethod(0.1f, () => TweenScale.Begin(go, duration, startScale));
    }
}
