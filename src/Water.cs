/*
 * Simulates and draws a 2D body of water whose surface is a row of spring-linked nodes, and floats
 * rigidbodies in it. CreateWater lays out the nodes and builds a strip mesh of bottom and surface
 * vertices. It also shapes the water and spawns one trigger child per edge, whose WaterDetector
 * feeds impacts into Splash. Start relies on those stored node arrays. Each fixed step picks the
 * node window near the main camera, injects idle-wave forces, integrates the springs and spreads
 * neighbour motion, then writes the heights back into the mesh and applies buoyancy and drag to
 * FloatingObject bodies registered by the trigger callbacks.
 */
using UnityEngine;
using System.Collections.Generic;

public class Water : MonoBehaviour
{
	#region Public Fields
	
	// Nodes physics parameters
	public int m_MaxActiveNodes = 200;
	/// <summary>
	/// Spring stiffness pulling each node back to its rest height; WaveLaw multiplies it by the
	/// node's displacement.
	/// </summary>
	public float m_Tension = 0.02f;
	/// <summary>
	/// Scales node velocity into the restoring force, so larger values bleed wave energy faster.
	/// </summary>
	public float m_Damping = 0.04f;
	/// <summary>
	/// Fraction of the height difference passed to each neighbour per spread pass; WaveLaw runs
	/// eight passes per step.
	/// </summary>
	public float m_Spread = 0.05f;
	/// <summary>
	/// Chance per in-range Splash call of spawning particles, compared against Random.value.
	/// </summary>
	public float m_SplashRate = 0.1f;
	/// <summary>
	/// Multiplies the incoming splash velocity per axis before the clamp.
	/// </summary>
	public Vector2 m_VelocityScale = Vector2.one;
	/// <summary>
	/// Per-axis clamp bound for splash velocity; a zero component clamps that axis to zero.
	/// </summary>
	public Vector2 m_MaxVelocity;

	// Edges
	[HideInInspector]
	public float[] m_NodeXs;
	/// <summary>
	/// Current surface height of each node in local space; starts at m_Tops and is moved by
	/// WaveLaw.
	/// </summary>
	[HideInInspector]
	public float[] m_NodeYs;
	/// <summary>
	/// Mesh vertices, two per node: the even index is the bottom and the odd index is the surface.
	/// </summary>
	[HideInInspector]
	public Vector3[] m_Vectors;
    [HideInInspector]
	public float[] m_Velocities;
	[HideInInspector]
	public float[] m_Accelerations;
    [HideInInspector]
	public float[] m_Tops;	// Relative to pivot, so that the mesh does not have to move
    [HideInInspector]
	public float[] m_Bottoms;
	[HideInInspector]
	public Vector2[] m_ColliderPoints;
	
	// Shape
	public enum Shape { Rectangle, BottomEllipse, TopEllipse };
	public Shape m_Shape = Shape.Rectangle;
	/// <summary>
	/// Full width and height in local units, centred on the pivot, so nodes run from -x/2 to x/2.
	/// </summary>
	public Vector2 m_Size;

	/// <summary>
	/// Number of mesh segments; there is one more node than edges, and at least one edge is needed
	/// for _EdgeUnit.
	/// </summary>
	public int m_EdgeCount;
	
	// Idle wave physics
	public int m_IdleWaveNum;
	/// <summary>
	/// Magnitude of the one-step force injected at each idle-wave column.
	/// </summary>
	public float m_IdleWaveForce;
	/// <summary>
	/// Columns per second that the idle-wave counter advances.
	/// </summary>
	public float m_IdleWavesSpeed;

	// Nodes
	[HideInInspector]
	public Rigidbody2D[] m_Nodes;
	
	// Rigidbody physics
	public bool m_UsePhysics = true;

	/// <summary>
	/// Linear drag per unit mass, opposing a floating body's velocity.
	/// </summary>
	public float m_Drag = 0.4f;
	public float m_AngularDrag = 0.1f;
	
	// Rigidbody list
	List<Rigidbody2D> _Rigidbodies = new List<Rigidbody2D>();
	/// <summary>
	/// Index-aligned with _Rigidbodies: slot i of both lists belongs to the same object, so they
	/// are added and removed together.
	/// </summary>
	List<FloatingObject> _FloatingObjects = new List<FloatingObject>();
	// Colliders of floating objects inside: an object stays registered while one of its own is in
	List<Collider2D> _FloatingColliders = new List<Collider2D>();

