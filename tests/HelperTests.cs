/*
 * Checks scene helpers and bundled library code by their visible effects. Most tests start through
 * Idle, a session on the dialogue floor with timeOnFloor set to 1000. They then find or build
 * objects, advance game time with Wait, and assert on positions, layers, weights, material floats
 * or destruction.
 */
using System.Linq;
using CardGame.Visual;
using Host;
using SplineMesh;
using TMPro.Examples;
using UnityEngine;
using UnityEngine.Animations.Rigging;
using Xunit;

namespace Tests
{
    /// <summary>The effects and helpers the scenes use, and the library code the game carries.</summary>
    public class HelperTests
    {
        private static Play Idle() => new Play(() => Assets.Floors = new Floor[] { Assets.DialogueFloor.Set("timeOnFloor", 1000f) });

        private static GameObject Find(string path) => GameHost.Find(path);

        [Fact]
        public void CardHolder_LaysTheHandInALineAndTheEnemysInAFan()
        {
            var play = new Play();
            play.Until(() => play.CanAttack);
            play.Wait(0.5f);
            var hand = Find("PlayerHand").transform;
            var fan = Find("EnemyHand").transform;

            Assert.Equal(new[] { -0.3f, -0.18f, -0.06f, 0.06f, 0.18f, 0.3f }, Enumerable.Range(0, 6).Select(i => System.MathF.Round(hand.GetChild(i).localPosition.x, 3)));
            // Enemy cards sit on an arc of radius 0.3 in the x-z plane, and the first and last
            // mirror each other in x.
            Assert.All(Enumerable.Range(0, 6).Select(i => fan.GetChild(i).localPosition), p => Assert.Equal(0.3f, Mathf.Sqrt(p.x * p.x + p.z * p.z), 3));
            Assert.Equal(-fan.GetChild(0).localPosition.x, fan.GetChild(5).localPosition.x, 3);
        }

        [Fact]
        public void PointerSelector_LiftsTheCardUnderThePointer()
        {
            var play = new Play();
            play.Until(() => play.CanAttack);
            var holder = Find("PlayerHand").GetComponent<CardHolder>();

            // Pointing at slot 2 selects it and puts its model on layer 6; pointing elsewhere
            // gives back -1 and layer 0.
            play.Point("PlayerHand/2");
            Assert.Equal((2, 6), (holder.selectedCard, Find("PlayerHand/2/Model").layer));
            play.Point("Poster");
            Assert.Equal((-1, 0), (holder.selectedCard, Find("PlayerHand/2/Model").layer));
        }

        [Fact]
        public void MotionTrail_KeepsItsLengthOfGhostsWhileMovingThatFadeAway()
        {
            var play = Idle();
            var element = Build.Object("Mover", Find("HUD"), ui: true);
            element.Add<MotionTrail>("trailLength", 3, "sampleInterval", 0.1f, "ghostPrefab", Assets.TrailGhost);
            var rect = element.GetComponent<RectTransform>();
            var plain = Build.Object("Plain", Find("HUD"), ui: true);
            plain.Add<MotionTrail>("trailLength", 3, "sampleInterval", 0.1f);
            // The plain trail has no ghost prefab, and its ghosts are counted as Plain(Clone)
            // copies.
            int Ghosts(string name) => EngineLoop.LiveObjects().Count(x => x.name.StartsWith(name + "(Clone)") && x.activeInHierarchy);

            // Both elements move one unit a frame for 60 frames. Each trail must then hold exactly
            // its length of 3, and the prefab ghosts must be gone a second after the movement
            // stops.
            for (int i = 0; i < 60; i++)
            {
                rect.anchoredPosition += new Vector2(1, 0);
                plain.GetComponent<RectTransform>().anchoredPosition += new Vector2(1, 0);
                play.Wait(1 / 60f);
            }
            Assert.Equal((3, 3), (Ghosts("TrailGhost"), Ghosts("Plain")));
            play.Wait(1);
            Assert.Equal(0, Ghosts("TrailGhost"));
        }

        [Fact]
        public void Scroller_SendsThePassingFrontToTheBack()
        {
            var play = Idle();
            play.Wait(2.5f);
            float Height(string name) => Find("ShaftLights/" + name).transform.position.y;

            // After 2.5 s, Light0 must be 4 below Light1 and Light2 2 below it, which places
            // Light0 lowest.
            Assert.Equal(Height("Light1") - 4, Height("Light0"), 3);
            Assert.Equal(Height("Light1") - 2, Height("Light2"), 3);
        }

        [Fact]
        public void Shells_TheLiveOneGoesWithItsSoundAndTheBlankShrinksAway()
        {
            var play = Idle();
            var spawner = Find("PlayerArms/Shotgun").GetComponent<ShotgunBulletSpawner>();

            spawner.SpawnBullets();
            var live = Find("LiveShell(Clone)");
            var blank = Find("Shell(Clone)");
            // The live shell appears 0.02 left of the spawner and the blank 0.02 right.
            Assert.Equal(spawner.transform.position + new Vector3(-0.02f, 0, 0), live.transform.position);
            Assert.Equal(spawner.transform.position + new Vector3(0.02f, 0, 0), blank.transform.position);
            play.Wait(1);
            // The test uses == null because a destroyed Unity object compares equal to null. The
            // live shell must be gone by 1 s, and the blank must have shrunk by 2.5 s and be gone
            // by 3.5 s.
            Assert.True(live == null);
            play.Wait(1.5f);
            Assert.True(blank.transform.localScale.x < 1);
            play.Wait(1);
            Assert.True(blank == null);
        }

