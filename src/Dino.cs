/*
 * Drives a player-controlled dinosaur through a state machine whose _State and _WalkState setters
 * run entry actions (sounds, animator, speeds) only on a real change, before storing the new
 * value. FixedUpdate turns m_CurrentSpeed and _Direction into velocity each physics step, clamps
 * tilt and checks whether an automatic walk has arrived. Finger events start a walk or fade it to
 * a stop. Drag events lift the body, and releasing it sets FallDown. Tagged triggers and
 * collisions pick the walk surface and end falls. iTween moves the body and tweens speeds through
 * callbacks named by string, and LostControl and EnableControl gate all input.
 */
using UnityEngine;
using System.Collections;

public class Dino : MonoBehaviour
{
	/// <summary>
	/// Because Idle repeats Stop's value 0, Walk continues from 1, so the later members keep their
	/// numbers and the setter's Stop case also covers Idle.
	/// </summary>
	public enum State
	{
		Stop,
		Idle = Stop,	// the resting state's other name
		Walk,
		AutoWalk,
		FadeToStop,
		Eat,
		End,
		UpWater,
		Drag,
		FallDown,
		Ferry,
		Jump,
		JumpFly,
		Slide,
		Scare,
	}

	/// <summary>
	/// Its integer value goes to the animator's "WalkState" parameter: WalkFast is 0, WalkSlow 1,
	/// Swim 2.
	/// </summary>
	public enum WalkState
	{
		WalkFast,
		WalkSlow,
		Swim,
	}