	// Splash FX
	public GameObject m_Splash;
	
	#endregion
	
	#region Private Fields
	
	private float _Gravity;
	private Transform _Transform;
	private GameObject[] _Colliders;

	private Mesh _Mesh;
	private SpriteRenderer _SpriteRenderer;

	private int _NodeCount;
	/// <summary>
	/// Integer column of the last idle push, so each column fires once while the counter crosses
	/// it.
	/// </summary>
	private int _LastIdleWaveColumn = -1;
	
	/// <summary>
	/// Active node window from _NodeFrom up to, but excluding, _NodeTo.
	/// </summary>
	private int _NodeFrom;
	private int _NodeTo;
	/// <summary>
	/// Camera X limits beyond which no node is simulated: the end nodes padded by half the active
	/// window.
	/// </summary>
	private float _MinX;
	private float _MaxX;
	/// <summary>
	/// Spacing between neighbouring nodes.
	/// </summary>
	private float _EdgeUnit;

	// Physics FPS
	private float _Time;
	/// <summary>
	/// Fractional idle-wave column, running from 0 to interval - 1.
	/// </summary>
	private float _IdleWaveCounter;
	/// <summary>
	/// Extra force per node for the current step only; IdleWave rebuilds it on each call.
	/// </summary>
	private float[] _IdleForces;

	private Transform _CameraTra;
	
	#endregion
	
	#region Unity Callbacks
	
	/// <summary>
	/// CreateWater must have run beforehand, since Init reads the stored node arrays and the shared
	/// mesh.
	/// </summary>
	void Start()
	{
		Init();
	}

	void FixedUpdate()
	{
		// Order matters: the window must be known before the loops, idle forces must be set before
		// WaveLaw reads them, and the mesh is written after the heights change.
		UpdateRange ();
		IdleWave ();
		WaveLaw();
		UpdateWater();

		if(m_UsePhysics)
		{
			WaterPhysics();
		}
	}
	
	#endregion
	
	#region Methods
	
	/// <summary>
	/// Rebuilds runtime state that isn't stored with the component; the node arrays themselves come
	/// from CreateWater.
	/// </summary>
	void Init()
	{
		// Gravity
		_Gravity = Mathf.Abs (Physics2D.gravity.y);

		// Transform
		_Transform = transform;

		// Node
		_NodeCount = m_EdgeCount + 1;

		// Create idle forces collections
		_IdleForces = new float[_NodeCount];

		// Mesh
		_Mesh = GetComponent<MeshFilter>().sharedMesh;

		// Main Camera transform
		_CameraTra = Camera.main.transform;

		// Nodes range and width
		_EdgeUnit = m_NodeXs[1] - m_NodeXs[0];
		// Example: 101 nodes from -5 to 5 give _EdgeUnit 0.1; with 200 max active nodes the margin
		// is 10, so _MinX is -15 and _MaxX is 15.
		_MinX = m_NodeXs [0] - _EdgeUnit * m_MaxActiveNodes * 0.5f;
		_MaxX = m_NodeXs [_NodeCount - 1] + _EdgeUnit * m_MaxActiveNodes * 0.5f;
	}
	
