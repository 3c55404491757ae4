// Stands in for Unity's scene loading. Scene files are not written: a load ends the old scene's
// objects (but those kept by DontDestroyOnLoad) and raises sceneLoaded, on which the host builds the
// new scene's objects.
using System;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		static Scene s_Active;
		static string s_Pending;
		static AsyncOperation s_Operation;

		public static Scene GetActiveScene () { return s_Active; }

		public static void LoadScene (string sceneName) { LoadSceneAsync (sceneName); }

		// The load happens at the end of the frame, as in Unity.
		public static AsyncOperation LoadSceneAsync (string sceneName)
		{
			s_Pending = sceneName;
			return s_Operation = new AsyncOperation ();
		}

		internal static void LoadPending ()
		{
			if (s_Pending == null) return;
			string name = s_Pending;
			AsyncOperation op = s_Operation;
			s_Pending = null;
			foreach (GameObject root in Host.s_Roots.ToArray ())
				if (!root.m_KeepOnLoad) Host.DestroyNow (root);
			s_Active = new Scene { name = name };
			sceneLoaded?.Invoke (s_Active, LoadSceneMode.Single);
			op.m_Done = true;
		}

		internal static void Reset ()
		{
			s_Active = default (Scene);
			s_Pending = null;
			sceneLoaded = null;
		}
	}
}