	[SerializeField]
	State m_State;
	/// <summary>
	/// The entry action runs while m_State still holds the old state, which the AutoWalk and
	/// FadeToStop cases read, and their early returns leave the state unchanged.
	/// </summary>
	public State _State {
		get { return m_State; }
		set {
			if( value != m_State )
			{
				switch (value )
				{
				case State.Stop:
					 m_CurrentSpeed = 0;
					m_Animator.SetBool("Walk",false);
					if(m_WalkAudio)
					{	m_WalkAudio.Stop();	}
					// A swimming dino that stops keeps a looping splash, which the Walk, AutoWalk
					// and Drag entries stop by name.
					if(_WalkState == WalkState.Swim)
					{	App.MgrAudio.Play("water_splash_loop2",true,1f,1f);	}
					break;
				case State.Walk:
					App.MgrAudio.Stop("water_splash_loop2");
					if(m_WalkAudio)
					{	m_WalkAudio.Stop();	}
					switch( _WalkState )
					{
					case WalkState.WalkFast:
						m_WalkAudio = App.MgrAudio.Play("dino_walking_loop",true,1f,1f);
						break;
					case WalkState.WalkSlow:
						m_WalkAudio = App.MgrAudio.Play("water_splash_loop",true,1f,1f);
						break;
					case WalkState.Swim:
						m_WalkAudio = App.MgrAudio.Play("water_splash_loop",true,1f,1f);
						break;
					}
					// Undoes the 50 angular drag set by Drag and the 0.6 animation speed left by
					// FadeAnim, and jumps straight to the target speed.
					m_Rigidbody2D.angularDrag = 1.5f;
					m_Animator.speed = 1;
					m_CurrentSpeed = m_TargetSpeed;
					break;
				case State.AutoWalk:
					// An AutoWalk requested during Eat or Jump is dropped, and the state stays as
					// it was.
					if(m_State == State.Eat || m_State == State.Jump)	{	return;	}
					// LostControl sees the old state here, because m_State is only updated after
					// the switch, so a Walk becomes FadeToStop before the AutoWalk is stored; the
					// stop it starts is cancelled just below.
					LostControl();
					// Cancels a pending IE_WalkStop and any FadeWalk tween, including the one
					// LostControl just started.
					StopAllCoroutines();
					iTween.Stop(gameObject);
					m_Rigidbody2D.velocity = Vector2.zero;
					m_Rigidbody2D.angularDrag = 1.5f;
					m_Animator.speed = 1f;
					m_CurrentSpeed = m_TargetSpeed;
					App.MgrAudio.Stop("water_splash_loop2");
					if(m_WalkAudio)
					{	m_WalkAudio.Stop();	}
					switch( _WalkState )
					{
					case WalkState.WalkFast:
						m_WalkAudio = App.MgrAudio.Play("dino_walking_loop",true,1f,1f);
						break;
					case WalkState.WalkSlow:
						m_WalkAudio = App.MgrAudio.Play("water_splash_loop",true,1f,1f);
						break;
					case WalkState.Swim:
						m_WalkAudio = App.MgrAudio.Play("water_splash_loop",true,1f,1f);
						break;
					}
					break;
				case State.Eat:
					if(m_WalkAudio)
					{	m_WalkAudio.Stop();	}
					rigidbody2D.velocity = Vector2.zero;
					m_Animator.Play("Eat");
					// The integer Range excludes its maximum, so EatState is 1, 2 or 3.
					m_Animator.SetInteger("EatState",Random.Range(1,4));
					break;
				case State.Scare:
					if(m_WalkAudio)
					{	m_WalkAudio.Stop();	}
					rigidbody2D.velocity = Vector2.zero;
					m_Animator.Play("Scare");
					break;
				case State.Jump:
					if(m_WalkAudio)
					{	m_WalkAudio.Stop();	}
					rigidbody2D.velocity = Vector2.zero;
					m_Animator.Play("Jump");
					break;
				case State.JumpFly:
					break;
				case State.Slide:
					m_Animator.Play("Slide");
					break;
				case State.UpWater:
					if(m_WalkAudio)
					{	m_WalkAudio.Stop();	}
					m_CurrentSpeed = 0;
					m_Rigidbody2D.velocity = Vector2.zero;
					m_Animator.Play("UpWater");
					break;
				case State.Drag:
					App.MgrAudio.Stop("water_splash_loop2");
					if(m_WalkAudio)
					{	m_WalkAudio.Stop();	}
					m_Rigidbody2D.angularDrag = 50f;
					m_CurrentSpeed = 0;
					m_Rigidbody2D.velocity = Vector2.zero;
					// Unparents the dino, for example from the ferry it rode, so dragging moves it
					// in world space.
					m_Transform.parent = null;
					iTween.Stop(gameObject);
					break;
				case State.FallDown:
					m_Rigidbody2D.isKinematic = false;
					break;
				case State.Ferry:
					m_Animator.SetBool("Walk",true);
					_WalkState = WalkState.WalkSlow;
					break;
				case State.End:
					break;
				case State.FadeToStop:
					// Only a walk can fade out; from any other state the assignment is ignored.
					if( m_State != State.Walk )	return;
					if( _WalkState == WalkState.WalkFast )
					{
						AnimatorStateInfo currentBaseState = m_Animator.GetCurrentAnimatorStateInfo(0);   // 引用基礎層
						// Waits for the current walk cycle to finish, then fades speed to zero:
						// with a 1.2 s clip at normalizedTime 2.25 the wait is (1 - 0.25) × 1.2 =
						// 0.9 s.
						StartCoroutine( IE_WalkStop((1f-(currentBaseState.normalizedTime%1f))*currentBaseState.length));
					}
					else
					{
						// Slow walking and swimming fade speed to zero over 0.8 s while the
						// animation slows to 0.6, and Walk() then switches to Stop once the speed
						// reaches 0.
						FadeWalk( m_CurrentSpeed, 0, .8f );
						FadeAnim( 1f, 0.6f, .8f );
					}
					break;
				}
				m_State = value;
			}
		}
	}