	/// <param name="xpos">Relative to the water.</param>
	public void Splash (float xpos, Vector2 velocity)
	{
		velocity.x *= m_VelocityScale.x;
		velocity.y *= m_VelocityScale.y;
		
		velocity.x = Mathf.Clamp (velocity.x, -m_MaxVelocity.x, m_MaxVelocity.x);
		velocity.y = Mathf.Clamp (velocity.y, -m_MaxVelocity.y, m_MaxVelocity.y);
		
		// Hits outside the node span are ignored, particles included.
		if (xpos >= m_NodeXs [0] && xpos <= m_NodeXs [m_NodeXs.Length - 1]) 
		{
			// Find X node
			xpos -= m_NodeXs[0];

			// Maps the offset to the nearest node. Example: 11 nodes from -5 to 5 and xpos 1.2
			// give offset 6.2 and ratio 0.62; times 10 that is 6.2, rounded to node 6.
			int 	xNode = Mathf.RoundToInt ((m_NodeXs.Length - 1) * (xpos / (m_NodeXs[m_NodeXs.Length-1] - m_NodeXs[0])));

			// Mostly vertical momentum; horizontal speed contributes a fifth whatever its
			// direction.
			m_Velocities [xNode] += (velocity.y * 0.8f) + (Mathf.Abs(velocity.x) * 0.2f);

			// Splash particles
			if(m_Splash && Random.value < m_SplashRate)
			{
				// Create GameObject
				float			life = 0.5f + (Mathf.Abs(velocity.x) * 2.0f) + (Mathf.Abs(velocity.y) * 4.0f);
				// Spawned half a unit below the node's current surface height.
				Vector3			pos = transform.TransformPoint(new Vector3(m_NodeXs[xNode], m_NodeYs[xNode] - 0.5f, 0));
				// Tilts the emitter by 45 degrees per unit of horizontal velocity.
				Quaternion		rot = Quaternion.Euler(new Vector3(velocity.x * 45.0f - 90.0f, 90, -90));
				GameObject		splashObj = Instantiate(m_Splash, pos, rot) as GameObject;
				splashObj.transform.parent = transform;
				// Example: vy 0.2 gives 5 + (0.5 + 1)^2 = 7.25.
				splashObj.GetComponent<ParticleSystem>().startSpeed = 5.0f + Mathf.Pow(Mathf.Abs(velocity.y * 2.5f) + 1.0f, 2);
				// Example: vx 0.1 and vy 0.2 give 0.5 + 0.2 + 0.8 = 1.5 seconds; the object is
				// destroyed after the same time.
				splashObj.GetComponent<ParticleSystem>().startLifetime = life;
				splashObj.GetComponent<ParticleSystem>().Play();

				// Destroy
				Destroy(splashObj, life);
			}
		}
	}

