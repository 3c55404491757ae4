// Stands in for the Spine runtime's Unity component: it holds the animation state.
namespace Spine.Unity {
	public class SkeletonAnimation : UnityEngine.MonoBehaviour {
		public AnimationState state;

		void Awake () {
			state = new AnimationState();
		}
	}
}