	WalkState m_WalkState;
	/// <summary>
	/// Changes the target speed and eases toward it over 0.5 s while walking. During a fade-out it
	/// restarts the fade to zero only if the dino is moving faster than the new target, and it
	/// swaps the loop sound unless the dino is being dragged.
	/// </summary>
	public WalkState _WalkState {
		get { return m_WalkState; }
		set {
			if(value != m_WalkState)
			{
				switch( value )
				{
				case WalkState.WalkSlow:
					m_TargetSpeed = _WalkSlowSpeed;
					break;
				case WalkState.WalkFast:
					m_TargetSpeed = _WalkFastSpeed;
					break;
				case WalkState.Swim:
					m_TargetSpeed = _SwimSpeed;
					break;
				}
				if(_State == State.Walk || _State == State.AutoWalk)	{	FadeWalk(m_CurrentSpeed,m_TargetSpeed,0.5f);	}
				else if(_State == State.FadeToStop && m_CurrentSpeed > m_TargetSpeed)	
				{	FadeWalk(m_CurrentSpeed,0,0.8f);	}
				if(m_WalkAudio)
				{	m_WalkAudio.Stop();	}
				if(_State!= State.Drag)
				{
					switch( value )
					{
					case WalkState.WalkFast:
						m_WalkAudio = App.MgrAudio.Play("dino_walking_loop",true,1f,1f);
						break;
					case WalkState.WalkSlow:
					App.MgrAudio.MultPlay("water_dirty",1f,1f);
						m_WalkAudio = App.MgrAudio.Play("water_splash_loop",true,1f,1f);
						break;
					case WalkState.Swim:
					// Starts the splash clip 0.2 s in.
					App.MgrAudio.Play("into_water",false,1f,1f).time = 0.2f;
						m_WalkAudio = App.MgrAudio.Play("water_splash_loop",true,1f,1f);
						break;
					}
				}
				m_Animator.SetInteger("WalkState",(int)value);
				m_WalkState = value;
			}
		}
	}
	
	Vector3 m_Direction = Vector3.right;
	/// <summary>
	/// Mirrors the sprite by multiplying the start x scale by direction.x, so only call it after
	/// Start has stored m_Transform and m_StartScale.
	/// </summary>
	public Vector3 _Direction {
		get {	return m_Direction;	}
		set{
			m_Direction = value;
			m_Transform.localScale = new Vector3 (m_StartScale.x * m_Direction.x, m_StartScale.y, m_StartScale.z);
		}
	}

	public float _WalkFastSpeed;
	public float _WalkSlowSpeed;
	public float _SwimSpeed;
	public Vector2 _GCenter;
	public Transform _MouthCenter;
	public Transform _MousePos;

	float m_CurrentSpeed;
	float m_TargetSpeed;
	Transform m_FocusTra;
	Vector3 m_WalkTargetPos;
	float m_MoveRatio = .05f;
	Vector2 m_Velocity;
	Transform m_Transform;
	Rigidbody2D m_Rigidbody2D;
	Vector3 m_StartScale;
	Animator m_Animator;
	/// <summary>
	/// A single completion callback shared by AutoWalkTo arrival and the tween ends of WalkTo and
	/// WalkToFerry; each new call overwrites it.
	/// </summary>
	System.Action m_WalkToHandle;
	SpriteRenderer m_Sprite;
	Vector3 m_TempPos;

	UIDragObject m_Drag;
	Vector3 m_StartDragScreenPos;
	/// <summary>
	/// True while a dragged dino touches water, soil or land; OnDrag then blocks downward drags.
	/// </summary>
	bool m_TouchBottom;
	AudioSource m_WalkAudio;

