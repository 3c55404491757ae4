using UnityEngine;

/// <summary>
/// Ferr 2d frame.
/// </summary>
[System.Serializable]
public class Ferr2D_Frame
{
	public int index;
	public float duration;
}

/// <summary>
/// Ferr 2d animation.
/// </summary>
[System.Serializable]
public class Ferr2D_Animation
{
	public string name;
	public string next;
	public float maxTime;
	public System.Collections.Generic.List<Ferr2D_Frame> frames;

	public Ferr2D_LoopMode loop;

	public Ferr2D_Animation(string aName)
	{
		name = aName;
		next = string.Empty;
		frames = new System.Collections.Generic.List<Ferr2D_Frame>();
	}

	/// <summary>
	/// Gets the frame.
	/// </summary>
	/// <returns>The frame.</returns>
	/// <param name="aTime">A time.</param>
	public int GetFrame(float aTime)
	{
		// Returns the frame whose running total of durations first exceeds aTime. For example,
		// durations 0.1 and 0.2 at time 0.25 give the second frame. Later times give the last
		// frame, and an empty list throws.
		if (loop == Ferr2D_LoopMode.Loop)
		{
			// Wrapping uses maxTime, so CalcMax must run after the frames change.
			aTime %= maxTime;
		}

		float sum = 0;
		for (int i = 0; i < frames.Count; ++i)
		{
			sum += frames[i].duration;
			if (aTime < sum)
			{
				return frames[i].index;
			}
		}

		return frames[frames.Count - 1].index;
	}

	/// <summary>
	/// Updates the time.
	/// </summary>
	/// <returns><c>true</c>, if time was updated, <c>false</c> otherwise.</returns>
	/// <param name="aTime">A time.</param>
	public bool UpdateTime(ref float aTime)
	{
		// Returns true once time passes maxTime. Loop removes one cycle, Once clamps, and any
		// other mode leaves the time as it is.
		if (aTime > maxTime)
		{
			if (loop == Ferr2D_LoopMode.Loop)
			{
				// Only one cycle is removed. For example, maxTime 1 and aTime 2.5 give 1.5, which
				// is still past the end.
				aTime = aTime - maxTime;
			}

			if (loop == Ferr2D_LoopMode.Once)
			{
				aTime = maxTime;
			}

			return true;
		}
		return false;
	}

	/// <summary>
	/// Calcs the max.
	/// </summary>
	public void CalcMax()
	{
		maxTime = 0f;
		for (int i = 0; i < frames.Count; ++i)
		{
			maxTime += frames[i].duration;
		}
	}
}