	/// <summary>
	/// Recreates every node array, the mesh, the shape colliders and the per-edge trigger children,
	/// then optionally pre-runs the simulation; any existing children of this object are removed
	/// first.
	/// </summary>
	public void CreateWater()
	{
		// Node count
		_NodeCount = m_EdgeCount + 1;

		// Create idle forces collections
		_IdleForces = new float[_NodeCount];

		// Main Camera transform
		_CameraTra = Camera.main.transform;

		// Destroy colliders
		DestroyColiders ();

		// Setup the shape points
		float		 	left = -m_Size.x / 2;
		float 			width = m_Size.x;
		float 			top = m_Size.y / 2;
		float 			bottom = -m_Size.y / 2;

		m_NodeXs = new float[_NodeCount];
		m_NodeYs = new float[_NodeCount];
		m_Velocities = new float[_NodeCount];
		m_Accelerations = new float[_NodeCount];
		m_Tops = new float[_NodeCount];
		m_Bottoms = new float[_NodeCount];

		_Colliders = new GameObject[m_EdgeCount];

		// Init points
		for (int i = 0; i < _NodeCount; i++)
		{
			// Evenly spaced across the width, with node 0 at the left edge and the last node at
			// the right.
			m_NodeXs[i] = left + width * i / m_EdgeCount;
			m_Accelerations[i] = 0.0f;
			m_Velocities[i] = 0.0f;
		}

		// Nodes range and width
		_EdgeUnit = m_NodeXs[1] - m_NodeXs[0];
		_MinX = m_NodeXs [0] - _EdgeUnit * m_MaxActiveNodes * 0.5f;
		_MaxX = m_NodeXs [_NodeCount - 1] + _EdgeUnit * m_MaxActiveNodes * 0.5f;
		
		// From and to
		_NodeFrom = 0;
		// The whole range stays active until UpdateRange narrows it.
		_NodeTo = _NodeCount;
		
		// Create new mesh
		Mesh			newMesh = new Mesh ();
		
		// Setup the mesh
		m_Vectors = new Vector3[_NodeCount * 2];
		// u runs from 0 at the left node to 1 at the right; v is 0 at the bottom and 1 at the
		// surface.
		float 			uStep = 1.0f / m_EdgeCount;
		Vector2[] 		uvs = new Vector2[_NodeCount * 2];
		// Two triangles per edge, three indices each.
		int[] 			indices = new int[m_EdgeCount * 2 * 3];
		
		// BoxCollider
		BoxCollider2D	boxCollider = GetComponent<BoxCollider2D> ();
		if(!boxCollider)	{ boxCollider = gameObject.AddComponent<BoxCollider2D> (); }
		boxCollider.isTrigger = true;

		// Polygon
		PolygonCollider2D	polyCollider = GetComponent<PolygonCollider2D> ();
		if(!polyCollider)	{ polyCollider = gameObject.AddComponent<PolygonCollider2D> (); }
		polyCollider.isTrigger = true;

		switch (m_Shape) 
		{
			case Shape.Rectangle:

				for (int i = 0; i < _NodeCount; i++)
				{
					m_Bottoms[i] = bottom;
					m_Tops[i] = top;
					m_NodeYs[i] = m_Tops[i];
				}

				boxCollider.size = m_Size;
				boxCollider.center = Vector2.zero;

				break;

			case Shape.BottomEllipse:

				float			elCenterX = width / 2;
				float			elRadiusY = m_Size.y;
				float 			xElps;
				float			yElps;

				for (int i = 0; i < _NodeCount; i++)
				{
					// Ellipse formula x^2/a^2 + y^2/b^2 = 1
					xElps = (width * i / m_EdgeCount) - 0.5f * width;
					// A half ellipse hangs from the top, with horizontal semi-axis width/2 and
					// vertical semi-axis m_Size.y. Example: width 4, height 2 and top 1 give
					// sqrt(4 - 1) ≈ 1.73 at x = 1, so the bottom sits near -0.73; at x = 0 it
					// reaches -1.
					yElps =  -Mathf.Sqrt (Mathf.Pow (elRadiusY, 2) - Mathf.Pow (xElps * elRadiusY / elCenterX, 2));

					// Point
					yElps += top;

					// Assign
					m_Bottoms[i] = yElps;
					m_Tops[i] = top;
					m_NodeYs[i] = m_Tops[i];
				}

				boxCollider.size = m_Size;
				boxCollider.center = Vector2.zero;

				break;

			case Shape.TopEllipse:
				
				elCenterX = width / 2;
				elRadiusY = m_Size.y;
				
				for (int i = 0; i < _NodeCount; i++)
				{
					// Ellipse formula x^2/a^2 + y^2/b^2 = 1
					xElps = (width * i / m_EdgeCount) - 0.5f * width;
					// The surface arches from the bottom at both ends up to top at the centre,
					// since bottom plus m_Size.y equals top.
					yElps = Mathf.Sqrt (Mathf.Pow (elRadiusY, 2) - Mathf.Pow (xElps * elRadiusY / elCenterX, 2));

					// Bottom
					m_Bottoms[i] = bottom;

					// Point
					float		topValue = m_Bottoms[i] + yElps;

					// Assign
					m_Tops[i] = topValue;
					m_NodeYs[i] = m_Tops[i];
				}

				// Generate points for the Polygon Collider
				m_ColliderPoints = new Vector2[_NodeCount];
				for(int i = 0; i < _NodeCount; i++) 
				{
					m_ColliderPoints[i] = new Vector2(m_NodeXs[i], m_NodeYs[i]);
				}
				// The polygon traces only the resting surface nodes.
				polyCollider.points = m_ColliderPoints;

				break;
		}
		
		// Setup vertices and uvs
		for (int i = 0; i < _NodeCount; i++)
		{
			m_Vectors[i * 2] = new Vector3(m_NodeXs[i], m_Bottoms[i]);
			m_Vectors[i * 2 + 1] = new Vector3(m_NodeXs[i], m_NodeYs[i]);
			
			uvs[i * 2] = new Vector2(uStep * i, 0.0f);
			uvs[i * 2 + 1] = new Vector2(uStep * i, 1.0f);
		}
		
		for (int i = 0; i < m_EdgeCount; i++)
		{
			// Triangles (2i, 2i+1, 2i+2) and (2i+2, 2i+1, 2i+3) join node i's bottom and top to
			// node i+1's.
			indices[i * 6] = i * 2;
			indices[i * 6 + 1] = i * 2 + 1;
			indices[i * 6 + 2] = i * 2 + 2;
			indices[i * 6 + 3] = i * 2 + 2;
			indices[i * 6 + 4] = i * 2 + 1;
			indices[i * 6 + 5] = i * 2 + 3;
			
			// Create trigger
			_Colliders[i] = new GameObject ();
			_Colliders[i].name = "Trigger";
			// Each edge gets its own trigger so WaterDetector can report where along the surface a
			// body crossed. It is centred on the edge midpoint, half a unit below the rest height,
			// and scaled in x to one edge width.
			_Colliders[i].AddComponent<BoxCollider2D> ();
			_Colliders[i].transform.parent = transform;
			// Position
			_Colliders[i].transform.localPosition = new Vector3((left + width * (i + 0.5f) / m_EdgeCount), m_Tops[i] - 0.5f, 0);
			// Scale
			_Colliders[i].transform.localScale = new Vector3(width / m_EdgeCount, 1, 1);
			// IsTrigger
			_Colliders[i].GetComponent<BoxCollider2D> ().isTrigger = true;
			// Add water detector
			_Colliders[i].AddComponent<WaterDetector> ();
		}
		
		// Set the mesh
		newMesh.vertices = m_Vectors;
		newMesh.uv = uvs;
		newMesh.triangles = indices;
		MeshFilter 		waterMesh = GetComponent<MeshFilter> ();
		waterMesh.mesh = newMesh;
		// Kept so that later updates write into this mesh.
		_Mesh = newMesh;
		
		// Do not add idle wave
		if (m_IdleWaveNum * 10 > _NodeCount)	{ return; }

		// Stabilize
		for (int i = 0; i < 60; i++)
		{
			// Sixty full-window steps let the idle waves settle before play; they are skipped when
			// there are fewer than ten nodes per idle wave, matching IdleWave's own check.
			IdleWave();
			WaveLaw();
			UpdateWater();
		}
	}

