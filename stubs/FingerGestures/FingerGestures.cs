// Stands in for the FingerGestures plugin: the finger events the host sends as OnFingerDown/OnFingerUp.
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
	public class Finger
	{
		public int Index;
		public Vector2 Position;
	}
}

public class FingerEvent
{
	public FingerGestures.Finger Finger;
}

public class FingerDownEvent : FingerEvent { }

public class FingerUpEvent : FingerEvent { }
