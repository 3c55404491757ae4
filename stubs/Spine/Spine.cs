// Stands in for the Spine runtime: the bones, timelines and animation state that the game's scripts use.
using System;
using System.Collections.Generic;

namespace Spine {
	public class ExposedList<T> {
		public T[] Items;
		public int Count;

		public ExposedList (int capacity = 4) {
			Items = new T[capacity];
		}

		public void Add (T item) {
			if (Count == Items.Length) Array.Resize(ref Items, Math.Max(4, Count * 2));
			Items[Count++] = item;
		}
	}

	public class BoneData {
		public string name;
		public float x, y, rotation, scaleX = 1, scaleY = 1;

		public BoneData (string name) {
			this.name = name;
		}
	}

	public class Bone {
		public BoneData data;
		public float x, y, rotation, scaleX, scaleY;

		/** Starts in the setup pose. */
		public Bone (BoneData data) {
			this.data = data;
			x = data.x;
			y = data.y;
			rotation = data.rotation;
			scaleX = data.scaleX;
			scaleY = data.scaleY;
		}
	}

	public class Skeleton {
		public ExposedList<Bone> bones;

		public Skeleton (params BoneData[] boneDatas) {
			bones = new ExposedList<Bone>(boneDatas.Length);
			foreach (BoneData data in boneDatas)
				bones.Add(new Bone(data));
		}
	}

	public class Event {
		public string name;

		public Event (string name) {
			this.name = name;
		}
	}

	public class Animation {
		/** Index of the first key whose time (first of each step floats) is greater than target. */
		public static int binarySearch (float[] values, float target, int step) {
			int low = 0, high = values.Length / step - 1;
			while (low < high) {
				int mid = (low + high) >> 1;
				if (values[mid * step] > target) high = mid;
				else low = mid + 1;
			}
			return low * step;
		}
	}

	public abstract class CurveTimeline {
		const int LINEAR = 0, STEPPED = 1, BEZIER = 2, SEGMENTS = 10;
		int[] types;
		// For each bezier segment, its points (x, y) at t = 0.1 .. 1.
		float[] points;

		public CurveTimeline (int frameCount) {
			types = new int[frameCount];
			points = new float[frameCount * SEGMENTS * 2];
		}

		public void SetLinear (int frameIndex) {
			types[frameIndex] = LINEAR;
		}

		public void SetStepped (int frameIndex) {
			types[frameIndex] = STEPPED;
		}

		/** A cubic bezier from (0, 0) to (1, 1) with control points (cx1, cy1) and (cx2, cy2). */
		public void SetCurve (int frameIndex, float cx1, float cy1, float cx2, float cy2) {
			types[frameIndex] = BEZIER;
			for (int s = 1, i = frameIndex * SEGMENTS * 2; s <= SEGMENTS; s++, i += 2) {
				float t = (float)s / SEGMENTS, u = 1 - t, a = 3 * u * u * t, b = 3 * u * t * t, c = t * t * t;
				points[i] = a * cx1 + b * cx2 + c;
				points[i + 1] = a * cy1 + b * cy2 + c;
			}
		}

		public float GetCurvePercent (int frameIndex, float percent) {
			if (types[frameIndex] == LINEAR) return percent;
			if (types[frameIndex] == STEPPED) return 0;
			float px = 0, py = 0;
			for (int i = frameIndex * SEGMENTS * 2, end = i + SEGMENTS * 2; i < end; i += 2) {
				float x = points[i], y = points[i + 1];
				if (x >= percent) return py + (y - py) * (percent - px) / (x - px);
				px = x;
				py = y;
			}
			return py;
		}

		public abstract void Apply (Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha);
	}

	/** Moves a bone from its setup position by the keyed x and y. */
	public class TranslateTimeline : CurveTimeline {
		public int boneIndex;
		/** Time, x, y for each key frame. */
		public float[] frames;

		public TranslateTimeline (int frameCount)
			: base(frameCount) {
			frames = new float[frameCount * 3];
		}

		public void SetFrame (int frameIndex, float time, float x, float y) {
			frameIndex *= 3;
			frames[frameIndex] = time;
			frames[frameIndex + 1] = x;
			frames[frameIndex + 2] = y;
		}

		public override void Apply (Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha) {
			float[] frames = this.frames;
			if (time < frames[0]) return;
			Bone bone = skeleton.bones.Items[boneIndex];
			int last = frames.Length - 3;
			float x = frames[last + 1], y = frames[last + 2];
			if (time < frames[last]) { // Between two keys: i is the next one.
				int i = Animation.binarySearch(frames, time, 3);
				float percent = GetCurvePercent(i / 3 - 1, (time - frames[i - 3]) / (frames[i] - frames[i - 3]));
				x = frames[i - 2] + (frames[i + 1] - frames[i - 2]) * percent;
				y = frames[i - 1] + (frames[i + 2] - frames[i - 1]) * percent;
			}
			bone.x += (bone.data.x + x - bone.x) * alpha;
			bone.y += (bone.data.y + y - bone.y) * alpha;
		}
	}

	public class TrackEntry {
		public string Name;
		public bool Loop;
		public float Delay;
		/** The entry queued after this one. */
		public TrackEntry Next;
	}

	/** Keeps each track's current entry and the entries queued after it (no clips, so no playing). */
	public class AnimationState {
		Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

		public TrackEntry GetCurrent (int trackIndex) {
			TrackEntry entry;
			tracks.TryGetValue(trackIndex, out entry);
			return entry;
		}

		/** Replaces the track's entry and its queue. */
		public TrackEntry SetAnimation (int trackIndex, string animationName, bool loop) {
			return tracks[trackIndex] = new TrackEntry { Name = animationName, Loop = loop };
		}

		/** Queues after the track's last entry, or plays at once on an empty track. */
		public TrackEntry AddAnimation (int trackIndex, string animationName, bool loop, float delay) {
			TrackEntry entry = new TrackEntry { Name = animationName, Loop = loop, Delay = delay }, last = GetCurrent(trackIndex);
			if (last == null) return tracks[trackIndex] = entry;
			while (last.Next != null) last = last.Next;
			return last.Next = entry;
		}
	}
}