        [Fact]
        public void TrackObject_FollowsItsTarget()
        {
            var play = Idle();
            Find("PlayerArms/ItemTarget").transform.position = new Vector3(1, 2, 3);

            // One frame is enough for HandTracker to reach ItemTarget's position.
            play.Wait(1 / 60f);

            Assert.Equal(new Vector3(1, 2, 3), Find("PlayerArms/HandTracker").transform.position);
        }

        [Fact]
        public void Rig_BlendsItsWeightOverTheDuration()
        {
            var play = Idle();
            var rig = Find("PlayerArms/Rig").GetComponent<Rig>();
            var controller = Find("PlayerArms").GetComponent<RigAnimatoionController>();

            controller.DeactivateRig();
            play.Wait(0.2f);
            Assert.Equal(0, rig.weight);
            controller.ActivateRig();
            // The weight is 0 after deactivation, partway at 0.05 s and full at 0.15 s.
            play.Wait(0.05f);
            Assert.InRange(rig.weight, 0.2f, 0.8f);
            play.Wait(0.1f);
            Assert.Equal(1, rig.weight);
        }

        [Fact]
        public void DamageFlash_PixelatesAndReturns()
        {
            var play = Idle();
            var effect = Find("PlayerArms").GetComponent<GetDamageEffect>();
            // The material is held in a private field and read by reflection. Damage must bring
            // _Pasterization to 3 within 0.2 s, and ReturnAfterDamage must bring it back to 30
            // within 2.1 s.
            var material = (Material)typeof(GetDamageEffect).GetField("pasteriazationMaterial", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(effect);

            effect.Damage();
            play.Wait(0.2f);
            Assert.Equal(3, material.GetFloat(Shader.PropertyToID("_Pasterization")));
            effect.ReturnAfterDamage();
            play.Wait(2.1f);
            Assert.Equal(30, material.GetFloat(Shader.PropertyToID("_Pasterization")));
        }

        [Fact]
        public void Bottle_PoursOnlyOpenAndTiltedUntilEmpty()
        {
            var play = Idle();
            var bottle = Object.Instantiate(Assets.Bottle.prefab).GetComponent<UseSubstratVisualizer>();
            play.Wait(0.1f);
            float Level() => Find("Bottle(Clone)/Liquid").GetComponent<Renderer>().material.GetFloat(Shader.PropertyToID("_Min"));

            // Tilted but unused, the liquid stays at 1. Once used, it is about half at 0.5 s,
            // empty by 1.5 s, and a BungPhys clone exists.
            bottle.transform.rotation = Quaternion.Euler(90, 0, 0);
            play.Wait(0.5f);
            Assert.Equal(1, Level());
            bottle.UseItem();
            play.Wait(0.5f);
            Assert.InRange(Level(), 0.4f, 0.6f);
            play.Wait(1);
            Assert.Equal(0, Level());
            Assert.NotNull(Find("BungPhys(Clone)"));
        }

        [Fact]
        public void SplineMeshUtilities_FlipWindingCopyMissingDataAndPlaceObjects()
        {
            var play = Idle();
            var source = new Mesh { vertices = new Vector3[4], uv = new Vector2[4] };
            source.triangles = new[] { 0, 1, 2, 2, 3, 0 };
            var mesh = new Mesh();
            var parent = Build.Object("Parent", position: new Vector3(5, 0, 0));

            // Only vertices are passed, so uv and triangles must come from source, giving 4 and 6
            // entries.
            MeshUtility.Update(mesh, source, vertices: new Vector3[] { Vector3.zero, Vector3.one, Vector3.up, Vector3.right });
            var created = UOUtility.Create("Child", parent, typeof(BoxCollider));
            UOUtility.DestroyChildren(parent);

            // Reversing swaps the first two indices of each triangle: (0,1,2) becomes (1,0,2) and
            // (2,3,0) becomes (3,2,0).
            Assert.Equal(new[] { 1, 0, 2, 3, 2, 0 }, MeshUtility.GetReversedTriangles(source));
            Assert.Equal((4, 6), (mesh.uv.Length, mesh.triangles.Length));
            Assert.Equal((parent.transform, Vector3.zero), (created.transform.parent, created.transform.localPosition));
            Assert.NotNull(created.GetComponent<BoxCollider>());
            Assert.True(CameraUtility.IsOnScreen(new Vector3(0, 0, 5)));
            Assert.False(CameraUtility.IsOnScreen(new Vector3(0, 0, -5)));
            play.Wait(0.1f);
            // DestroyChildren must have removed the created child by the next frame.
            Assert.True(created == null);
        }

        [Fact]
        public void TMProExamples_ReportTheSelectionAndRestoreTimeOnQuit()
        {
            var play = Idle();
            var go = Build.Object("Examples");
            var text = go.Add<TMPro.TextMeshProUGUI>();
            var empty = go.Add<TMPro.TMP_Dropdown>("value", 2);
            var chosen = Build.Object("Placeholder").Add<TMPro.TMP_Dropdown>("value", -1);
            var sample = go.Add<DropdownSample>("text", text, "dropdownWithoutPlaceholder", empty, "dropdownWithPlaceholder", chosen);
            go.Add<AdjustTimeScale>();

            // With the placeholder dropdown at -1, the sample reports an error. After choosing 1,
            // it lists the other dropdown's 2, then 1.
            sample.OnButtonClick();
            Assert.Equal("Error: Please make a selection", text.text);
            chosen.value = 1;
            sample.OnButtonClick();
            Assert.Equal("Selected values:\n2 - 1", text.text);
            Time.timeScale = 0.5f;
            // Quitting must set the time scale back to 1 and the fixed step to 0.02.
            Application.Quit();
            Assert.Equal((1f, 0.02f), (Time.timeScale, Time.fixedDeltaTime));
        }
    }
}