	void Start () 
	{
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Rope"),LayerMask.NameToLayer("Rope"));
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Rope"),LayerMask.NameToLayer("Ignore"));
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Default"),LayerMask.NameToLayer("Rope"));
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Dino"),LayerMask.NameToLayer("Rope"));
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Dino"),LayerMask.NameToLayer("Rope"));
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Dino"),LayerMask.NameToLayer("Ignore"));
		rigidbody2D.centerOfMass = _GCenter;
		m_Transform = transform;
		m_Rigidbody2D = rigidbody2D;
		m_Sprite = GetComponent<SpriteRenderer>();
		m_StartScale = m_Transform.localScale;
		m_Animator = GetComponent<Animator>();
		m_Drag = GetComponent<UIDragObject>();
		m_MgrScene = App.MgrScene as MS_Exp;
		// Plays an idle variant only while resting or ferried, and not when swimming or already
		// walking: a dur over 6 picks Idle2, otherwise RandomExcept(1,5,2) supplies the number
		// appended to "Idle".
		App.MgrTool.RandomMethod(gameObject,new System.Action<float>((dur)=>{
			if(_State == State.Stop || _State == State.Ferry)
			{
				if(_WalkState == WalkState.Swim || m_Animator.GetBool("Walk"))
					return;
				if(dur > 6f)
				{	m_Animator.Play("Idle2");	}
				else
				{	int i = App.MgrTool.RandomExcept(1,5,2);m_Animator.Play("Idle"+i);	}
			}
		}),3,7);
		// m_WalkState already defaults to WalkFast (value 0), so the _WalkState assignment below
		// changes nothing and the target speed must be set here.
		m_TargetSpeed = _WalkFastSpeed;
		// Takes effect only if the serialized state is not already Stop.
		_State = State.Stop;
		_WalkState = WalkState.WalkFast;
	}

	void FixedUpdate()
	{
		// Velocity is applied before the tilt clamp and before the arrival check, which may change
		// state for the next step.
		Walk();
		CheckRotation();
		CheckAutoWalkTo();
		if(_State != State.Drag && _State!=State.FallDown)
		{	m_MgrScene._CameraFollow.m_MaxXAndY.y = m_Transform.position.y+6f;	}
	}
	
	protected void OnFingerDown (FingerDownEvent e) 
	{
		if(m_LostControl)
		{	return;	}
		// Taps on objects tagged Dino, Prop or UI are ignored, so dragging the dino or pressing
		// buttons does not start a walk.
		if(_State == State.Walk || _State == State.Stop || _State == State.FadeToStop)
		{
			UICamera.GetHoverdObject();
			if(UICamera.hoveredObject)
			{
				if(UICamera.hoveredObject.tag == "Dino" 
				|| UICamera.hoveredObject.tag == "Prop" 
				|| UICamera.hoveredObject.tag == "UI" )	{	return;	}
			}
			StopAllCoroutines();
			Vector3 fingerPos = e.Finger.Position;
			Vector3 dinScreenPos = Camera.main.WorldToScreenPoint(m_Transform.position);
			if(fingerPos.x > dinScreenPos.x)
				_Direction = Vector3.right;
			else
				_Direction = Vector3.left;
			_State = State.Walk;
			// Needed when already walking: the setter then does nothing, and a half-finished speed
			// tween frozen by iTween.Stop would otherwise leave a lower speed.
			m_CurrentSpeed = m_TargetSpeed;
			iTween.Stop(gameObject);
		}
	}

	protected void OnFingerUp (FingerUpEvent e)
	{
		if(m_LostControl)
		{	return;	}
		// Only the release of the first finger ends a walk.
		if(e.Finger.Index == 0)
			if(_State == State.Walk)	{	_State = State.FadeToStop;	}
	}

	IEnumerator IE_WalkStop(float time)
	{
		yield return new WaitForSeconds(time);
		FadeWalk( m_CurrentSpeed, 0, .6f );
	}

