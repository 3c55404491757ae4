/*
 * Makes a snake wander back and forth around its starting point. A callback, registered with
 * RandomMethod and the arguments 3 and 6, picks a new x within 10 units of the start, turns the
 * sprite toward it and tweens there. Arriving at the target or being pressed returns the snake to
 * Idle.
 */
using UnityEngine;

/// <summary>
/// 蛇
/// </summary>
public class Snake : MonoBehaviour
{
    Vector3 _StartPos;
    Animator _Animator;
	void Start ()
    {
        _StartPos = transform.position;
        _Animator = GetComponent<Animator>();
        // The target is chosen around the cached start, not the current spot, so the snake never
        // strays more than 10 units. For example, with start 0 and the snake at 6, newx -3 gives a
        // negative difference, which selects the 0.7 scale.
        App.MgrTool.RandomMethod(gameObject, () => 
        {
            _Animator.Play("Walk");
            float newx = _StartPos.x + Random.Range(-10f, 10f);
            if(newx - transform.position.x > 0)
            {
                transform.localScale = new Vector3(-0.7f, 0.7f, 0.7f);
            }
            else
            {
                transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            }

            Vector3 newPos = new Vector3(newx, _StartPos.y, _StartPos.z);
           // The tween calls OnArrived by name when it completes.
           iTween.MoveTo(gameObject, iTween.Hash("position", newPos, 
               "time", 3, 
               "speed", 2, 
               "easetype", iTween.EaseType.linear,
               "oncomplete", "OnArrived"));
        }, 3, 6);
	}

    void OnPress(bool isDown)
    {
        if (isDown)
        {
            iTween.Stop(gameObject);
            _Animator.Play("Idle");
        }
    }

    void OnArrived()
    {
        _Animator.Play("Idle");
    }
}
