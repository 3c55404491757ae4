/*
 * Registers itself as App.MgrScene on Awake, while Lock and Unlock are empty overridable hooks.
 */
using UnityEngine;


public class MgrScene : MonoBehaviour
{

	public MgrScene () {}
	protected virtual void Awake ()
	{
		App.MgrScene = this;
	}

    public virtual void Lock()
    {

    }
    public virtual void Unlock()
    {

    }
}
