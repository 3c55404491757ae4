/*
 * Two hinged door panels swing open when the dino lingers slowly in this trigger and close two
 * seconds later. m_Open keeps repeated Stay callbacks from reopening the doors while they are
 * open. Opening raises the dino's gravity scale to 3, and Reset sets it back to 1.
 */
using UnityEngine;

public class DoubleDoor : MonoBehaviour
{
    #region Components
    public HingeJoint2D _LeftHinge;
    public HingeJoint2D _RightHinge;
    public GameObject[] _Ignores;
    private MS_Exp m_MgrScene;
    #endregion

    private bool m_Open;

    void Start()
    {
        m_MgrScene = App.MgrScene as MS_Exp;
        foreach (var x in _Ignores)
        {
            // Each listed object passes through both panels instead of colliding with them.
            Physics2D.IgnoreCollision(_LeftHinge.collider2D, x.collider2D);
            Physics2D.IgnoreCollision(_RightHinge.collider2D, x.collider2D);
        }
        Collider2DEvent.Get(gameObject).Event_TriggerStay2D += (go, other) =>
        {
            if (other.gameObject == m_MgrScene._Dino.gameObject)
            {
                // The dino counts as slow only when the absolute value of its horizontal velocity
                // is below 3.
                if (Mathf.Abs(m_MgrScene._Dino.rigidbody2D.velocity.x) < 3f && !m_Open)
                {
                    m_Open = true;
                    App.MgrAudio.Play("open_container_plastic", false, 1f, 1f);
                    JointAngleLimits2D limit = new JointAngleLimits2D();
                    // The panels get opposite limits, +90 for the left and -90 for the right, so
                    // they swing apart.
                    limit.max = 90f;
                    _LeftHinge.limits = limit;
                    JointAngleLimits2D limit1 = new JointAngleLimits2D();
                    limit1.max = -90f;
                    _RightHinge.limits = limit1;
                    m_MgrScene._Dino.rigidbody2D.gravityScale = 3f;
                    // Only the Stay frame that opens them queues the Reset two seconds later.
                    App.MgrTool.YieldMethod(2f, () => Reset());
                }
            }
        };
    }

    private void Reset()
    {
        m_Open = false;
        App.MgrAudio.Play("open_container_plastic", false, 1f, 1f);
        JointAngleLimits2D limit = new JointAngleLimits2D();
        // Zero limits on both hinges pull the panels shut.
        limit.max = 0f;
        _LeftHinge.limits = limit;
        JointAngleLimits2D limit1 = new JointAngleLimits2D();
        limit1.max = 0f;
        _RightHinge.limits = limit1;
        m_MgrScene._Dino.rigidbody2D.gravityScale = 1f;
    }
}
