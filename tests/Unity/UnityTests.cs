using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using UnityEngine;
using WeltaVan;
using Xunit;

namespace Tests.Unity
{
    /// <summary>009 running on the engine stand-in; the host side is Engine.Frame and the Input/Physics feeds.</summary>
    public class UnityTests : IDisposable
    {
        public UnityTests()
        {
            // Runs VelrotoObject's static constructor up front, so its setup is done whatever the
            // test touches first.
            RuntimeHelpers.RunClassConstructor(typeof(VelrotoObject).TypeHandle);
            Engine.Errors.Clear();
        }

        public void Dispose() => Assert.Empty(Engine.Errors);

        /// <summary>
        /// Counts its Update calls, one a frame.
        /// </summary>
        class Counter : VelrotoObject { public int Updates; public override void Update() => Updates++; }

        /// <summary>
        /// Static, so Started counts Start calls over the whole run.
        /// </summary>
        class SceneScript : MonoBehaviour { public static int Started; void Start() => Started++; }

        /// <summary>
        /// One frame with the button set to down, then one with it set to not up: (true, true)
        /// presses and releases, (true, false) presses and holds, (false, true) releases.
        /// </summary>
        static void Click(bool down, bool up)
        {
            Input.SetMouseButton(0, down);
            Engine.Frame();
            Input.SetMouseButton(0, !up);
            Engine.Frame();
        }

        [Fact]
        public void Job1_VelrotoObjectIsParentedUpdatedAndDestroyed()
        {
            var parent = new VelrotoObject();
            var obj = new Counter();
            // Makes obj's transform a child of parent's.
            obj.Parent(parent);
            Assert.Same(parent.gameObject.transform, obj.gameObject.transform.parent);
            Engine.RunFrames(3);
            Assert.Equal(3, obj.Updates);
            var fired = false;
            obj.PreDestroy = () => fired = true;
            // Destroying the parent takes the child too, after a frame, and runs the child's
            // PreDestroy first.
            parent.Destroy();
            Engine.Frame();
            Assert.True(fired);
            Assert.True(obj.gameObject == null);
        }

        [Fact]
        public async Task Job2_MainThreadRunsNextFrameAndCoroutinesKeepTime()
        {
            int thread = 0, forever = 0;
            var delayed = false;
            await Task.Run(() => MainThread.Execute(() => thread = Environment.CurrentManagedThreadId));
            // A call from another thread is queued, so it hasn't run yet when the task completes.
            Assert.Equal(0, thread);
            Engine.Frame();
            // The next frame runs it on the test's thread.
            Assert.Equal(Environment.CurrentManagedThreadId, thread);
            VelrotoObject.Delayed(0.5f, () => delayed = true);
            var owner = new GameObject("Forever");
            owner.DoForever(() => forever++);
            Engine.RunFrames(4, 0.1f);
            // Four frames of 0.1 seconds give 0.4, short of the 0.5 delay; two more reach 0.6 and
            // fire it.
            Assert.False(delayed);
            Assert.Equal(5, forever);
            Engine.RunFrames(2, 0.1f);
            Assert.True(delayed);
            owner.Destroy();
            Engine.Frame();
        }

        [Fact]
        public void Job3_LevelSwapKeepsOnlyPersistentObjects()
        {
            Engine.AddScene("Job3", typeof(SceneScript));
            var gone = new GameObject("Gone");
            var kept = new GameObject("Kept");
            UnityEngine.Object.DontDestroyOnLoad(kept);
            var runtime = new VelrotoObject();
            var loaded = false;
            GlobalCallbacks.OnLevelWasLoaded(() => loaded = true);
            var op = Level.Swap("Job3");
            // A second swap while one is loading returns null.
            Assert.Null(Level.Swap("Job3"));
            Engine.RunFrames(2);
            Assert.True(op.isDone && loaded);
            // Plain objects and VelrotoObjects go with the old level; only the one marked
            // DontDestroyOnLoad stays.
            Assert.True(gone == null && runtime.gameObject == null);
            Assert.False(kept == null);
            Assert.Equal(1, SceneScript.Started);
        }

        [Fact]
        public void Job4_AnimateMovesLocalPositionToItsEnd()
        {
            var t = new GameObject("Mover").transform;
            t.Animate("localPosition", new Vector3(4, 2, 0), 1f);
            Engine.RunFrames(2, 0.25f);
            // Two quarter-second frames of a one-second animation reach halfway: x is 2 of 4, to
            // three decimals.
            Assert.Equal(2f, t.localPosition.x, 3);
            Engine.RunFrames(2, 0.25f);
            // At one second the position is exactly the end.
            Assert.Equal(new Vector3(4, 2, 0), t.localPosition);
        }

