/*
 * A dragonfly that drifts around its spawn point. On each RandomMethod tick while it is visible,
 * and each time it becomes visible, it picks a target within ±15 horizontally and ±5 vertically of
 * the start. It then flies there linearly over 5 seconds.
 */
using UnityEngine;

public class Dragonfly : MonoBehaviour
{
    private Vector3 _StartPos;

    // Use this for initialization
    private void Start()
    {
        // Offsets are taken from this saved start, not the current position, so targets never
        // leave the 30×10 box around it.
        _StartPos = transform.position;
        App.MgrTool.RandomMethod(gameObject, () =>
        {
            // Ticks while off-screen do not move it.
            if (renderer.isVisible)
            {
                float x = Random.Range(-15f, 15f);
                // A positive offset mirrors the sprite horizontally; for example, x = 7 gives a
                // scale of -1.
                if (x > 0f)
                {
                    transform.localScale = new Vector3(-1f, 1f, 1f);
                }
                else
                {
                    transform.localScale = new Vector3(1f, 1f, 1f);
                }
                float y = Random.Range(-5f, 5f);
                Vector3 targetPos = new Vector3(_StartPos.x + x, _StartPos.y + y, transform.position.z);
                iTween.MoveTo(gameObject, iTween.Hash("position", targetPos,
                                                        "time", 5,
                                                        "easetype", iTween.EaseType.linear));
            }
        }, 3f, 3f);

        VisibleEvent.Get(gameObject).Event_BecameVisible += () =>
        {
            float x = Random.Range(-15f, 15f);
            if (x > 0f)
            {
                transform.localScale = new Vector3(-1f, 1f, 1f);
            }
            else
            {
                transform.localScale = new Vector3(1f, 1f, 1f);
            }
            float y = Random.Range(-5f, 5f);
            Vector3 targetPos = new Vector3(_StartPos.x + x, _StartPos.y + y, transform.position.z);
            iTween.MoveTo(gameObject, iTween.Hash("position", targetPos,
                                                    "time", 5,
                                                    "easetype", iTween.EaseType.linear));
        };
    }
}
