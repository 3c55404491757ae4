// Stands in for Unity's WWW and WWWForm with real HTTP through HttpClient (which takes the proxy
// from http_proxy), and for the Android Java bridge, whose calls are logged (the Android activity
// with the store's sign-in and billing is not rebuilt: it never reports a purchase).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using StbImageSharp;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>> ();
		public void AddField (string fieldName, string value) { m_Fields.Add (new KeyValuePair<string, string> (fieldName, value)); }
	}

	public sealed class WWW : IDisposable
	{
		static HttpClient s_Client;
		Task<HttpResponseMessage> m_Request;
		byte[] m_Bytes;
		string m_Error;
		bool m_Done;
		public ThreadPriority threadPriority = ThreadPriority.Normal;

		internal static HttpClient Client { get { return s_Client ?? (s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds (10) }); } }

		public WWW (string url)
		{
			m_Request = Client.GetAsync (url);
		}

		public WWW (string url, WWWForm form)
		{
			m_Request = Client.PostAsync (url, new FormUrlEncodedContent (form.m_Fields));
		}

		// The host waits for the answer within the frame that resumes a coroutine yielding it.
		internal void Wait ()
		{
			if (m_Done) return;
			try
			{
				HttpResponseMessage response = m_Request.GetAwaiter ().GetResult ();
				m_Bytes = response.Content.ReadAsByteArrayAsync ().GetAwaiter ().GetResult ();
				if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				m_Error = e.Message;
				m_Bytes = new byte[0];
			}
			m_Done = true;
		}

		public bool isDone { get { return m_Done; } }
		public string error { get { Wait (); return m_Error; } }
		public byte[] bytes { get { Wait (); return m_Bytes; } }
		public string text { get { return Encoding.UTF8.GetString (bytes); } }

		// Data that is no image gives Unity's small 8x8 stand-in texture.
		public Texture2D texture
		{
			get
			{
				try
				{
					ImageResult image = ImageResult.FromMemory (bytes, ColorComponents.RedGreenBlueAlpha);
					return new Texture2D (image.Width, image.Height);
				}
				catch (Exception) { return new Texture2D (8, 8); }
			}
		}

		public void Dispose () { }

		internal static void Reset ()
		{
			s_Client?.Dispose ();
			s_Client = null;
		}
	}

	public class AndroidJavaObject
	{
		string m_Name;

		public AndroidJavaObject (string className, params object[] args) { m_Name = className; }

		public void Call (string methodName, params object[] args)
		{
			Debug.Log ("AndroidJavaObject " + m_Name + "." + methodName + "(" + string.Join (", ", args) + ")");
		}

		public T GetStatic<T> (string fieldName)
		{
			Debug.Log ("AndroidJavaObject " + m_Name + "." + fieldName);
			return typeof (T) == typeof (AndroidJavaObject) ? (T)(object)new AndroidJavaObject (fieldName) : default (T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass (string className) : base (className) { }
	}
}
