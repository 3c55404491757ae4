/*
 * Drives level gameplay scripts inside a simulated Unity world and checks their state, physics,
 * scene changes and which audio sources play. Each test either boots a level with Level or builds
 * objects with the static New, Kid and Tri helpers, sets their serialized fields by hand, and then
 * calls Go to wake them and run one frame. It then sends trigger, collision, finger and
 * animation-event messages and advances time with Host.Run or Host.Frame before each assert.
 * Enter, Stay, Hit and Finger use the dino's collider by default, so tests that use them without a
 * component must call Level first. The later tests check numbers directly: water mesh building,
 * sprite frame order, Ferr2D looping and Spine timeline mixing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Random = UnityEngine.Random;

public class LevelTests : World
{
    /// <summary>
    /// Short names for the component types passed to New and Kid, so a setup line lists exactly
    /// what each test object carries.
    /// </summary>
    static readonly Type Box = typeof(BoxCollider2D), Anim = typeof(Animator), Body = typeof(Rigidbody2D), Sprite = typeof(SpriteRenderer);
    /// <summary>
    /// The level's dino, set only by Level; it stays null in tests that never boot a level, such as
    /// the sprite, Ferr2D and Spine ones.
    /// </summary>
    Dino D;

    /// <summary>
    /// Boots scene E_1 and runs one frame before looking up the Dino, so every test that uses D
    /// begins from the same scene.
    /// </summary>
    void Level()
    {
        Boot("E_1");
        Host.Frame();
        D = Find<Dino>();
        // The ground holds the dino.
        D.rigidbody2D.gravityScale = 0;
    }

    /// <summary>
    /// Builds a root object named after T that carries the listed component types and then T
    /// itself. For example, New&lt;RollStone&gt;(Body, Box) gives an object "RollStone" with a
    /// Rigidbody2D, a BoxCollider2D and a RollStone, and returns the RollStone.
    /// </summary>
    static T New<T>(params Type[] t) where T : Component
    {
        var all = new List<Type>(t) { typeof(T) };
        return Scenes.Make(typeof(T).Name, null, all.ToArray()).GetComponent<T>();
    }

    /// <summary>
    /// Creates a child named "c" under p's transform that carries the given components. Tri is the
    /// common case: a child with only a BoxCollider2D, used as a trigger zone.
    /// </summary>
    static GameObject Kid(Component p, params Type[] t) { return Scenes.Make("c", p.transform, t); }

    static GameObject Tri(Component p) { return Kid(p, Box); }

    /// <summary>
    /// Must follow all field wiring, because wiring happens before the scripts are woken and given
    /// their first frame.
    /// </summary>
    static void Go() { Scenes.Wake(); Host.Frame(); }

    /// <summary>
    /// True only when a source named n exists and is playing; Unity's bool conversion treats a
    /// missing or destroyed source as not playing.
    /// </summary>
    static bool On(string n) { AudioSource s = Source(n); return s && s.isPlaying; }

    /// <summary>
    /// Accepts either a GameObject or any Component and sends the message to the owning GameObject;
    /// any other non-null type throws on the cast.
    /// </summary>
    static void Send(object o, string m, object a) { (o as GameObject ?? ((Component)o).gameObject).SendMessage(m, a); }

    void Enter(object o, Component c = null) { Send(o, "OnTriggerEnter2D", (c ?? D).collider2D); }

    void Stay(object o) { Send(o, "OnTriggerStay2D", D.collider2D); }

    /// <summary>
    /// Builds a Collision2D from the collider of c (the dino by default) and v, which is zero
    /// unless a test passes a speed.
    /// </summary>
    void Hit(object o, Component c = null, Vector2 v = default(Vector2)) { Send(o, "OnCollisionEnter2D", new Collision2D((c ?? D).collider2D, v)); }

    /// <summary>
    /// A finger-down event at horizontal position x; the vertical position is always 384.
    /// </summary>
    static FingerDownEvent Down(float x) { return new FingerDownEvent { Finger = new FingerGestures.Finger { Position = new Vector2(x, 384) } }; }

    static FingerUpEvent Up() { return new FingerUpEvent { Finger = new FingerGestures.Finger() }; }

    /// <summary>
    /// The tests use 0 and 1000 as the two x values that steer the dino's machines and vehicles
    /// toward opposite outcomes.
    /// </summary>
    void Finger(float x) { D.SendMessage("OnFingerDown", Down(x)); }

    [Fact]
    public void Machines()
    {
        Level();
        Rigidbody2D body = D.rigidbody2D;
        var land = New<BoxCollider2D>();
        land.tag = "Land";
        // Gravity is turned off so the stone stays where it is built until the hit releases it.
        var rs = New<RollStone>(Body, Box);
        rs.rigidbody2D.gravityScale = 0;
        var sw = New<StoneAndWood>(Box);
        Rigidbody2D log = Kid(sw, Sprite, Body).GetComponent<Rigidbody2D>();
        // The log starts kinematic, so the assert after Enter(sw) shows that the trigger released
        // it.
        log.isKinematic = true;
        var bf = New<BoneFall>(Box, Body);
        bf.rigidbody2D.isKinematic = bf.collider2D.isTrigger = true;
        var tree = New<E_2_Tree>();
        var sb = New<SpringBridge>();
        // Each side of the spring bridge gets two spring transforms. The bridge part gets a sprite
        // and a body, whose mass the test reads later.
        sb._LeftSprings = new[] { Kid(sb).transform, Kid(sb).transform };
        sb._RightSprings = new[] { Kid(sb).transform, Kid(sb).transform };
        sb._EnterTri = Tri(sb);
        sb._Bottom = Kid(sb).transform;
        sb._Bridge = Kid(sb, Sprite, Body).transform;
        sb._BridgeSprite = sb._Bridge.GetComponent<SpriteRenderer>();
        sb._AddForce = new Vector2(0, 10);
        var dd = New<DoubleDoor>(Box);
        dd._LeftHinge = Kid(dd, Box, typeof(HingeJoint2D)).GetComponent<HingeJoint2D>();
        dd._RightHinge = Kid(dd, Box, typeof(HingeJoint2D)).GetComponent<HingeJoint2D>();
        var tt = New<Tortoise>(Anim, Body, Box);
        tt.tag = "Tortoise";
        tt.rigidbody2D.gravityScale = 0;
        // The tortoise stands at x = 1 and carries its "Ferry" collider one unit above. The ride
        // later moves it to about x = 3.
        tt.transform.position = new Vector3(1, 0, 0);
        GameObject ferry = Kid(tt, Box);
        ferry.tag = "Ferry";
        ferry.transform.localPosition = new Vector3(0, 1, 0);
        var uw = New<UpWater>(Anim);
        Go();

        // The stone starts with fixedAngle set, and one hit is enough to free its rotation and
        // play the hit sound.
        Assert.True(rs.rigidbody2D.fixedAngle);
        Hit(rs);
        Assert.True(!rs.rigidbody2D.fixedAngle && On("stone_hit"));

        Enter(sw);
        Assert.True(!log.isKinematic && log.tag == "Stone" && On("wood_crash"));

        body.velocity = new Vector2(4, 0);
        Enter(bf);
        Assert.True(!bf.rigidbody2D.isKinematic && !bf.collider2D.isTrigger && On("bone_touch"));

        Hit(tree);
        Assert.True(On("wood_rotate"));

        // Right after the trigger the bridge mass is 5. Half a second later it is 200 and the
        // spring sound plays, and the BoneFall object has been moved to the "Ignore" layer. After
        // a further 0.1 s the dino's vertical speed equals _AddForce.y, which is 10.
        Enter(sb._EnterTri);
        Assert.Equal(5, sb._Bridge.rigidbody2D.mass);
        Host.Run(0.5f);
        Assert.True(sb._Bridge.rigidbody2D.mass == 200 && On("spring_boing"));
        Assert.Equal(LayerMask.NameToLayer("Ignore"), bf.gameObject.layer);
        Host.Run(0.1f);
        Assert.Equal(10, body.velocity.y, 3);

        body.velocity = Vector2.zero;
        // Staying in the door opens both hinges to ±90 degrees and raises the dino's gravity scale
        // to 3.
        Stay(dd);
        Assert.True(dd._LeftHinge.limits.max == 90 && dd._RightHinge.limits.max == -90 && On("open_container_plastic"));
        Assert.Equal(3, body.gravityScale);
        // The stay sent at 1.5 s, while the doors are open, does not restart their time: by 2 s
        // gravity is back to 1.
        Host.Run(1.5f);
        Stay(dd);
        Host.Run(0.5f);
        Assert.Equal(0, dd._LeftHinge.limits.max + dd._RightHinge.limits.max);
        Assert.Equal(1, body.gravityScale);
        // Still inside: they open again and stay open their two seconds.
        Stay(dd);
        Host.Run(1.6f);
        Assert.Equal(3, body.gravityScale);
        // By now the StoneAndWood object has been destroyed, which Unity's bool conversion reports
        // as false, and the wood_rotate source is gone.
        Assert.False(sw);
        Assert.Null(Source("wood_rotate"));

        // The dino is reset to a still start at the origin before the tortoise ride, because the
        // door section left it with gravity and speed.
        body.gravityScale = 0;
        body.velocity = Vector2.zero;
        D.transform.position = Vector3.zero;
        Finger(1000);
        Enter(D, ferry.GetComponent<BoxCollider2D>());
        Host.Run(1);
        Assert.Equal(Tortoise.State.WalkIdle, tt._State);
        Assert.Same(tt.transform, D.transform.parent);
        // With the UI hover set to the land object, the finger-down on the tortoise starts the
        // swim and its splash loop.
        UICamera.hoveredObject = land.gameObject;
        tt.SendMessage("OnFingerDown", Down(1000));
        Assert.True(On("turtle_water_splash_loop"));
        Host.Run(1);
        // In one second of swimming the tortoise moves from x = 1 to about x = 3, checked to one
        // decimal place.
        Assert.Equal(3, tt.transform.position.x, 1);
        tt.SendMessage("OnFingerUp", Up());
        Assert.Equal(Tortoise.State.WalkIdle, tt._State);
        // It reaches land still swimming under the finger.
        tt.SendMessage("OnFingerDown", Down(1000));
        // Touching the land collider ends the ride even while a finger is down: the tortoise goes
        // Idle and lets go of the dino, the dino's body is no longer kinematic, and the splash
        // loop stops.
        Hit(tt, land);
        Assert.True(tt._State == Tortoise.State.Idle && D.transform.parent == null && !body.isKinematic);
        Assert.False(On("turtle_water_splash_loop"));

        // The fountain animator stays off until the dino enters. The AE_End animation event then
        // moves the dino from UpWater to FallDown.
        Assert.False(uw.GetComponent<Animator>().enabled);
        Enter(uw);
        Host.Run(0.4f);
        Assert.Equal(Dino.State.UpWater, D._State);
        Assert.True(uw.GetComponent<Animator>().enabled && On("short_fireworks_fountain"));
        uw.SendMessage("AE_End");
        Assert.Equal(Dino.State.FallDown, D._State);
    }

    [Fact]
    public void CarOrder()
    {
        Level();
        var car = New<Car>(Body);
        // The car starts kinematic and is released only when it begins to move, as the asserts
        // after Host.Run(1) show.
        car.rigidbody2D.isKinematic = true;
        car._Tri = Tri(car);
        car._Tri_Left = Tri(car);
        car._CarEndTri = Tri(car);
        car._Center = Tri(car);
        car._Left = Kid(car);
        car._Right = Kid(car);
        // The wheels' joints carry the car: its own body stands for them.
        car._Wheels = new[] { car.rigidbody2D, car.rigidbody2D };
        Go();
        Action<Car.State> state = st => Assert.Equal(st, car._State);
        // With the finger at 0 the trigger leaves the car Up. With the finger at 1000 the same
        // trigger begins the downward trip and parents the dino to the car.
        Finger(0);
        Enter(car._Tri);
        state(Car.State.Up);
        Finger(1000);
        Enter(car._Tri);
        state(Car.State.UpToDownPre);
        Assert.Same(car.transform, D.transform.parent);
        // One second after the end trigger the car is moving: the dino has become a kinematic
        // trigger riding it, the wheel loop plays and the car's body is no longer kinematic.
        Enter(car._CarEndTri);
        Host.Run(1);
        state(Car.State.UpToDown);
        Assert.True(D.collider2D.isTrigger && D.rigidbody2D.isKinematic && On("wheel_loop"));
        Assert.False(car.rigidbody2D.isKinematic);
        // The left trigger and then the end trigger finish the trip in Down and stop the wheel
        // loop. A second later the dino is released and the car is kinematic again.
        Enter(car._Tri_Left);
        Enter(car._CarEndTri);
        state(Car.State.Down);
        Assert.False(On("wheel_loop"));
        Host.Run(1);
        Assert.Null(D.transform.parent);
        Assert.True(!D.collider2D.isTrigger && !D.rigidbody2D.isKinematic && car.rigidbody2D.isKinematic);
        // While the finger is still at 1000, neither trigger changes the Down state; only a finger
        // at 0 followed by the left trigger starts the return.
        Enter(car._Tri);
        Enter(car._Tri_Left);
        state(Car.State.Down);
        Finger(0);
        Enter(car._Tri_Left);
        state(Car.State.DownToUpPre);
        // The return takes DownToUpPre for one second and then DownToUp, and reaches Up within a
        // further 0.1 s. After another second the dino is unparented and can be dragged again.
        Host.Run(1);
        state(Car.State.DownToUp);
        Host.Run(0.1f);
        state(Car.State.Up);
        Host.Run(1);
        Assert.Null(D.transform.parent);
        Assert.True(D.GetComponent<UIDragObject>().enabled);
    }

    [Fact]
    public void BridgeOrder()
    {
        // _UpPos = 5 is the height the bridge reaches. It starts at 0, which the last assert
        // returns to.
        Level();
        var br = New<UpDownBridge>();
        br._Tri = Tri(br);
        br._UpTri = Tri(br);
        br._DownTri = Tri(br);
        br._UpDragTri = Tri(br);
        br._DownDragTri = Tri(br);
        br._UpPos = 5;
        Go();
        Action<UpDownBridge.State> state = st => Assert.Equal(st, br._State);
        // A stay with no finger input leaves the bridge Down. A finger-down alone does not start
        // it either; the change begins only on a stay after the finger is lifted and two seconds
        // have passed.
        Stay(br._Tri);
        state(UpDownBridge.State.Down);
        Finger(1000);
        Enter(br._Tri);
        Stay(br._Tri);
        state(UpDownBridge.State.Down);
        D.SendMessage("OnFingerUp", Up());
        Host.Run(2);
        Stay(br._Tri);
        state(UpDownBridge.State.Change);
        Assert.True(On("bridge_change"));
        Assert.False(D.GetComponent<UIDragObject>().enabled);
        // Halfway through the change, at 0.75 s, the bridge is between y = 2 and y = 3 on its way
        // from 0 to 5, and further triggers do not interrupt it.
        Host.Run(0.75f);
        Enter(br._Tri);
        Stay(br._Tri);
        Enter(br._DownTri);
        state(UpDownBridge.State.Change);
        Assert.InRange(br.transform.position.y, 2, 3);
        // After 1.5 s in all the bridge is Up at exactly y = 5 and hands drag control back. Only
        // once it is Up does the down trigger return it straight to 0.
        Host.Run(0.75f);
        state(UpDownBridge.State.Up);
        Assert.Equal(5, br.transform.position.y);
        Assert.True(D.GetComponent<UIDragObject>().enabled);
        Assert.Null(D.transform.parent);
        Stay(br._Tri);
        state(UpDownBridge.State.Up);
        Enter(br._DownTri);
        Assert.Equal(0, br.transform.position.y);
    }

    [Fact]
    public void Creatures()
    {
        Level();
        var water = New<BoxCollider2D>();
        water.tag = "Water";
        var path = New<iTweenPath>();
        path.pathName = "crab";
        // The crab's path has one node at x = 15. After one second of running the crab is near x =
        // 1.
        path.nodes.Add(new Vector3(15, 0, 0));
        var crab = New<Crab>(Anim, Box);
        crab._Tri = crab.gameObject;
        crab._PathName = "crab";
        var snake = New<Snake>(Anim, Box);
        var sq = New<Squirrel>(Sprite, Anim, Box);
        var sp = New<Spider>(Anim);
        sp._Tri = sp.gameObject;
        var mo = New<Mouse>(Anim);
        mo.m_Tri = mo.gameObject;
        var ch = New<Chameleon>(Anim);
        ch._Tri = ch.gameObject;
        var cr = New<Crocodile>();
        cr._Head = Kid(cr, Sprite, Anim);
        cr._Collider = Kid(cr, typeof(TweenRotation));
        cr._Range = Tri(cr);
        var ba = New<Balloon>(Sprite, Box);
        ba._ClickAnim = Kid(ba);
        ba._ClickAnim.SetActive(false);
        ba._Tail = Kid(ba);
        ba._Tri = Tri(ba);
        var df = New<Dragonfly>(Sprite);
        df.transform.position = new Vector3(50, 0, 0);
        var cb = New<Cabrite>(Sprite);
        var fl = New<Flower>(Anim, Box);
        var ef = New<EatFlower>(Anim);
        var fw = New<Firework>(Anim);
        fw.GetComponent<Animator>().enabled = false;
        var fr = New<Fruit>(typeof(HingeJoint2D), Box);
        var ball = New<Ball>(Sprite);
        var bone = New<E_1_Bone>();
        var home = New<Home>(Box);
        home._LockSprite = Kid(home);
        home._UnlockSprite = Kid(home);
        home._NextLevel = "E_2";
        Go();

        Enter(crab);
        Assert.True(Is(crab, "Appear"));
        crab.SendMessage("AE_Run");
        Assert.True(On("cartoon_accent"));
        Host.Run(1);
        float x = crab.transform.position.x;
        Assert.InRange(x, 0.9f, 1.1f);
        // Tapping hides the crab and silences its accent. When it reappears a second later it is
        // at the same x, so it did not move while hidden.
        Scenes.Tap(crab.gameObject);
        Assert.True(Is(crab, "Disappear") && !On("cartoon_accent"));
        Host.Run(1);
        Assert.True(Is(crab, "Appear") && crab.transform.position.x == x);

        // The snake starts walking after some frames; the loop waits at most 300 frames, then runs
        // one more before the assert.
        for (int i = 0; i < 300 && !Is(snake, "Walk"); i++)
            Host.Frame();
        Host.Frame();
        Assert.True(Is(snake, "Walk"));
        Scenes.Tap(snake.gameObject);
        x = snake.transform.position.x;
        Host.Run(0.5f);
        Assert.True(Is(snake, "Idle") && snake.transform.position.x == x);

        Scenes.Tap(sq.gameObject);
        Assert.True(Is(sq, "Get"));
        Host.Run(6);
        Assert.True(Is(sq, "Put"));

        foreach (Component c in new Component[] { sp, mo, ch })
        {
            Enter(c);
            Assert.True(Is(c, "Idle"));
        }
        Scenes.Tap(ef.gameObject);
        Scenes.Tap(fl.gameObject);
        Assert.True(Is(ef, "Idle") && Is(fl, "Idle") && On("coin_magic") && !fl.collider2D.enabled);

        Enter(cr._Range);
        Assert.True(Is(cr._Head.transform, "Open"));
        // Showing and then hiding the head's renderer is what closes the crocodile's jaw again.
        Host.SetVisible(cr._Head.GetComponent<SpriteRenderer>(), true);
        Host.SetVisible(cr._Head.GetComponent<SpriteRenderer>(), false);
        Assert.True(Is(cr._Head.transform, "Close"));

        Enter(ba._Tri);
        Assert.True(On("ballon_break") && ba._ClickAnim.activeSelf && !ba._Tail.activeSelf && !ba.renderer.enabled);

        // The dragonfly loop plays while both renderers are visible, and hiding the Cabrite alone
        // stops it.
        Host.SetVisible(df.renderer, true);
        Host.SetVisible(cb.renderer, true);
        Assert.True(On("dragonfly_loop"));
        Host.SetVisible(cb.renderer, false);
        Assert.False(On("dragonfly_loop"));
        Host.Run(1);
        Assert.False(ba);
        // After a second the dragonfly has left its start at x = 50 by more than 0.001 but less
        // than 15, and stays within 5 of y = 0.
        Assert.InRange(Mathf.Abs(df.transform.position.x - 50), 0.001f, 15);
        Assert.InRange(df.transform.position.y, -5, 5);

        Enter(fw);
        Assert.True(fw.GetComponent<Animator>().enabled && On("magic_cartoon"));
        Scenes.Tap(fr.gameObject);
        Assert.True(!fr.GetComponent<HingeJoint2D>().enabled && On("take_it"));
        // Falling into water plays water_down starting 0.5 s into the clip. A hit with speed (5,
        // 0) plays the ball sound at volume 0.5.
        Enter(fr, water);
        Assert.Equal(0.5f, Source("water_down").time);
        Host.SetVisible(ball.renderer, true);
        Hit(ball, null, new Vector2(5, 0));
        Assert.Equal(0.5f, Source("rubber_ball").volume);

        // Counts how many of five draws from seed 7 exceed 0.5. After reseeding, five bone hits
        // must start exactly that many wood_heavy_loop sources at time 1.5, so each hit must take
        // exactly one Random.value and play only when it is above 0.5.
        Random.InitState(7);
        int n = 0;
        for (int i = 0; i < 5; i++)
            n += Random.value > 0.5f ? 1 : 0;
        Random.InitState(7);
        for (int i = 0; i < 5; i++)
            Hit(bone);
        Assert.Equal(n, App.MgrAudio.GetComponentsInChildren<AudioSource>().Count(a => a.name == "wood_heavy_loop" && a.time == 1.5f));

        // The first tap unlocks the door, with full sprite scale after 0.5 s. The second tap
        // confirms, and 0.32 s later the _NextLevel scene, E_2, is loaded.
        Scenes.Tap(home.gameObject);
        Assert.True(On("button_press"));
        Host.Run(0.5f);
        Assert.Equal(Vector3.one, home._UnlockSprite.transform.localScale);
        Scenes.Tap(home.gameObject);
        Assert.True(On("button_confirm"));
        Host.Run(0.32f);
        Assert.Equal("E_2", Scene);
    }

    [Fact]
    public void LevelEnd()
    {
        Level();
        var egg = New<Destination>(Box);
        egg.tag = "Destination";
        // The destination stands at x = 6. The dino walks there in End state and reaches it within
        // 1.25 s, with its walking loop already stopped.
        egg.transform.position = new Vector3(6, 0, 0);
        var meet = Scenes.Make("Meet", egg.transform, Anim, typeof(Meet)).GetComponent<Meet>();
        meet.m_Mask = Kid(egg);
        meet.m_Mask.SetActive(false);
        var panel = Find<UIRoot>().GetComponent<UIPanel>();
        Go();
        Assert.False(meet.GetComponent<Animator>().enabled);
        D.SendMessage("OnTriggerStay2D", egg.collider2D);
        Assert.Equal(Dino.State.End, D._State);
        Host.Run(1.25f);
        Assert.Equal(6, D.transform.position.x, 3);
        Assert.True(meet.GetComponent<Animator>().enabled && D.gameObject.activeSelf);
        Assert.False(On("dino_walking_loop"));
        // A further 0.1 s after the Meet animator starts, the dino object is deactivated.
        Host.Run(0.1f);
        Assert.False(D.gameObject.activeSelf);
        // The Meet animation's last event.
        Assert.Equal(1, panel.alpha);
        // MeetEnd shows the mask and the level-complete sound and fades the UI panel from 1 to 0
        // within 0.3 s. The scene is still E_1 at 2.9 s and is Title by 3.0 s.
        meet.SendMessage("MeetEnd");
        Assert.True(meet.m_Mask.activeSelf && On("leavel_complete"));
        Host.Run(0.3f);
        Assert.Equal(0, panel.alpha);
        Host.Run(2.6f);
        Assert.Equal("E_1", Scene);
        Host.Run(0.1f);
        Assert.Equal("Title", Scene);
    }

    /// <summary>
    /// Builds a 10 × 4 water body with 20 edges. With nodes spread over x from -5 to 5, each edge
    /// spans 0.5, so x = 0 is node 10 and x = 5 is node 20.
    /// </summary>
    Water MakeWater(Water.Shape shape)
    {
        Level();
        var w = New<Water>(typeof(MeshFilter));
        w.m_Shape = shape;
        w.m_Size = new Vector2(10, 4);
        w.m_EdgeCount = 20;
        w.m_MaxVelocity = Vector2.one;
        w.CreateWater();
        return w;
    }

    [Theory]
    [InlineData(Water.Shape.Rectangle, -2, 2)]
    [InlineData(Water.Shape.BottomEllipse, 2, 2)]
    [InlineData(Water.Shape.TopEllipse, -2, -2)]
    public void WaterWorks(Water.Shape shape, float bottom, float top)
    {
        Water w = MakeWater(shape);
        var rock = New<Rigidbody2D>(Box);
        rock.velocity = new Vector2(0, -500);
        var fl = New<FloatingObject>(Body, Box);
        var pd = New<ParticleDepth>();
        pd.GetComponent<SpriteRenderer>().sortingOrder = 4;
        var wd = New<WaterParticleDepth>();
        wd.m_SortingLayer = "Splash";
        wd.m_OrderInLayer = 3;
        Go();
        ParticleSystemRenderer r = wd.particleSystem.renderer;
        // ParticleDepth copies its sprite's sorting order, 4, into its particles, while
        // WaterParticleDepth applies its own layer and order.
        Assert.Equal((4, "Splash", 3), (pd.particleSystem.renderer.sortingOrder, r.sortingLayerName, r.sortingOrder));
        Assert.Equal(bottom, w.m_Bottoms[0], 3);
        Assert.Equal(top, w.m_Tops[0], 3);
        Mesh mesh = w.GetComponent<MeshFilter>().mesh;
        // With 20 edges there are 21 surface nodes, each with a top and a bottom vertex: 42
        // vertices. Each edge is a quad of two triangles, giving 20 × 2 × 3 = 120 triangle
        // indices. There is one WaterDetector per edge.
        Assert.Equal((42, 120), (mesh.vertices.Length, mesh.triangles.Length));
        Assert.Equal(20, w.GetComponentsInChildren<WaterDetector>().Length);
        float v = w.m_Velocities[10] + w.m_Velocities[11];
        // A rock entering detector 10 splashes the two nodes at that edge's ends, 10 and 11, and
        // their summed velocity drops by 0.4.
        Enter(w.transform.GetChild(10), rock);
        Assert.Equal(v - 0.4f, w.m_Velocities[10] + w.m_Velocities[11], 3);
        // A second collider of the body leaves the water while the first stays in.
        BoxCollider2D second = fl.gameObject.AddComponent<BoxCollider2D>();
        Enter(w, fl);
        Send(w, "OnTriggerEnter2D", second);
        Send(w, "OnTriggerExit2D", second);
        // After the second collider leaves, the first keeps the body in water: within 0.5 s its
        // vertical speed is 0 and its horizontal speed is damped from 2 into [1, 1.8].
        fl.rigidbody2D.velocity = new Vector2(2, 0);
        Host.Run(0.5f);
        Assert.Equal(0, fl.rigidbody2D.velocity.y, 3);
        Assert.InRange(fl.rigidbody2D.velocity.x, 1, 1.8f);
    }

    [Fact]
    public void SplashOutsideSpan()
    {
        Water w = MakeWater(Water.Shape.Rectangle);
        var rock = New<Rigidbody2D>(Box);
        rock.velocity = new Vector2(0, -500);
        rock.gameObject.layer = LayerMask.NameToLayer("Water Ignore");
        Go();
        // Points 0.01 beyond either end of the 10-wide span change nothing, and a rock on the
        // "Water Ignore" layer does not splash either.
        w.Splash(-5.01f, -Vector2.one);
        w.Splash(5.01f, -Vector2.one);
        Enter(w.transform.GetChild(10), rock);
        Assert.All(w.m_Velocities, v => Assert.Equal(0, v));
        // The splash at x = 5 lands on node 20 and the one at x = 0 on node 10. The 0.2 s of
        // simulation then pulls node 8 below the surface height of 2.
        w.Splash(5, -Vector2.one);
        Assert.Equal(-0.6f, w.m_Velocities[20], 3);
        w.Splash(0, new Vector2(0, -2));
        Assert.Equal(-0.8f, w.m_Velocities[10], 3);
        Host.Run(0.2f);
        Assert.True(w.m_NodeYs[8] < 2);
    }

    [Theory]
    [InlineData(SpriteAnimation.LastFrameType.Null, true, "walk_1", false, true)]
    [InlineData(SpriteAnimation.LastFrameType.Null, false, "walk_2", false, false)]
    [InlineData(SpriteAnimation.LastFrameType.Empty, true, "walk_2", true, false)]
    [InlineData(SpriteAnimation.LastFrameType.FirstFrame, true, "walk_1", false, false)]
    public void LastFrame(SpriteAnimation.LastFrameType type, bool loop, string name, bool hidden, bool playing)
    {
        // The atlas lists walk_2 before walk_1, yet playback starts on walk_1, so frames are
        // ordered by name rather than by atlas order.
        var atlas = New<UIAtlas>();
        foreach (string n in new[] { "walk_2", "idle_1", "walk_1" })
            atlas.spriteList.Add(new UISpriteData { name = n });
        var sa = New<SpriteAnimation>(typeof(UISprite));
        sa.m_Prefix = "walk_";
        sa.m_DefaultDelta = 0.09f;
        sa.m_LastFrameType = type;
        sa.m_Loop = loop;
        UISprite sprite = sa.GetComponent<UISprite>();
        sprite.atlas = atlas;
        Go();
        Assert.Equal("walk_1", sprite.spriteName);
        Host.Run(0.08f);
        Assert.Equal("walk_2", sprite.spriteName);
        // At 0.18 s the two frames are used up. With Null, a looping animation returns to walk_1
        // and keeps playing, while a non-looping one stops on walk_2. Empty hides and stops on
        // walk_2, and FirstFrame stops on walk_1 even when it loops.
        Host.Run(0.1f);
        Assert.Equal((name, hidden, playing), (sprite.spriteName, sa.m_IsHide, sa.m_IsPlaying));
    }

    // Played backward it wraps from the first frame to the last; a prefix with more frames plays them all.
    [Fact]
    public void SpriteAnimationFrames()
    {
        var atlas = New<UIAtlas>();
        foreach (string n in new[] { "walk_1", "walk_2", "idle_1", "idle_2", "idle_3" })
            atlas.spriteList.Add(new UISpriteData { name = n });
        var sa = New<SpriteAnimation>(typeof(UISprite));
        sa.m_Prefix = "walk_";
        sa.m_AutoPlay = false;
        sa.m_DefaultDelta = 0.09f;
        UISprite sprite = sa.GetComponent<UISprite>();
        sprite.atlas = atlas;
        Go();
        // Playing backward starts on the last walk frame. After m_NamePrefix is set, Play() shows
        // the three idle frames forward.
        sa.Play(false);
        var seen = new List<string>();
        for (int i = 0; i < 4; i++, Host.Run(0.1f))
            seen.Add(sprite.spriteName);
        sa.m_NamePrefix = "idle_";
        sa.Play();
        for (int i = 0; i < 3; i++, Host.Run(0.1f))
            seen.Add(sprite.spriteName);
        Assert.Equal("walk_2 walk_1 walk_2 walk_1 idle_1 idle_2 idle_3", string.Join(" ", seen));
        Assert.DoesNotContain(Log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void Helpers()
    {
        Level();
        var cam = New<CameraFollow>(typeof(Camera));
        cam.m_MaxXAndY = new Vector2(5, 5);
        cam.m_MinXAndY = new Vector2(-5, -5);
        cam.m_Target = D.transform;
        var cloud = New<CloudMove>();
        cloud._MoveWidth = 10;
        cloud._MinSpeed = cloud._MaxSpeed = 1;
        // The cloud starts just inside the right edge of its 10-wide range. It wraps to x = -5
        // (and z = 0) on its first frame, then moves at speed 1 to -4 in a second.
        cloud.transform.position = new Vector3(4.99f, 2, 3);
        var shaded = New<ApplyCustomShader>(Sprite);
        var mat = new Material(new Shader { name = "Custom/Water" });
        shaded.renderer.sharedMaterials = new[] { mat };
        // The CSV header gives the languages English and Chinese; the popup lists both, selects
        // English, and setting its value switches Localization.language.
        Localization.LoadCSV("KEY,English,Chinese");
        var list = New<LanguageSelection>(typeof(UIPopupList)).GetComponent<UIPopupList>();
        Go();
        Assert.Equal(new Vector3(-5, 2, 0), cloud.transform.position);
        Assert.Same(Shader.Find("Custom/Water"), mat.shader);
        Assert.Equal("English,Chinese English", string.Join(",", list.items) + " " + list.value);
        list.value = "Chinese";
        Assert.Equal("Chinese", Localization.language);
        Host.Run(1);
        Assert.Equal(-4, cloud.transform.position.x, 3);
        D.transform.position = new Vector3(20, -20, 0);
        Host.Frame();
        // The main camera tracks the dino with a -10 z offset, while the CameraFollow camera is
        // clamped to its ±5 bounds on both axes.
        Assert.Equal(D.transform.position + new Vector3(0, 0, -10), Camera.main.transform.position);
        Assert.Equal(new Vector3(5, -5, 0), cam.transform.position);
        D.transform.position = new Vector3(-20, 20, 0);
        Host.Frame();
        Assert.Equal(new Vector3(-5, 5, 0), cam.transform.position);
    }

    [Theory]
    [InlineData(Ferr2D_LoopMode.Loop, 4, 0.05f)]
    [InlineData(Ferr2D_LoopMode.Once, 7, 0.3f)]
    [InlineData(Ferr2D_LoopMode.PingPong, 7, 0.35f)]
    public void LoopModes(Ferr2D_LoopMode mode, int frame, float after)
    {
        var anim = new Ferr2D_Animation("a") { loop = mode };
        anim.frames.Add(new Ferr2D_Frame { index = 4, duration = 0.1f });
        anim.frames.Add(new Ferr2D_Frame { index = 7, duration = 0.2f });
        // The two frames last 0.1 s and 0.2 s, 0.3 s in all; t = 0.25 is inside frame 7, so
        // UpdateTime reports false. At 0.35, Loop wraps t to 0.05 and shows frame 4, Once holds
        // frame 7 with t at 0.3, and PingPong shows 7 and leaves t at 0.35.
        anim.CalcMax();
        float t = 0.25f;
        Assert.False(anim.UpdateTime(ref t));
        Assert.Equal(7, anim.GetFrame(t));
        t = 0.35f;
        Assert.Equal(frame, anim.GetFrame(t));
        Assert.True(anim.UpdateTime(ref t));
        Assert.Equal(after, t, 4);
    }

    [Fact]
    public void SpineTimelines()
    {
        var sk = new Spine.Skeleton(new Spine.BoneData("a") { rotation = 10 }, new Spine.BoneData("b") { scaleX = 2 });
        Spine.Bone a = sk.bones.Items[0], b = sk.bones.Items[1];
        var rot = new Spine.RotateTimeline(2);
        rot.SetFrame(0, 0, 0);
        rot.SetFrame(1, 1, 90);
        var scale = new Spine.ScaleTimeline(2) { boneIndex = 1 };
        scale.SetFrame(0, 0, 1, 1);
        scale.SetFrame(1, 1, 3, 2);
        // At time 0.5 the keys interpolate to 45 degrees, which is added to bone a's setup
        // rotation of 10 to give 55. The scale (2, 1.5) is multiplied by b's setup scaleX of 2 to
        // give (4, 1.5).
        rot.Apply(sk, 0, 0.5f, null, 1);
        scale.Apply(sk, 0, 0.5f, null, 1);
        Assert.Equal(55, a.rotation, 3);
        Assert.Equal(4, b.scaleX, 3);
        Assert.Equal(1.5f, b.scaleY, 3);
        // With alpha 0.5 at time 0.25 the pose moves halfway from the current values toward the
        // target. The rotation target is 10 + 22.5 = 32.5, so 55 becomes 43.75. For scaleX the
        // target is 1.5 × 2 = 3, so 4 becomes 3.5; for scaleY the target is 1.25, so 1.5 becomes
        // 1.375.
        rot.Apply(sk, 0, 0.25f, null, 0.5f);
        scale.Apply(sk, 0, 0.25f, null, 0.5f);
        Assert.Equal(43.75f, a.rotation, 3);
        Assert.Equal(3.5f, b.scaleX, 3);
        Assert.Equal(1.375f, b.scaleY, 3);
    }

    [Fact]
    public void SpineOutsideKeys()
    {
        var sk = new Spine.Skeleton(new Spine.BoneData("a"));
        Spine.Bone a = sk.bones.Items[0];
        var rot = new Spine.RotateTimeline(2);
        rot.SetFrame(0, 0.5f, 100);
        rot.SetFrame(1, 1, -170);
        var scale = new Spine.ScaleTimeline(2);
        scale.SetFrame(0, 0.5f, 3, 3);
        scale.SetFrame(1, 1, 1.5f, 2);
        a.rotation = 170;
        // Before the first key, at 0.5, both timelines leave the bone unchanged.
        rot.Apply(sk, 0, 0.2f, null, 1);
        scale.Apply(sk, 0, 0.2f, null, 1);
        Assert.Equal(170, a.rotation);
        Assert.Equal(1, a.scaleX);
        // Past the last key, rotation moves by the difference from the current value wrapped into
        // ±180 degrees. From 170 toward -170 the difference is -340, which wraps to +20, giving
        // 190. From -360 the difference is 190, which wraps to -170, giving -530. Scale takes the
        // last key, (1.5, 2).
        rot.Apply(sk, 0, 2, null, 1);
        scale.Apply(sk, 0, 2, null, 1);
        Assert.Equal(190, a.rotation, 3);
        a.rotation = -360;
        rot.Apply(sk, 0, 2, null, 1);
        Assert.Equal(-530, a.rotation, 3);
        Assert.Equal(1.5f, a.scaleX, 3);
        Assert.Equal(2, a.scaleY, 3);
    }
}