	/// <summary>
	/// Each physics step sets x velocity from speed and direction while keeping gravity's y.
	/// WalkFast also pushes down with 20 × mass to stay grounded.
	/// </summary>
	void Walk()
	{
		switch( _State )
		{
		case State.Stop:
			break;
		case State.Ferry:
			break;
		case State.Walk:
		case State.AutoWalk:
			switch( _WalkState )
			{
			case WalkState.WalkFast:
				m_Animator.SetBool("Walk",true);
				m_Rigidbody2D.AddForce(Vector3.down * rigidbody2D.mass * 20f);
				m_Velocity.x = m_CurrentSpeed * _Direction.x;
				m_Velocity.y = rigidbody2D.velocity.y;
				m_Rigidbody2D.velocity = m_Velocity;
				break;
			case WalkState.WalkSlow:
			case WalkState.Swim:
				m_Animator.SetBool("Walk",true);
				m_Velocity.x = m_CurrentSpeed * _Direction.x;
				m_Velocity.y = rigidbody2D.velocity.y;
				m_Rigidbody2D.velocity = m_Velocity;
				break;
			}
			// Exactly 0 is the end value of a FadeWalk tween, so a finished fade lands here and
			// stops.
			if( m_CurrentSpeed == 0)	{	 _State = State.Stop;	}
			break;
		case State.FadeToStop:
			switch( _WalkState )
			{
			case WalkState.WalkFast:
				// A fast fade-out drops the walk animation at once while the body keeps sliding
				// until the speed tween ends; slow walking and swimming keep animating.
				m_Animator.SetBool("Walk",false);
				m_Rigidbody2D.AddForce(Vector3.down * rigidbody2D.mass * 20f);
				m_Velocity.x = m_CurrentSpeed * _Direction.x;
				m_Velocity.y = rigidbody2D.velocity.y;
				m_Rigidbody2D.velocity = m_Velocity;
				break;
			case WalkState.WalkSlow:
			case WalkState.Swim:
				m_Animator.SetBool("Walk",true);
				m_Velocity.x = m_CurrentSpeed * _Direction.x;
				m_Velocity.y = rigidbody2D.velocity.y;
				m_Rigidbody2D.velocity = m_Velocity;
				break;
			}
			if( m_CurrentSpeed == 0)	{	 _State = State.Stop;	}
			break;
		case State.FallDown:
				m_Rigidbody2D.AddForce(Vector3.down * rigidbody2D.mass * 20f);
			break;

		}
	}

	void CheckRotation()
	{
		float rotateZ = m_Transform.rotation.eulerAngles.z;
		// Clamps tilt to ±60°: the first quaternion is 60° about z and the second is 300°, so a
		// tilt of 75° snaps to 60° and 200° snaps to 300°.
		if( rotateZ > 60f && rotateZ < 180f)	{	m_Transform.rotation = new Quaternion(0 , 0f , 0.5f, 0.8660254f);	}
		else if( rotateZ < 300f && rotateZ >= 180f)	{	m_Transform.rotation = new Quaternion(0f , 0f , 0.5000001f, -0.8660254f);	}
	}

	void CheckAutoWalkTo()
	{
		if( _State != State.AutoWalk )	return;
		// Arrival means within 0.5 units on x. The handle stays set, so while the state remains
		// AutoWalk it is called on every physics step.
		if( Mathf.Abs( m_Transform.position.x - m_WalkTargetPos.x ) < 0.5f )
		{
			if( m_WalkToHandle != null )	{	m_WalkToHandle();	}
			else	_State = State.Stop;
			if( m_FocusTra != null )	{
				if(m_Transform.position.x < m_FocusTra.position.x)
					_Direction = Vector3.right;
				else
					_Direction = Vector3.left;
			}
		}
	}

	/// <summary>
	/// The target is stored even when the state is already AutoWalk and the setter does nothing;
	/// within 0.5 units the direction is kept and arrival fires on the next step.
	/// </summary>
	public void AutoWalkTo( Vector3 targetPos, Transform focusTra = null, System.Action handle = null )
	{
		m_WalkTargetPos = targetPos;
		m_FocusTra = focusTra;
		m_WalkToHandle = handle;
		if( Mathf.Abs( m_Transform.position.x - m_WalkTargetPos.x ) > 0.5f )
		{
			if(m_Transform.position.x < m_WalkTargetPos.x)
				_Direction = Vector3.right;
			else
				_Direction = Vector3.left;
		}
		_State = State.AutoWalk;
	}

