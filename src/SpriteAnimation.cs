using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 用于序列帧播放动画
/// </summary>
[AddComponentMenu("Norvalia/SpriteAnimation")]
[RequireComponent(typeof(UISprite))]
public class SpriteAnimation : MonoBehaviour
{
	/// <summary>
	/// Empty hides the sprite at the end and FirstFrame resets it to frame 0. Either one turns
	/// looping off. Null leaves the last frame showing when not looping.
	/// </summary>
	public enum LastFrameType
	{ 
		Null, 
		Empty,
		FirstFrame,
	};

	/// <summary>
	/// 每帧图片的名字.
	/// </summary>
	public string m_Prefix = string.Empty;

	/// <summary>
	/// 播放完成后是否开始循环播放.
	/// </summary>
	public bool m_Loop = true;

	/// <summary>
	/// 是否自动播放,如果开始隐藏或者停顿等需要该值为false
	/// </summary>
	public bool m_AutoPlay = true;

	/// <summary>
	/// 开始延迟
	/// </summary>
	public float m_Delay;

	/// <summary>
	/// 开始隐藏,即没有刚开始播放
	/// </summary>
	public bool m_StartHide;

	/// <summary>
	/// Make the sprite pixel perfect whenever the frame changes.
	/// </summary>
	public bool m_PixelPerfect;

	/// <summary>
	/// 最后一帧的类型
	/// </summary>
	public LastFrameType m_LastFrameType;

	/// <summary>
	/// 开始播放的帧索引
	/// </summary>
	public int m_StartFrame;

	/// <summary>
	/// The default delta time per sprite.
	/// </summary>
	public float m_DefaultDelta = 0.1f;

	/// <summary>
	/// Each frame's Fixed delta time.
	/// </summary>
	public float[] m_FixedDeltas;

	/// <summary>
	/// Whether the sprite will be played.
	/// </summary>

	protected bool _Active;

	// 当前播放的帧索引
	protected int _Index;

	// 动画关联的UISprite
	protected UISprite _Sprite;

	// List of sprite names to play.
	protected List<string> _SpriteNames = new List<string>();

	float _TempDelta;

	bool _IsForward = true;


	public string m_NamePrefix
	{
		get
		{
			return m_Prefix;
		}

		set
		{
			if (m_Prefix != value)
			{
				m_Prefix = value;
				RebuildSpriteList();
			}
		}
	}

	public bool m_IsPlaying
	{
		get
		{
			return _Active;
		}
	}

	public bool m_IsHide
	{
		get
		{
			// Hidden means alpha is exactly 0, as Disappear sets it.
			if (_Sprite.alpha == 0)
			{
				return true;
			}

			return false;
		}
	}



	protected virtual void Start ()
	{
		RebuildSpriteList();

		// Empty and FirstFrame end the animation, so they cannot loop.
		if (m_LastFrameType == LastFrameType.Empty || m_LastFrameType == LastFrameType.FirstFrame)
		{
			m_Loop = false;
		}

		if (m_StartHide)
		{
			Disappear ();
		}

		if (m_AutoPlay)
		{
			Play (true);
		}


	}


	protected virtual void Update ()
	{
		// A list of one frame or none never advances.
		if (_Active && _SpriteNames.Count > 1)
		{
			_TempDelta += Time.deltaTime;

			// m_FixedDeltas holds an entry for every frame index, as RebuildSpriteList sees to.
			if (m_FixedDeltas.Length > 1 && _TempDelta > m_FixedDeltas[_Index])
			{
				_TempDelta = 0;

				if (_IsForward)
				{
					if (++_Index >= _SpriteNames.Count)
					{
						if (m_LastFrameType == LastFrameType.Empty)
						{
							Disappear ();
						}
						else if (m_LastFrameType == LastFrameType.FirstFrame)
						{
							Stop ();
						}

						// At the end the index returns to m_StartFrame, and playback goes on only
						// when looping.
						_Index = m_StartFrame;
						_Active = m_Loop;
					}
				}
				else
				{
					if (--_Index < 0)
					{
						if (m_LastFrameType == LastFrameType.Empty)
						{
							Disappear ();
						}
						else if (m_LastFrameType == LastFrameType.FirstFrame)
						{
							Stop ();
						}

						// Backward play wraps to the last frame.
						_Index = _SpriteNames.Count - 1;
						_Active = m_Loop;
					}
				}

				// When playback stops here the sprite is not updated, so the frame Stop set stays
				// shown.
				if (_Active)
				{
					_Sprite.spriteName = _SpriteNames [_Index];

					if (m_PixelPerfect)
					{
						_Sprite.MakePixelPerfect();
					}
				}
			}

		}
	}