        [Fact]
        public void Job5_LoaderTriesTemplatesBeforePlaceholders()
        {
            var source = new GameObject("Job5");
            var template = new GameObject("Piece");
            template.transform.parent = source.transform;
            Instances.AddChildren(source);
            // AddChildren registers source's children, so "Job5/Piece" loads the template itself.
            Assert.Same(template, Loader.Load<GameObject>("Job5/Piece"));
            var texture = Loader.Load<Texture2D>("Job5/Piece");
            // No texture template exists, so the loader falls back to the Placeholder resource
            // path.
            Assert.Same(Resources.Load("Placeholder/Job5/Piece", typeof(Texture2D)), texture);
            // A second load returns the same texture.
            Assert.Same(texture, Loader.Load<Texture2D>("Job5/Piece"));
        }

        [Fact]
        public void Job6_ClickOnButtonUnderPointerCallsItsAction()
        {
            var gui = new GameObject("GUICamera", typeof(GUIManager));
            // A mask of -1 takes every layer; Physics.UnderPointer picks the object the fixed
            // pointer hits.
            gui.GetComponent<GUIManager>().Mask = -1;
            GUIManager.SetInputFunction(() => new Vector2(5, 5));
            int clicks = 0, other = 0;
            var button = new Button(new Bounds(Vector3.zero, Vector3.one), () => clicks++);
            var second = new Button(new Bounds(Vector3.zero, Vector3.one), () => other++);
            Physics.UnderPointer = button.gameObject;
            Click(true, true);
            Assert.Equal(1, clicks);
            // Pressed on one and let go over the other: a drop, not a click.
            Click(true, false);
            Physics.UnderPointer = second.gameObject;
            Click(true, true);
            // Neither count moves: the press began over the first button and was still held.
            Assert.Equal((1, 0), (clicks, other));
            gui.Destroy();
            Engine.Frame();
        }

        [Fact]
        public void Job7_TypedTextTakesInputStringIntoTheTextMesh()
        {
            var go = new GameObject("Field");
            go.AddComponent<TextMeshX>();
            var field = go.AddComponent<TypedText>();
            string selected = null;
            field.Selected.AddObserver(s => selected = s);
            // The first backspace has nothing to delete, the second removes b, and the return
            // selects "ac".
            Input.Type("\bab\bc\r");
            Engine.Frame();
            Assert.Equal("ac", selected);
            // The TextMesh gets the typed text inside a colour tag whose alpha is zero.
            Assert.Equal("<color=#00000000>ac</color>", go.GetComponent<TextMesh>().text);
            go.Destroy();
        }

        [Fact]
        public void HeldButtonRepeatsEachIntervalAndTimerFollowsItsParentClock()
        {
            var go = new GameObject("Held");
            var handler = go.AddComponent<ButtonHandler>();
            var repeats = 0;
            handler.GetButton = () => true;
            handler.MinRepeatInterval = 0.25f;
            handler.OnRepeat = () => repeats++;
            var parent = go.AddComponent<Timer>();
            var child = go.AddComponent<Timer>();
            parent.Paused = true;
            child.Parent = parent;
            // Six frames of 0.1 seconds hold the button 0.6 seconds, giving repeats at 0.25 and
            // 0.5.
            Engine.RunFrames(6, 0.1f);
            Assert.Equal(2, repeats);
            // The parent is paused, so the child timer adds no time.
            Assert.Equal(0f, child.TotalTime);
            go.Destroy(true);
        }

        [Fact]
        public void DragOntoAnotherReceiverGivesItOnDropTarget()
        {
            var gui = new GameObject("GUICamera", typeof(GUIManager));
            gui.GetComponent<GUIManager>().Mask = -1;
            GUIManager.SetInputFunction(() => new Vector2(5, 5));
            var dragged = new Button(new Bounds(Vector3.zero, Vector3.one)).gameObject.GetComponent<GUIReceiver>();
            var target = new Button(new Bounds(Vector3.zero, Vector3.one)).gameObject.GetComponent<GUIReceiver>();
            GUIReceiver dropped = null, droppedOn = null;
            target.Cursor.OnDropTarget = r => dropped = r;
            dragged.Cursor.OnDrop = r => droppedOn = r;
            Physics.UnderPointer = dragged.gameObject;
            Click(true, false);
            Physics.UnderPointer = target.gameObject;
            Click(false, true);
            Assert.Same(dragged, dropped);
            Assert.Same(target, droppedOn);
            gui.Destroy();
            Engine.Frame();
        }