	/// <summary>
	/// Moves kinematically with an iTween tween at fast walk speed in state End, where Walk()
	/// applies no velocity and the drag handlers return. A target already at the same x completes
	/// at once.
	/// </summary>
	public void WalkTo( Vector3 pos, System.Action handle = null )
	{
		m_WalkAudio = App.MgrAudio.Play("dino_walking_loop",true,1f,1f);
		_State = State.End;
		m_WalkToHandle = handle;
		m_Rigidbody2D.isKinematic = true;
		if( pos.x == m_Transform.position.x)
		{
			_State = State.End;
			OnComplete();
			return;
		}
		_State = State.End;
		if( pos.x > m_Transform.position.x )
		{	_Direction = Vector3.right;	}
		else
		{	_Direction = Vector3.left;	}
		Hashtable hash = new Hashtable();
		hash.Add("position",pos);
		hash.Add("speed",_WalkFastSpeed);
		hash.Add("easetype",iTween.EaseType.linear);
		hash.Add("ignoretimescale",false);
		hash.Add("oncomplete","OnComplete");
		if(pos!=m_Transform.position)
			m_Animator.SetBool("Walk",true);
		iTween.MoveTo(gameObject,hash);
	}

	/// <summary>
	/// Tweens to pos at slow walk speed, with OnComplete invoked by name at the end. With
	/// checkDirection it also faces the target and, after 0.1 s, rotates upright over 5 s.
	/// </summary>
	public void WalkToFerry(Vector3 pos,System.Action handle = null, bool checkDirection = true)
	{
		// m_WalkAudio is still null when no ground sound has played yet, as for a drop onto the
		// tortoise after a drag over soil.
		if(m_WalkAudio)
		{	m_WalkAudio.Stop();	}
		m_WalkToHandle = handle;
		if(checkDirection)
		{
			if( pos.x > m_Transform.position.x)
			{	_Direction = Vector3.right;	}
			else{	_Direction = Vector3.left;	}
		}
		Hashtable hash = new Hashtable();
		hash.Add("position",pos);
		hash.Add("speed",_WalkSlowSpeed);
		hash.Add("easetype",iTween.EaseType.linear);
		hash.Add("ignoretimescale",false);
		hash.Add("oncomplete","OnComplete");
		iTween.MoveTo(gameObject,hash);
		if(checkDirection)
		{
		App.MgrTool.YieldMethod(0.1f,()=>{
		iTween.RotateTo(gameObject,Vector3.zero,5f);});
		}
	}
	/// <summary>
	/// Called by iTween through the "oncomplete" name as well as directly from WalkTo.
	/// </summary>
	void OnComplete()
	{
		if( m_WalkToHandle != null )	{	m_WalkToHandle();	}
	}

	bool m_LostControl;
	/// <summary>
	/// Disables dragging, drops a dragged dino into FallDown, and fades out a walk.
	/// </summary>
	public void LostControl()
	{
		m_Drag.enabled = false;
		if(_State == State.Drag)
		{
			m_Drag.enabled = false;
			OnDragEnd();
		}else if(_State == State.Walk)
		{	_State = State.FadeToStop;	}
		// Set after the drop, which OnDragEnd skips without control.
		m_LostControl = true;
	}

	public void EnableControl()
	{
		m_LostControl = false;
		m_Drag.enabled = true;
	}

	/// <summary>
	/// Turns gravity off so the body stays where the drag holds it.
	/// </summary>
	void OnDragStart()
	{
		if(_State == State.End || m_LostControl)	{	return;	}
		_State = State.Drag;
		m_Rigidbody2D.gravityScale = 0;
		m_Animator.Play("Drag");
		m_StartDragScreenPos = UICamera.currentCamera.WorldToScreenPoint(m_Transform.position);
	}

