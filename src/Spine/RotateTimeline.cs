namespace Spine {
	/// <summary>
	/// Changes a bone's local rotation.</summary>
	public class RotateTimeline : CurveTimeline {
		/// <summary>
		/// Offsets from the next frame's index within the two-float stride (time, angle).
		/// </summary>
		protected const int PREV_FRAME_TIME = -2;
		protected const int FRAME_VALUE = 1;

		internal int boneIndex;
		/** The time in seconds and the angle in degrees for each key frame. */
		internal float[] frames;

		public RotateTimeline (int frameCount)
			: base(frameCount) {
			// Two floats per key frame: time, then angle.
			frames = new float[frameCount << 1];
		}

		/** Bone to rotate. */
		public int BoneIndex {
			get { return boneIndex; }
			set { boneIndex = value; }
		}

		/** The time in seconds and the angle in degrees for each key frame. */
		public float[] Frames {
			get { return frames; }
			set { frames = value; }
		}

		/** Sets the time in seconds and the angle in degrees for the specified key frame. */
		public void SetFrame (int frameIndex, float time, float angle) {
			frameIndex <<= 1;
			frames[frameIndex] = time;
			frames[frameIndex + 1] = angle;
		}

		public override void Apply (Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha) {
			float[] frames = this.frames;
			// Needs at least one key frame, since frames[0] is read without a check.
			if (time < frames[0]) return; // Time is before first frame.

			Bone bone = skeleton.bones.Items[boneIndex];

			if (time >= frames[frames.Length - 2]) { // Time is after last frame.
				// Wrapping into [-180, 180] turns the bone the short way: current 170 and target
				// -170 give -340, then 20.
				float amount = bone.data.rotation + frames[frames.Length - 1] - bone.rotation;
				while (amount > 180)
					amount -= 360;
				while (amount < -180)
					amount += 360;
				bone.rotation += amount * alpha;
				return;
			}

			// Interpolate between the previous frame and the current frame.
			int frameIndex = Animation.binarySearch(frames, time, 2);
			// frameIndex points at the time of the first key frame after time; the previous
			// frame's time and angle sit just before it.
			float prevFrameValue = frames[frameIndex - 1];
			float frameTime = frames[frameIndex];
			// Fraction of the way from the previous frame: times 1 and 2 with time 1.25 give 1 -
			// (-0.75)/(-1) = 0.25.
			float percent = 1 - (time - frameTime) / (frames[frameIndex + PREV_FRAME_TIME] - frameTime);
			percent = GetCurvePercent((frameIndex >> 1) - 1, percent < 0 ? 0 : (percent > 1 ? 1 : percent));

			float amount2 = frames[frameIndex + FRAME_VALUE] - prevFrameValue;
			// Keeps the key-to-key turn under half a circle, e.g. 350 to 10 becomes +20.
			while (amount2 > 180)
				amount2 -= 360;
			while (amount2 < -180)
				amount2 += 360;
			amount2 = bone.data.rotation + (prevFrameValue + amount2 * percent) - bone.rotation;
			while (amount2 > 180)
				amount2 -= 360;
			while (amount2 < -180)
				amount2 += 360;
			bone.rotation += amount2 * alpha;
		}
	}
}
