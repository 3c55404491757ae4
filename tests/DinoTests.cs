/*
 * Drives the dino of level E_1 through fingers, drags, ground contacts, food, stones and the cake
 * oven, and checks its state, velocity, facing and which sounds play. Every test calls Level
 * first, because each helper reads the dino field that Level fills. Helpers build objects with
 * Scenes.Make and call Scenes.Wake. Input is faked by sending the messages that the touch and
 * physics code would deliver: finger down and up, drag start and end, collisions and triggers.
 * Sounds are checked through the AudioSource objects under App.MgrAudio, found by the name of the
 * object that holds each one.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using S = Dino.State;

public class DinoTests : World
{
    /// <summary>
    /// Set by Level. Finger, Until and the other helpers dereference it, so a test that skips Level
    /// fails with a null reference.
    /// </summary>
    Dino D;

    // The dino stands on ground: gravity off on its body, as the ground would hold it.
    void Level()
    {
        Boot("E_1");
        D = Find<Dino>();
        D.rigidbody2D.gravityScale = 0;
        Host.Frame();
    }

    // A finger dx pixels right of the dino, as FingerGestures and NGUI's touch report it.
    void Finger(float dx)
    {
        // The dino's screen point shifted dx pixels along x. Storing it in a Vector2 drops the
        // depth. If the camera keeps the stub's default size of 5 on the 1024 by 768 screen, one
        // pixel is 10 × 1.333 / 1024 ≈ 0.013 units, so 300 px is about 3.9 units.
        Vector2 p = Camera.main.WorldToScreenPoint(D.transform.position) + new Vector3(dx, 0);
        UICamera.currentTouch.pos = p;
        // The same point goes to UICamera.currentTouch and to the gesture event, so either input
        // path sees one spot. The finger's Index stays 0, which is the index that Up(0) in Walk
        // releases.
        D.SendMessage("OnFingerDown", new FingerDownEvent { Finger = new FingerGestures.Finger { Position = p } });
    }

    void Up(int i)
    {
        // Only the index is set. Walk relies on index 1 never having been pressed.
        D.SendMessage("OnFingerUp", new FingerUpEvent { Finger = new FingerGestures.Finger { Index = i } });
    }

    // The dino meets ground: Land and Stone as collisions, Soil and Water as triggers.
    void On(string tag)
    {
        var g = Scenes.Make(tag, null, typeof(BoxCollider2D));
        g.tag = tag;
        g.transform.position = new Vector3(0, -50);
        Scenes.Wake();
        var c = g.GetComponent<Collider2D>();
        if (tag == "Land" || tag == "Stone")
            D.SendMessage("OnCollisionEnter2D", new Collision2D(c));
        else
            D.SendMessage("OnTriggerEnter2D", c);
    }

    // Food hung still (gravity off) on a tree at x.
    GameObject Put(Type t, float x)
    {
        // Only ShengDan gets a ShengDanShu on its tree. For other types the tree is a bare parent.
        // The food is its child, placed at (x, 0) in world space.
        var tree = Scenes.Make("Tree", null, t == typeof(ShengDan) ? new[] { typeof(ShengDanShu) } : new Type[0]);
        var f = Scenes.Make(t.Name, tree.transform, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(Animator), t);
        f.transform.position = new Vector3(x, 0);
        f.rigidbody2D.gravityScale = 0;
        Scenes.Wake();
        Host.Frame();
        return f;
    }

    // A prefab: under an inactive holder, an asset out of play.
    static GameObject Prefab(params Type[] t)
    {
        var h = new GameObject("Prefabs");
        h.SetActive(false);
        return Scenes.Make("Prefab", h.transform, new[] { typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(Animator) }.Concat(t).ToArray());
    }

    static AudioSource[] Src(string n)
    {
        // One source per played clip, matched by its object's name. So two plays of "hit" show as
        // two sources, and Plays counts only those still playing.
        return App.MgrAudio.GetComponentsInChildren<AudioSource>().Where(a => a.gameObject.name == n).ToArray();
    }

    static int Plays(string n)
    {
        return Src(n).Count(a => a.isPlaying);
    }

    void Until(S s)
    {
        // Steps frames until the state is reached. The cap of 500 frames makes a state that never
        // comes fail the assertion instead of hanging the test.
        for (int i = 0; i < 500 && D._State != s; i++)
            Host.Frame();
        Assert.Equal(s, D._State);
    }

    [Fact]
    public void Sound()
    {
        Level();
        var a = Scenes.Make("Head", null, typeof(SpriteRenderer), typeof(Animator), typeof(AE_Audio), typeof(E_2_DinoHead));
        var tree = Scenes.Make("Tree", null, typeof(E_2_Tree));
        Scenes.Wake();
        Host.Frame();
        // While the head's renderer is not visible, AE_PlayAudio and AE_Dino stay silent, but
        // AE_DefaultPlayAudio still plays its clip.
        a.SendMessage("AE_PlayAudio", "roar");
        a.SendMessage("AE_Dino");
        a.SendMessage("AE_DefaultPlayAudio", "step");
        Assert.Equal(0, Plays("roar") + Plays("big_dinosaur"));
        Assert.Equal(1, Plays("step"));
        // Once visible, two roars still leave one playing source, and big_dinosaur plays once.
        // Mult and DefaultMult each add a "hit" source, and AE_PlayRandomAudio plays exactly one
        // of the space-separated names.
        Host.SetVisible(a.GetComponent<SpriteRenderer>(), true);
        a.SendMessage("AE_PlayAudio", "roar");
        a.SendMessage("AE_PlayAudio", "roar");
        a.SendMessage("AE_Dino");
        a.SendMessage("AE_MultPlayAudio", "hit");
        a.SendMessage("AE_DefaultMultPlayAudio", "hit");
        a.SendMessage("AE_PlayLoopAudio", "wind");
        a.SendMessage("AE_PlayRandomAudio", "x y");
        Assert.Equal(1, Plays("roar"));
        Assert.Equal(1, Plays("big_dinosaur"));
        Assert.Equal(2, Plays("hit"));
        Assert.Equal(1, Plays("x") + Plays("y"));
        Assert.True(Src("wind").Single().loop);
        a.SendMessage("AE_StopAudio", "hit");
        Assert.Equal(0, Plays("hit"));
        // A collision reaching the tree starts wood_rotate. After Host.Run(2) no source of that
        // name may remain, so the finished one-shot must remove its object.
        tree.SendMessage("OnCollisionEnter2D", new Collision2D(D.collider2D));
        Assert.Equal(1, Plays("wood_rotate"));
        Host.Run(2);
        Assert.Empty(Src("wood_rotate"));
    }

    /// <summary>
    /// Right then left flips the facing to a negative localScale.x and the sign of the velocity.
    /// Releasing index 0 starts FadeToStop. A new finger during the fade resumes Walk at once.
    /// After the fade the dino stops and its walk loop falls silent, and after Host.Run(7) more it
    /// shows one of Idle1 to Idle4.
    /// </summary>
    [Fact]
    public void Walk()
    {
        Level();
        Finger(300);
        Host.Run(1);
        Assert.Equal(S.Walk, D._State);
        Assert.Equal(5, D.rigidbody2D.velocity.x, 3);
        Assert.Equal(1, Plays("dino_walking_loop"));
        Finger(-300);
        Host.Frame();
        Assert.True(D.transform.localScale.x < 0);
        Assert.Equal(-5, D.rigidbody2D.velocity.x, 3);
        Up(1);
        Assert.Equal(S.Walk, D._State);
        Up(0);
        Assert.Equal(S.FadeToStop, D._State);
        // Asserted with no frame in between: a press during the fade resumes the walk immediately.
        Finger(300);
        Assert.Equal(S.Walk, D._State);
        Up(0);
        Host.Run(2);
        Assert.Equal(S.Stop, D._State);
        Assert.Equal(0, D.rigidbody2D.velocity.x);
        Assert.Equal(0, Plays("dino_walking_loop"));
        Host.Run(7);
        var anim = D.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
        Assert.Contains(new[] { 1, 2, 3, 4 }, i => anim.IsName("Idle" + i));
    }

    /// <summary>
    /// An object 4 units right of the dino, near where the 300 px finger lands, blocks the walk
    /// when tagged Dino, Prop or UI. The null row leaves it Untagged and locks MS_Exp instead.
    /// Every row must leave the dino in Stop.
    /// </summary>
    [Theory]
    [InlineData("Dino")]
    [InlineData("Prop")]
    [InlineData("UI")]
    [InlineData(null)]
    public void FingerIgnored(string tag)
    {
        Level();
        var o = Scenes.Make("Under", null, typeof(BoxCollider2D));
        o.tag = tag ?? "Untagged";
        o.transform.position = D.transform.position + new Vector3(4, 0);
        Scenes.Wake();
        if (tag == null)
            Find<MS_Exp>().Lock();
        Finger(300);
        Assert.Equal(S.Stop, D._State);
    }

    /// <summary>
    /// Each row starts on one ground, drags the dino and drops it onto another. Touching the new
    /// ground must stop it with that ground's walk state. Every row except Water to Stone also
    /// expects a sound.
    /// </summary>
    [Theory]
    [InlineData("Soil", "Land", "dino_down", Dino.WalkState.WalkFast)]
    [InlineData("Land", "Soil", "water_dirty", Dino.WalkState.WalkSlow)]
    [InlineData("Land", "Water", "water_splash_loop2", Dino.WalkState.Swim)]
    [InlineData("Water", "Stone", null, Dino.WalkState.WalkFast)]
    public void DragAndLand(string from, string to, string sound, Dino.WalkState ground)
    {
        Level();
        On(from);
        // Gravity is restored before the drag, so it is the holding, not zero gravity, that keeps
        // y exactly unchanged during Host.Run(0.3f).
        D.rigidbody2D.gravityScale = 1;
        D.SendMessage("OnDragStart");
        Assert.Equal(S.Drag, D._State);
        float y = D.transform.position.y;
        Host.Run(0.3f);
        Assert.Equal(y, D.transform.position.y);
        D.SendMessage("OnDragEnd");
        Assert.Equal(S.FallDown, D._State);
        Assert.Equal(1, D.rigidbody2D.gravityScale);
        Host.Run(0.3f);
        // After release the dino must fall more than 0.3 units in Host.Run(0.3f).
        Assert.True(D.transform.position.y < y - 0.3f);
        On(to);
        Assert.Equal(S.Stop, D._State);
        Assert.Equal(ground, D._WalkState);
        if (sound != null)
            Assert.True(Plays(sound) > 0);
    }

    /// <summary>
    /// A tap on food at x = 2 starts AutoWalk. The dino eats standing 3 to 4 units left of it,
    /// facing right. At Host.Run(0.48f) the food still exists and sits within 0.3 of the mouth;
    /// 0.04 later it is gone.
    /// </summary>
    [Fact]
    public void TapFoodEats()
    {
        Level();
        var f = Put(typeof(Food), 2);
        Scenes.Tap(f);
        Assert.Equal(S.AutoWalk, D._State);
        Until(S.Eat);
        Assert.InRange(D.transform.position.x, -2, -1);
        Assert.True(D.transform.localScale.x > 0);
        Host.Run(0.48f);
        Assert.True(f && Vector3.Distance(f.transform.position, D._MouthCenter.position) < 0.3f);
        Host.Run(0.04f);
        Assert.False(f);
    }

    // NGUI's drags: the touch presses the food and moves from it to the dino's mouth.
    void Feed(GameObject f)
    {
        UICamera.lastWorldPosition = f.transform.position;
        UICamera.Notify(f, "OnPress", true);
        // The touch first sits on the food, then moves to the mouth, with an OnDrag after each
        // move. The drag delta is zero, so only currentTouch.pos carries the movement.
        foreach (var p in new[] { f.transform.position, D._MousePos.position })
        {
            UICamera.currentTouch.pos = Camera.main.WorldToScreenPoint(p);
            f.SendMessage("OnDrag", Vector2.zero);
        }
    }

    /// <summary>
    /// Food dragged to the mouth starts Eat with no walk at all, and is gone within
    /// Host.Run(0.42f).
    /// </summary>
    [Fact]
    public void DragToMouth()
    {
        Level();
        var f = Put(typeof(Food), 3);
        Feed(f);
        Assert.Equal(S.Eat, D._State);
        Host.Run(0.42f);
        Assert.False(f);
    }

    // Control is taken mid-drag (the purchase view opens): the dino drops.
    [Fact]
    public void LockWhileDragged()
    {
        Level();
        D.SendMessage("OnDragStart");
        Find<MS_Exp>().Lock();
        Assert.Equal(S.FallDown, D._State);
        // The interrupted drag drops the dino with full gravity, as a normal release does in
        // DragAndLand.
        Assert.Equal(1, D.rigidbody2D.gravityScale);
    }

    // Dragged over soil and dropped onto the tortoise before it ever walked: it hops aboard.
    [Fact]
    public void DropOnTortoise()
    {
        Level();
        var tt = Scenes.Make("Tortoise", null, typeof(Animator), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Tortoise));
        tt.tag = "Tortoise";
        tt.rigidbody2D.gravityScale = 0;
        tt.transform.position = D.transform.position + new Vector3(1, 0);
        // A child named Seat is added. The assertion below still expects the dino parented to the
        // tortoise's own transform.
        Scenes.Make("Seat", tt.transform);
        Scenes.Wake();
        D.SendMessage("OnDragStart");
        On("Soil");
        D.SendMessage("OnDragEnd");
        D.SendMessage("OnCollisionEnter2D", new Collision2D(tt.collider2D));
        Host.Run(1);
        Assert.Same(tt.transform, D.transform.parent);
        Assert.Equal(Tortoise.State.WalkIdle, tt.GetComponent<Tortoise>()._State);
    }

    /// <summary>
    /// A stone at x = 12 with one kinematic piece, a big-stone sprite and a hatch prefab of the
    /// row's type. A tap makes the dino jump from x 4.5 to 5.5, facing right. The jump event plus
    /// the trigger must break the stone: the hatch appears at x 12 moving up, the piece turns
    /// dynamic, and the stone is gone by Host.Run(1.7f).
    /// </summary>
    [Theory]
    [InlineData(Stones.Type.Food, typeof(Food))]
    [InlineData(Stones.Type.LittleDino, typeof(LittleDino))]
    [InlineData(Stones.Type.WeiboDino, typeof(WeiboDino))]
    public void StoneBreaks(Stones.Type type, Type hatch)
    {
        Level();
        var s = Scenes.Make("Stone", null, typeof(TweenScale), typeof(BoxCollider2D), typeof(Stones));
        var st = s.GetComponent<Stones>();
        var piece = Scenes.Make("Piece", s.transform, typeof(Rigidbody2D), typeof(BoxCollider2D));
        piece.rigidbody2D.isKinematic = true;
        st._Type = type;
        st._Stones = new[] { piece };
        st._BigStone = Scenes.Make("Big", s.transform, typeof(SpriteRenderer)).transform;
        st._FoodPrefabs = new[] { Prefab(hatch) };
        // One prefab fills all three slots, so whichever slot the stone type picks, the hatched
        // object carries the row's component.
        st._LittleDinoPrefab = st._WeiboDinoPrefab = st._FoodPrefabs[0];
        s.transform.position = new Vector3(12, 0);
        Scenes.Wake();
        Host.Frame();
        Scenes.Tap(s);
        Until(S.Jump);
        Assert.InRange(D.transform.position.x, 4.5f, 5.5f);
        Assert.True(D.transform.localScale.x > 0);
        // The jump's animation event, then the dino lands on the stone's trigger.
        D.SendMessage("AE_JumpFly");
        s.SendMessage("OnTriggerEnter2D", D.collider2D);
        var h = (Component)UnityEngine.Object.FindObjectOfType(hatch);
        Assert.Equal(12, h.transform.position.x);
        Assert.True(h.GetComponent<Rigidbody2D>().velocity.y > 0);
        Assert.False(piece.rigidbody2D.isKinematic);
        Host.Run(1.7f);
        Assert.False(s);
        // Food ends the test here. A LittleDino must be tapped first, while a WeiboDino needs no
        // tap. Either way the dino must reach Scare between x 16.5 and 17.5 while Is reports Open
        // for the hatch.
        if (hatch == typeof(Food))
            return;
        if (hatch == typeof(LittleDino))
            Scenes.Tap(h.gameObject);
        Until(S.Scare);
        Assert.InRange(D.transform.position.x, 16.5f, 17.5f);
        Assert.True(Is(h.transform, "Open"));
    }

    /// <summary>
    /// With the state forced busy, a finger leaves it unchanged and a direct set to FadeToStop is
    /// refused. A tap on a LittleDino then starts AutoWalk only from Drag, FallDown and Scare; Eat
    /// and Jump keep their state.
    /// </summary>
    [Theory]
    [InlineData(S.Eat, false)]
    [InlineData(S.Jump, false)]
    [InlineData(S.Drag, true)]
    [InlineData(S.FallDown, true)]
    [InlineData(S.Scare, true)]
    public void BusyStates(S s, bool walks)
    {
        Level();
        var little = Put(typeof(LittleDino), 8);
        D._State = s;
        Finger(300);
        Assert.Equal(s, D._State);
        // A write to _State, not a frame: the assertion after it checks that the setter ignored
        // FadeToStop.
        D._State = S.FadeToStop;
        Assert.Equal(s, D._State);
        Scenes.Tap(little);
        Assert.Equal(walks ? S.AutoWalk : s, D._State);
    }

    /// <summary>
    /// Walking from one ground onto another must take the new ground's speed (5 on Land, 2.5 on
    /// Soil, 2 on Water), start its sound and silence the previous ground's loop.
    /// </summary>
    [Theory]
    [InlineData("Soil", "Land", 5f, "dino_walking_loop", "water_splash_loop")]
    [InlineData("Land", "Soil", 2.5f, "water_dirty", "dino_walking_loop")]
    [InlineData("Land", "Water", 2f, "into_water", "dino_walking_loop")]
    public void Ground(string from, string to, float speed, string sound, string stopped)
    {
        Level();
        On(from);
        Finger(300);
        On(to);
        Host.Run(0.6f);
        Assert.Equal(speed, D.rigidbody2D.velocity.x, 3);
        Assert.True(Plays(sound) > 0);
        Assert.Equal(0, Plays(stopped));
    }

    /// <summary>
    /// Food taps are taken in Walk and FadeToStop. In Eat, and for GuanMu in Jump and Drag, the tap
    /// is ignored until AE_ResetState, after which a second tap starts AutoWalk.
    /// </summary>
    [Theory]
    [InlineData(typeof(Food), S.Walk, true)]
    [InlineData(typeof(Food), S.FadeToStop, true)]
    [InlineData(typeof(Food), S.Eat, false)]
    [InlineData(typeof(GuanMu), S.Jump, false)]
    [InlineData(typeof(GuanMu), S.Drag, false)]
    public void FoodOnlyWhileFree(Type t, S s, bool free)
    {
        Level();
        var f = Put(t, 8);
        // Walk first, so the FadeToStop row is reached from a walk.
        D._State = S.Walk;
        D._State = s;
        Scenes.Tap(f);
        if (!free)
        {
            Assert.Equal(s, D._State);
            D.SendMessage("AE_ResetState");
            Scenes.Tap(f);
        }
        Assert.Equal(S.AutoWalk, D._State);
    }

    /// <summary>
    /// Hanging Apple or ShengDan at x = 14, tapped while the dino walks. A click after
    /// Host.Run(1.9f) still leaves it walking, one after 0.1 more starts AutoWalk, and the food is
    /// gone after Host.Run(5).
    /// </summary>
    [Theory]
    [InlineData(typeof(Apple))]
    [InlineData(typeof(ShengDan))]
    public void HangingFoodWaits(Type t)
    {
        Level();
        var f = Put(t, 14);
        Finger(300);
        Scenes.Tap(f);
        Host.Run(1.9f);
        UICamera.Notify(f, "OnClick", null);
        Assert.Equal(S.Walk, D._State);
        Host.Run(0.1f);
        UICamera.Notify(f, "OnClick", null);
        Assert.Equal(S.AutoWalk, D._State);
        Host.Run(5);
        Assert.False(f);
    }

    /// <summary>
    /// Food at x = 20, tapped while the dino already walks right, must still be reached and eaten
    /// within Host.Run(5).
    /// </summary>
    [Fact]
    public void WalkingDinoReachesFood()
    {
        Level();
        var f = Put(typeof(Food), 20);
        Finger(300);
        Host.Run(0.3f);
        Scenes.Tap(f);
        Host.Run(5);
        Assert.False(f);
    }

    /// <summary>
    /// Wires the oven's button, food root and prefab by hand at x = 6. The prefab is made without a
    /// Food type in its list.
    /// </summary>
    GameObject Oven()
    {
        var g = Scenes.Make("DanGao", null, typeof(DanGao));
        var dg = g.GetComponent<DanGao>();
        dg._Play = Scenes.Make("Play", g.transform, typeof(TweenScale), typeof(BoxCollider2D));
        dg._FoodRoot = Scenes.Make("Root", g.transform);
        dg._FoodPrefabs = new[] { Prefab() };
        g.transform.position = new Vector3(6, 0);
        Scenes.Wake();
        Host.Frame();
        return g;
    }

    /// <summary>
    /// Two quick taps give one cake. After Host.Run(1) a third tap sends the dino to eat it. Once
    /// it is eaten and AE_ResetState frees the dino, an immediate tap bakes nothing, but a tap
    /// after Host.Run(3) bakes one again.
    /// </summary>
    [Fact]
    public void CakeBakedSentReArmed()
    {
        Level();
        var g = Oven();
        var play = g.GetComponent<DanGao>()._Play;
        Scenes.Tap(play);
        Scenes.Tap(play);
        var cake = g.GetComponentInChildren<Food>().gameObject;
        Assert.Single(g.GetComponentsInChildren<Food>());
        Host.Run(1);
        Scenes.Tap(play);
        Until(S.Eat);
        Host.Run(0.6f);
        Assert.False(cake);
        D.SendMessage("AE_ResetState");
        Scenes.Tap(play);
        Assert.Empty(g.GetComponentsInChildren<Food>());
        Host.Run(3);
        Scenes.Tap(play);
        Assert.Single(g.GetComponentsInChildren<Food>());
    }

    // The first cake is dragged into the mouth before the button's second is up: it bakes again.
    [Fact]
    public void CakeEatenAtOnce()
    {
        Level();
        var g = Oven();
        var play = g.GetComponent<DanGao>()._Play;
        Scenes.Tap(play);
        Feed(g.GetComponentInChildren<Food>().gameObject);
        Host.Run(1);
        // No line in Log from that second may start with "Exception".
        Assert.DoesNotContain(Log, l => l.StartsWith("Exception"));
        Scenes.Tap(play);
        Assert.Single(g.GetComponentsInChildren<Food>());
    }

    /// <summary>
    /// Nine cakes are baked one at a time and each is dropped with OnDragEnd. Only eight may
    /// remain, so the first must be destroyed by Host.Run(0.3f).
    /// </summary>
    [Fact]
    public void CakeCap()
    {
        Level();
        var g = Oven();
        var play = g.GetComponent<DanGao>()._Play;
        GameObject first = null;
        for (int i = 0; i < 9; i++)
        {
            Scenes.Tap(play);
            Host.Run(1);
            var cake = g.GetComponentsInChildren<Food>().Last().gameObject;
            // Only the first bake's cake is kept. Each later cake is taken as the last Food child
            // after its bake.
            first = first ?? cake;
            cake.SendMessage("OnDragEnd");
        }
        Host.Run(0.3f);
        Assert.False(first);
        Assert.Equal(8, g.GetComponentsInChildren<Food>().Length);
    }
}