	void OnDrag(Vector2 delta)
	{
		if(_State == State.End || m_LostControl)	{	return;	}
		_State = State.Drag;
		// Dragging releases the tortoise to Idle and restores Dino–Tortoise collisions, which
		// boarding had disabled.
		var tortoise = FindObjectOfType<Tortoise>();
		if(tortoise)
		{	tortoise._State = Tortoise.State.Idle;
			Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Dino"),LayerMask.NameToLayer("Tortoise"),false);}
		iTween.RotateTo(gameObject,Vector3.zero,1f);
		// Blocks pulling down into a surface the dino already touches, and re-enables the drag for
		// any other movement.
		if( delta.y < 0 && m_TouchBottom)	{	m_Drag.enabled = false;}	else{	m_Drag.enabled = true;	}
	}

	void OnDragEnd()
	{
		if(_State == State.End || m_LostControl)	{	return;	}
		// Restores gravity so the dino falls, and the landing handlers end FallDown.
		_State = State.FallDown;
		m_Rigidbody2D.gravityScale = 1f;
		m_Animator.Play("FallDown");
		iTween.Stop(gameObject);
	}

	void OnTriggerEnter2D(Collider2D other) 
	{
		switch( other.transform.tag )
		{
		case "Water":
			// Water below the ferry must not make a ferried dino swim.
			if(_State == State.Ferry)	return;
			_WalkState = WalkState.Swim;
			if(_State == State.FallDown)
			{
				m_Animator.Play("FallDownEnd");
				_State = State.Stop;
				App.MgrAudio.Play("into_water",false,1f,1f).time = 0.2f;
			}else if(_State == State.JumpFly)
			{	_State = State.Slide;	}
			break;
		case "Soil":
			_WalkState = WalkState.WalkSlow;
			if(_State == State.FallDown)
			{
				m_Animator.Play("FallDownEnd");
				_State = State.Stop;
			App.MgrAudio.MultPlay("water_dirty",1f,1f);
			}
			else if(_State == State.JumpFly)
			{	_State = State.Slide;	}
			break;
		case "Ferry":
			if( _State != State.Walk)	return;
			_State = State.Ferry;
		// Boards in two steps. It first walks to the trigger, then in the callback becomes
		// kinematic, parents to the trigger's parent, ignores tortoise collisions and walks again
		// without turning, and only then sets the tortoise to WalkIdle.
		WalkToFerry(other.transform.position,()=>{
				m_Rigidbody2D.isKinematic = true;
				m_Transform.parent = other.transform.parent;
				Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Dino"),LayerMask.NameToLayer("Tortoise"));
				WalkToFerry(other.transform.position,()=>{
				Tortoise tortoise = FindObjectOfType<Tortoise>();
				tortoise._State = Tortoise.State.WalkIdle;
				m_Animator.SetBool("Walk",false);
				},false);
			});
			break;
		}
	}

	/// <summary>
	/// Ends a fall that starts while the dino already overlaps water or soil, where Enter is not
	/// raised again.
	/// </summary>
	void OnTriggerStay2D(Collider2D other)
	{
		switch( other.transform.tag )
		{
		case "Water":
			if(_State == State.FallDown)
			{
				m_Animator.Play("FallDownEnd");
				_State = State.Stop;
				_WalkState = WalkState.Swim;
			}
			else if(_State == State.Drag)
			{	m_TouchBottom = true;	}
			break;
		case "Soil":
			if(_State == State.FallDown)
			{
				m_Animator.Play("FallDownEnd");
				_State = State.Stop;
				_WalkState = WalkState.WalkSlow;
			}
			else if(_State == State.Drag)
			{	m_TouchBottom = true;	}
			break;
		case "Destination":
			// Only from Walk or Stop. State End blocks input, then the callback stops the walk
			// loop, sends MeetBegin to the destination and deactivates the dino 0.1 s later.
			if(_State == State.Walk || _State == State.Stop)
			{
				_State = State.End;
				_WalkState = WalkState.WalkFast;
				WalkTo(other.transform.position,
				()=>{
					App.MgrAudio.Stop("dino_walking_loop");
					other.BroadcastMessage("MeetBegin");
					App.MgrTool.YieldMethod(0.1f,()=>{	gameObject.SetActive(false);	});
				});
				
			}
			break;
		}
	}

	void OnTriggerExit2D(Collider2D other)
	{
		switch( other.transform.tag )
		{
		case "Water":
			if(_State == State.Drag)
			{	m_TouchBottom = false;	}
			break;
		case "Soil":
			if(_State == State.Drag)
			{	m_TouchBottom = false;	}
			break;
		}
	}

	void OnCollisionEnter2D(Collision2D other)
	{
		switch( other.transform.tag )
		{
		case "Land":
			// Any contact with land switches to fast walking, whatever the state.
			_WalkState = WalkState.WalkFast;
			if(_State == State.FallDown)
			{
				App.MgrAudio.Play("dino_down",false,1f,1f).time = 0.3f;
				m_Animator.Play("FallDownEnd");
				_State = State.Stop;
				m_Rigidbody2D.angularDrag = 1.5f;
			}
			else if(_State == State.JumpFly)
			{	_State = State.Slide;	}
			break;
		case "Ball":
			if(_State == State.FallDown)
			{
				// Restarts HitBall from its beginning on each hit during a fall.
				m_Animator.Play("HitBall",0,0);
			}
			break;
		case "Stone":
			if(_State == State.FallDown)
			{
				_WalkState = WalkState.WalkFast;
				m_Animator.Play("FallDownEnd");
				_State = State.Stop;
			}
			break;
		case "Tortoise":
			if(_State != State.FallDown)	return;
			_State = State.Ferry;
			m_Animator.Play("FallDownEnd");
			// Walks to the tortoise's first child twice: the second walk starts after parenting
			// and keeps the current facing.
			WalkToFerry(other.transform.GetChild(0).transform.position,()=>{
				WalkToFerry(other.transform.GetChild(0).transform.position,()=>{
					rigidbody2D.isKinematic = true;
					m_Transform.parent = other.transform;
					Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Dino"),LayerMask.NameToLayer("Tortoise"));
					Tortoise tortoise = FindObjectOfType<Tortoise>();
					tortoise._State = Tortoise.State.WalkIdle;
				m_Animator.SetBool("Walk",false);
				},false);
			});
			break;
		}
	}

	void OnCollisionStay2D(Collision2D other)
	{
		switch( other.transform.tag )
		{
		case "Land":
			if(_State == State.FallDown)
			{
				m_Rigidbody2D.angularDrag = 1.5f;
				m_Animator.Play("FallDownEnd");
				_State = State.Stop;
				_WalkState = WalkState.WalkFast;
			}
			else if(_State == State.Drag)
			{	m_TouchBottom = true;	}
			break;
		case "Border":
			// Resets rotation on every step of contact with a border.
			m_Transform.rotation = Quaternion.identity;
			break;
		}
	}

	void OnCollisionExit2D(Collision2D other)
	{
		switch( other.transform.tag )
		{
		case "Land":
			if(_State == State.Drag)
			{	m_TouchBottom = false;	}
			break;

		}
	}

	void FadeWalk( float from, float to, float time )
	{
		// Tweens linearly from from to to, calling FadeWalkSpeed by name with each value, so
		// m_CurrentSpeed follows the tween.
		iTween.ValueTo(gameObject,iTween.Hash("from", from,
			"to", to,
			"onupdate", "FadeWalkSpeed",
			"easetype", iTween.EaseType.linear,
			"time", time));
	}

	void FadeAnim( float from, float to, float time )
	{
		iTween.ValueTo(gameObject,iTween.Hash("from", from,
								"to", to,
								"onupdate", "FadeAnimationSpeed",
								"easetype", iTween.EaseType.linear,
								"time", time));
	}

	void FadeWalkSpeed(float value)	{	m_CurrentSpeed = value;	}
	
	void FadeAnimationSpeed(float value)	{	m_Animator.speed = value;	}

	void AE_Jump()
	{
		// An impulse in the body's local frame: (1200, 360) facing right and (-1200, 360) facing
		// left.
		rigidbody2D.AddRelativeForce(new Vector2(1 * _Direction.x ,0.3f) * 1200,ForceMode2D.Impulse);
	}

	void AE_JumpFly()
	{	_State = State.JumpFly;	}

	void AE_Slide()
	{
		// The same impulse size, angled down: (±1200, -360).
		rigidbody2D.AddRelativeForce(new Vector2(1 * _Direction.x ,-0.3f) * 1200,ForceMode2D.Impulse);
	}

	void AE_ResetState()
	{
		// Returns to rest and restores both input flags.
		_State = State.Stop;
		EnableControl();
	}
	bool m_CanSlide;

	/// <summary>
	/// The scene manager cast in Start, used only for the camera limit in FixedUpdate.
	/// </summary>
	MS_Exp m_MgrScene;
}