        [Fact]
        public void ScaledMeshOffTheOriginGetsALocalColliderAndKeepsItsPlaceWhenItsPivotMoves()
        {
            var go = new GameObject("Box", typeof(MeshFilter), typeof(MeshRenderer));
            var mesh = go.GetComponent<MeshFilter>().sharedMesh;
            mesh.vertices = new[] { new Vector3(-0.5f, -0.5f, -0.5f), new Vector3(0.5f, 0.5f, 0.5f) };
            mesh.RecalculateBounds();
            go.transform.position = new Vector3(10, 0, 0);
            go.transform.localScale = new Vector3(2, 2, 2);
            Button.AddReceiver(go);
            // The collider takes the mesh's local size of one, not the scaled world size of two.
            Assert.Equal(Vector3.one, go.GetComponent<BoxCollider>().size);
            // Moving the pivot one unit shifts the transform to 11, while the mesh stays put:
            // bounds centred at 10, size two.
            go.transform.MovePivot(new Vector3(1, 0, 0));
            Assert.Equal(new Vector3(11, 0, 0), go.transform.position);
            Assert.Equal(new Bounds(new Vector3(10, 0, 0), new Vector3(2, 2, 2)), go.renderer.bounds);
            go.Destroy(true);
        }

        [Fact]
        public void OutlineWidthReadsBackWhatWasSet()
        {
            var text = new OutlineText();
            text.OutlineWidth = 0.1f;
            Assert.Equal(0.1f, text.OutlineWidth);
            text.gameObject.Destroy(true);
        }

        [Fact]
        public void CurvePlaysThroughTheAnimationComponent()
        {
            var go = new GameObject("Curve");
            AnimationCurve.Linear(0, 0, 1, 4).Play<Transform>(go, "localPosition.x");
            // Five quarter-second frames reach 1.25 seconds, past the curve's end at one, so x
            // rests at 4.
            Engine.RunFrames(5, 0.25f);
            Assert.Equal(4f, go.transform.localPosition.x);
            go.Destroy(true);
        }

        [Fact]
        public void RoutineThatEndsFirstLeavesTheOthersRunning()
        {
            var steps = 0;
            Routine.Start(Steps(1, () => { }));
            Routine.Start(Steps(4, () => steps++));
            // The one-step routine ends early; the other still takes all four steps in six frames.
            Engine.RunFrames(6);
            Assert.Equal(4, steps);
        }

        static System.Collections.IEnumerator Steps(int count, Action each)
        {
            // Yields once after each call, so each step takes one frame.
            for (var i = 0; i < count; i++) { each(); yield return null; }
        }

        [Theory]
        [InlineData("Hello", false, "H<size=30>ELLO</size>")]
        [InlineData("aB", false, "<size=30>A</size><size=40>B</size>")]
        [InlineData("ab", true, "<color=#ff0000ff><size=30>AB</size></color>")]
        public void TextMeshXSmallCapsAndColourTags(string text, bool red, string shown)
        {
            var go = new GameObject("Label");
            go.AddComponent<TextMesh>().fontSize = 40;
            var label = go.AddComponent<TextMeshX>();
            label.SmallCaps = true;
            label.Color = red ? new UnityEngine.Color(1, 0, 0) : null;
            label.Text = text;
            // Small caps turn lower case into capitals in a size-30 tag while capitals stay at 40,
            // e.g. "aB" shows A at 30 and B at 40; red wraps it all in a colour tag.
            Assert.Equal(shown, go.GetComponent<TextMesh>().text);
            go.Destroy(true);
        }

        [Fact]
        public void UpdaterWithoutObjectReportsItsPathOnDestroy()
        {
            var bare = new GameObject("Bare");
            bare.transform.parent = new GameObject("Holder").transform;
            bare.AddComponent<VelrotoObjectUpdater>();
            bare.Destroy(true);
            // Destroying an updater with no VelrotoObject logs an error naming its path; clearing
            // it lets Dispose pass.
            Assert.Contains("Missing VelrotoObject for Holder/Bare", Assert.Single(Engine.Errors).Message);
            Engine.Errors.Clear();
        }
    }
}