	void DestroyColiders()
	{
		// DestroyImmediate removes the child at once, so childCount falls on each pass; a deferred
		// Destroy would leave the count unchanged and the loop would not end. Any child goes,
		// including splash effects.
		while (transform.childCount > 0)
		{
			DestroyImmediate(transform.GetChild (0).gameObject);
		}
	}

	void UpdateRange()
	{
		// Without a camera the whole water stays active.
		if(!_CameraTra)
		{
			_NodeFrom = 0;
			_NodeTo = _NodeCount;
			
			return;
		}
		
		// Main Camera X position relative to the water
		float		camPosX = _Transform.InverseTransformPoint (_CameraTra.position).x;
		
		// With the camera too far away, nothing is simulated and the mesh keeps its last shape.
		if(camPosX < _MinX || camPosX > _MaxX)
		{
			_NodeFrom = 0;
			_NodeTo = 0;
			
			return;
		}
		
		// Waters smaller than the window are simulated whole.
		if(_NodeCount < m_MaxActiveNodes)
		{
			_NodeFrom = 0;
			_NodeTo = _NodeCount;
			
			return;
		}
		
		// Example: 1001 nodes from -50 to 50, _EdgeUnit 0.1, 200 max and the camera at 0 give
		// minDist 40 and maxDist 60, so nodes 400 to 600.
		float 		minDist = camPosX - _EdgeUnit * m_MaxActiveNodes * 0.5f - m_NodeXs [0];
		float		maxDist = camPosX + _EdgeUnit * m_MaxActiveNodes * 0.5f - m_NodeXs [0];
		
		// Round
		_NodeFrom = Mathf.Clamp (Mathf.RoundToInt( minDist / _EdgeUnit), 0, _NodeCount);
		_NodeTo = Mathf.Clamp (Mathf.RoundToInt( maxDist / _EdgeUnit), 0, _NodeCount);
		
	}
	
	void UpdateWater()
	{
		// Only active nodes are copied, but the whole array is assigned to the mesh.
		for (int i = _NodeFrom; i < _NodeTo; i++)
		{
			m_Vectors[i * 2] = new Vector3(m_NodeXs[i], m_Bottoms[i]);
			m_Vectors[i * 2 + 1] = new Vector3(m_NodeXs[i], m_NodeYs[i]);
		}
		
		_Mesh.vertices = m_Vectors;
		
		BufferEdge();
	}
	