	/// <summary>
	/// Rebuild the sprite list first.
	/// </summary>
	public void RebuildSpriteList()
	{
		if (_Sprite == null)
		{
			_Sprite = GetComponent<UISprite>();
		}

		// Clear the previous sprite list
		_SpriteNames.Clear();

		if (_Sprite != null && _Sprite.atlas != null)
		{
			List<UISpriteData> sprites = _Sprite.atlas.spriteList;

			for (int i = 0, imax = sprites.Count; i < imax; ++i)
			{
				UISpriteData sprite = sprites[i];

				// An empty prefix takes every sprite in the atlas.
				if (string.IsNullOrEmpty(m_Prefix) || sprite.name.StartsWith(m_Prefix))
				{
					_SpriteNames.Add(sprite.name);
				}
			}

			// Frames play in name order, so walk_10 comes before walk_2 unless the numbers are
			// zero-padded.
			_SpriteNames.Sort();
		}

		// Deltas are filled when there are fewer than frames, as for none or a new, longer frame
		// list; enough set deltas are kept.
		if (m_FixedDeltas.Length < _SpriteNames.Count)
		{
			FixDeltas ();
		}
	}


	public void FixDeltas ()
	{
		m_FixedDeltas = new float[_SpriteNames.Count];

		for (int i = 0; i < _SpriteNames.Count; ++i)
		{
			m_FixedDeltas[i] = m_DefaultDelta;
		}
	}


	/// <summary>
	/// Resume the animation's playback.
	/// </summary>
	public void Play (bool isForward = true)
	{
		_IsForward = isForward;

		RebuildSpriteList();

		// Alpha comes back after m_Delay seconds.
		Invoke ("Appear", m_Delay);

		_Active = true;

		_TempDelta = 0f;
		// The negative start lengthens the first frame by m_Delay. For example, delay 0.5 and
		// delta 0.1 hold it for 0.6 seconds.
		_TempDelta -= m_Delay;

		// Backward play jumps to the last frame only from index 0. Otherwise it goes on from the
		// current frame.
		if (!_IsForward) {

			if (_Index == 0)
			{
				_Index = _SpriteNames.Count - 1;
			}
		} else {

			_Index = m_StartFrame;
		}

		// Needs at least one frame, because an empty list throws here.
		_Sprite.spriteName = _SpriteNames [_Index];
	}


	/// <summary>
	/// Pause the animation's playback.
	/// </summary>
	public void Pause ()
	{
		_Active = false;
	}


	public void EndPause ()
	{
		_Active = true;
	}


	/// <summary>
	/// 透明度变为0
	/// </summary>
	public void Disappear ()
	{
		_Sprite.alpha = 0f;
	}


	public void Appear ()
	{
		_Sprite.alpha = 255f;
	}

	/// <summary>
	/// Stop the animation at the specified frame.
	/// </summary>
	public void Stop (int frame)
	{
		// frame must be a valid index into the sprite list.
		_Active = false;
		_Index = frame;

		_Sprite.spriteName = _SpriteNames [_Index];

		Appear ();

		if (m_PixelPerfect) _Sprite.MakePixelPerfect();
	}

	/// <summary>
	/// Stop the animation and reset it to the first frame.
	/// </summary>
	public void Stop ()
	{
		_Active = false;
		// Resets to index 0, not m_StartFrame, and leaves alpha unchanged.
		_Index = 0;

		_Sprite.spriteName = _SpriteNames [_Index];
	}
}