	/// <summary>
	/// Eases the first and last six nodes toward rest by scaling their displacement by i/6: node 0
	/// is pinned and node 3 keeps half. It runs after the mesh write, so its effect shows from the
	/// next step.
	/// </summary>
	void BufferEdge()
	{
		// Work on a lighter edge buffer
		int 	cnt = 6;
		
		for (int i = 0; i < cnt; i++)
		{
			m_NodeYs[i] = (m_NodeYs[i] - m_Tops[i]) * ((float)i / cnt) + m_Tops[i];
			
			int last = _NodeCount - i - 1;
			
			m_NodeYs[last] = (m_NodeYs[last] - m_Tops[i]) * ((float)i / cnt) + m_Tops[i];
		}
	}

	void WaveLaw()
	{
		// Hooke spring toward the rest height plus velocity damping and this step's idle force.
		for (int i = _NodeFrom; i < _NodeTo; i++)
		{
			// Spring force towards the top with damping
			float 		force = m_Tension * (m_NodeYs[i] - m_Tops[i]) + m_Velocities[i] * m_Damping;
			force += _IdleForces[i];
			m_Accelerations[i] = -force;
			// Height advances with the old velocity before the velocity takes the new
			// acceleration.
			m_NodeYs[i] += m_Velocities[i];
			m_Velocities[i] += m_Accelerations[i];
		}
		
		// Multiple passes
		float[] 		leftForces = new float[_NodeCount], rightForces = new float[_NodeCount];
		
		// Each pass computes all neighbour differences first and only then moves heights, so node
		// order within a pass doesn't skew the result.
		for (int k = 0; k < 8; k++)
		{
			for (int i = _NodeFrom; i < _NodeTo; i++)
			{
				if (i > 0)
				{
					leftForces[i] = m_Spread * (m_NodeYs[i] - m_NodeYs[i-1]);
					// The neighbour just outside the window has its velocity zeroed instead of
					// pushed; its height still moves in the second loop.
					if(i == _NodeFrom)	{ m_Velocities[i-1] = 0; }
					else	{ m_Velocities[i-1] += leftForces[i]; }
				}
				if (i < _NodeCount - 1)
				{
					rightForces[i] = m_Spread * (m_NodeYs[i] - m_NodeYs[i+1]);
					if(i == _NodeTo-1)	{ m_Velocities[i+1] = 0; }
					else	{ m_Velocities[i+1] += rightForces[i]; }
				}
			}
			
			for (int i = _NodeFrom; i < _NodeTo; i++)
			{
				if (i > 0)
				{
					m_NodeYs[i-1] += leftForces[i];
				}
				if (i < _NodeCount - 1)
				{
					m_NodeYs[i+1] += rightForces[i];
				}
			}
		}
	}
	
	/// <summary>
	/// Pushes one column in each of m_IdleWaveNum equal segments, sweeping that column across the
	/// segment over time.
	/// </summary>
	void IdleWave()
	{
		// Do not add idle wave
		if(m_IdleWaveNum * 10 > _NodeCount)			{ return; }
		if(m_IdleWaveForce <= 0 || m_IdleWaveNum <= 0)	{ return; }

		// Example: 101 nodes and 2 waves give interval 50; the counter runs 0 to 49, pushing nodes
		// c and c + 50.
		int 			interval = _NodeCount / m_IdleWaveNum;
		// A fresh array, so each push lasts one step.
		_IdleForces = new float[_NodeCount];
		
		_IdleWaveCounter = Mathf.MoveTowards (_IdleWaveCounter, interval - 1, Time.fixedDeltaTime * m_IdleWavesSpeed);
		
		if((int)_IdleWaveCounter != _LastIdleWaveColumn)
		{
			for (int i = 0; i < m_IdleWaveNum; i++)
			{
				int 		xNode = (int)_IdleWaveCounter + i * interval;

				// Waves started downwards
				_IdleForces[xNode] -= m_IdleWaveForce;
			}
				
			_LastIdleWaveColumn = (int)_IdleWaveCounter;
		}
		
		// Wraps at the last column; column 0 fires on the next step because it differs from the
		// stored column.
		if(_IdleWaveCounter == interval - 1)
		{
			_IdleWaveCounter = 0;
		}
	}

	/// <summary>
	/// Surface height is the world Y of the local top-right corner, ignoring waves.
	/// </summary>
	void WaterPhysics()
	{
		// Water surface
		float 		surface = _Transform.TransformPoint (m_Size / 2).y;
		
		// Physics update
		for (int i = 0; i < _Rigidbodies.Count; i++)
		{
			// Lost reference
			if(!_FloatingObjects[i])
			{
				// Remove the Rigidbody from the list
				_Rigidbodies.Remove(_Rigidbodies[i]);

				// Remove the Floating from the list
				_FloatingObjects.Remove(_FloatingObjects[i]);

				// The next one moved into this slot
				i--;
				continue;
			}

			// Surface and buoyancy
			float 		displace = surface - (_FloatingObjects[i].m_Pos.y - _FloatingObjects[i].m_Size.y / 2) - _FloatingObjects[i].m_SinikDepth;
			// Example: surface 0, object centre -0.25, height 1 and no sink depth give bottom
			// -0.75 and submerg 0.75. Buoyancy scales the weight by submerg / density, so density
			// 1 fully submerged cancels gravity.
			float 		submerg = Mathf.Clamp01(displace / _FloatingObjects[i].m_Size.y);
			
			// Buoyancy
			Vector3 	buoyancy = Vector3.up * submerg * _Rigidbodies[i].mass * _Rigidbodies[i].gravityScale * _Gravity / _FloatingObjects[i].m_Density;

			// Drag
			Vector3 	drag = -_Rigidbodies[i].velocity * m_Drag * _Rigidbodies[i].mass;

			// Drag / Buoyancy
			_Rigidbodies[i].AddForce(buoyancy + drag);

			// Visualization
			Debug.DrawRay(_FloatingObjects[i].m_Pos, drag, Color.red);
			Debug.DrawRay(_FloatingObjects[i].m_Pos, buoyancy, Color.yellow);

			// Fix rotation
			if(_FloatingObjects[i].m_FixRotation)
			{
				// Rotation
				float 		rot = _Rigidbodies[i].transform.eulerAngles.z;
				// eulerAngles.z is 0 to 360, and mapping above 180 to negative makes the
				// correction take the short way. Example: 30 degrees with a 0.02 s step turns back
				// 0.6 degrees.
				if(rot > 180)	{ rot -= 360.0f; }

				// Rotate
				_Rigidbodies[i].transform.Rotate(0, 0, -rot * Time.fixedDeltaTime, Space.Self);
			}

			// Angular Drag
			float 		angForce = -_Rigidbodies[i].angularVelocity * m_AngularDrag;
			_Rigidbodies [i].AddTorque (angForce);
		}
	}

	void OnTriggerEnter2D(Collider2D _collider)
	{
		// Get floating
		FloatingObject 		floating = _collider.GetComponent<FloatingObject> ();

		// Every collider of a floating object is recorded, so an object with several colliders
		// appears here several times but only once in the parallel lists.
		if (floating != null)	{ _FloatingColliders.Add (_collider); }

		// Not registered yet
		if (floating != null && !_FloatingObjects.Contains(floating))
		{
			// Add the Rigidbody to the list
			_Rigidbodies.Add (_collider.rigidbody2D);
			
			// Add the Floating to the list
			_FloatingObjects.Add (floating);
		}
	}

	void OnTriggerExit2D(Collider2D _collider)
	{
		// Get floating
		FloatingObject 		floating = _collider.GetComponent<FloatingObject> ();
		// Removes one entry; the search below skips destroyed colliders.
		_FloatingColliders.Remove (_collider);

		// None of its colliders is left inside
		if (floating != null && !_FloatingColliders.Exists (c => c && c.gameObject == _collider.gameObject))
		{
			// Remove the Rigidbody from the list
			_Rigidbodies.Remove (_collider.rigidbody2D);
			
			// Remove the Floating from the list
			_FloatingObjects.Remove (floating);
		}
	}

	#endregion

	#region Gizmos

	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.blue;
		// The outline uses the pivot position and the unscaled size, ignoring rotation and shape.
		Gizmos.DrawWireCube (transform.position, new Vector3 (m_Size.x, m_Size.y, 0));
	}

	#endregion
}
