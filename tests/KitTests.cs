/*
 * Starts the Samples scene in fresh sessions and checks sample components: camera shake,
 * billboard, examine rotation, item text, hiding icon, sound listing, player movement by keyboard
 * and touch, following and watching cameras, enlarge and delayed destroy, spawned effects, the
 * growing splat, inventory data, tween samples and face highlighting. Some tests pass a
 * StringWriter to Play.Start and read the lines written to it, such as playing sounds and opened
 * URLs. Find returns null for missing objects so disappearance can be asserted, and Near compares
 * vectors within a distance tolerance. The face test finds the expected face itself, by the
 * distance from the probe to each face's vertex average.
 */
using System.IO;
using System.Linq;
using Host;
using LHToolkit.Misc;
using ProBuilder2.Common;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The kit components (K1-K4) in the `Samples` scene.</summary>
    public class KitTests
    {
        private static Transform Find(string name)
        {
            GameObject go = GameObject.Find(name);
            // Returns null instead of throwing when the object is absent, so Assert.Null can check
            // destruction.
            return go != null ? go.transform : null;
        }

        private static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.05f)
        {
            // The message carries both vectors so a failure shows how far off the value was.
            Assert.True(Vector3.Distance(expected, actual) <= tolerance, "expected " + expected + " got " + actual);
        }

        [Fact]
        public void K1_HdkExtrasDoTheirJobs()
        {
            var output = new StringWriter();
            Session session = Play.Start(scene: Scenes.Samples, output: output);
            Transform camera = Camera.main.transform;
            Vector3 rest = new Vector3(25f, 40f, 0f);
            // A tolerance of 0 demands the exact resting position.
            Near(rest, camera.position, 0f);

            // Camera shake: jitters, then settles back on its resting place.
            session.Do("click ButtonShake");
            // Right after the click the camera has left its rest by no more than 0.5 units, and by
            // 1.1 s it is back exactly.
            Assert.NotEqual(rest, camera.position);
            Assert.True(Vector3.Distance(rest, camera.position) <= 0.5f);
            session.Do("wait 1.1");
            Near(rest, camera.position, 0f);

            // Billboard: turned about the vertical toward "Camera".
            Transform billboard = Find("Billboard");
            Vector3 toCamera = camera.position - billboard.position;
            // The y part is dropped so only the horizontal direction is compared, as the billboard
            // turns about the vertical only.
            toCamera.y = 0f;
            Assert.True(Vector3.Angle(billboard.forward, toCamera) < 1f);

            // Examine rotation: the mouse axes turn the target.
            session.Do("axis Mouse X 1", "axis Mouse Y 1", "wait 0.1", "axis Mouse X 0", "axis Mouse Y 0", "wait 0.1");
            // Positive Mouse X and Y for 0.1 s leave the target at 15° about x and -15° about y,
            // within 0.1°.
            Assert.True(Quaternion.Angle(Quaternion.Euler(15f, -15f, 0f), Find("ExaminedItem").rotation) < 0.1f);

            // Item text for two seconds.
            session.Do("click ButtonItemText");
            Assert.Contains("Text itemInteraction: \"Picked up: old key\"", session.Do("show"));
            session.Do("wait 2");
            // Two seconds after the click the item text is gone from the snapshot.
            Assert.DoesNotContain("itemInteraction", session.Do("show"));

            // Hiding icon fades in and out.
            Assert.DoesNotContain("icon_hiding", session.Do("show"));
            session.Do("click ButtonHide", "wait 1");
            // After 1 s the Player's HDK_Hiding reports Hiding and the icon text reads HIDING;
            // unhiding removes the icon within 1 s.
            Assert.True(GameObject.Find("Player").GetComponent<HDK_Hiding>().Hiding);
            Assert.Contains("Text icon_hiding: \"HIDING\"", session.Do("show"));
            session.Do("click ButtonUnhide", "wait 1");
            Assert.DoesNotContain("icon_hiding", session.Do("show"));

            // Activated on start; the playing sounds listed on key A.
            Assert.NotNull(GameObject.Find("ActivatedOnStart"));
            session.Do("key A", "wait 0.1");
            // Pressing A writes the playing sounds to the session output, where the radio's music
            // is found.
            Assert.Contains("Radio is playing RadioMusic", output.ToString());
        }

        [Fact]
        public void K2_LHToolkitDoesItsJobs()
        {
            // With the keyboard, the Horizontal axis moves the player along its own x (speed 10: 5 units in 0.5 s).
            Session session = Play.Start(scene: Scenes.Samples);
            Transform player = Find("Player");
            session.Do("axis Horizontal 1", "wait 0.5", "axis Horizontal 0");
            Near(new Vector3(20f, 1f, 18f), player.position);

            // On a touch device a drag moves it sideways (75 px in a frame, speed 10: 10 x 0.2 x 75 / 30 = 5 units).
            session = Play.Start(Flavour.Touch, Scenes.Samples);
            player = Find("Player");
            session.Do("touch 900 300 75 0");
            Near(new Vector3(30f, 1f, 18f), player.position);

            // Camera follow and look-at keep up with it.
            session.Do("wait 1");
            Transform follow = Find("FollowCamera");
            // After 1 s the follow camera sits at the player's position plus (0, 3, -6) within 0.1
            // and looks at the player within 1°; the watcher looks at it within 0.1°.
            Near(player.position + new Vector3(0f, 3f, -6f), follow.position, 0.1f);
            Assert.True(Vector3.Angle(follow.forward, player.position - follow.position) < 1f);
            Transform watcher = Find("Watcher");
            Assert.True(Vector3.Angle(watcher.forward, player.position - watcher.position) < 0.1f);

            // Enlarge, destroy after a delay.
            Assert.Contains("Balloon: scale (1.10, 1.10, 1.10)", session.Do("click ButtonEnlarge", "show"));
            // The crate still exists 0.5 s after the click and is gone by 1.1 s, so the delay lies
            // between the two.
            session.Do("click ButtonDestroy", "wait 0.5");
            Assert.NotNull(Find("Crate"));
            session.Do("wait 0.6");
            Assert.Null(Find("Crate"));

            // Effects at their anchors, removed after two seconds; the spawner stays.
            session.Do("click ButtonEffect");
            // Only active clones named Sparks(Clone) are taken; their positions must match the
            // left and the right anchor, in that order.
            Vector3[] sparks = Session.ActiveObjects().Where(go => go.name == "Sparks(Clone)").Select(go => go.transform.position).ToArray();
            Assert.Equal(new[] { Find("EffectAnchorLeft").position, Find("EffectAnchorRight").position }, sparks);
            session.Do("wait 2.1");
            // After 2.1 s no clone remains, while the Effects spawner itself is still in the
            // scene.
            Assert.DoesNotContain(Session.ActiveObjects(), go => go.name == "Sparks(Clone)");
            Assert.NotNull(Find("Effects"));

            // Splat grew (1.2 x 1.1 x 1.05 x 1.025 x 1.0125) and is fading; message label; inventory data.
            Transform splat = Find("Splat");
            // The product is about 1.4384, within the 0.01 tolerance of 1.4375; the material's
            // alpha below 0.01 shows the fade has run.
            Near(Vector3.one * 1.4375f, splat.localScale, 0.01f);
            Assert.True(splat.GetComponent<Renderer>().material.color.a < 0.01f);
            Assert.Contains("Press A/D to move left/right.", session.Do("show"));
            var inventory = Find("Inventory").GetComponent<LHInventory>().inventory;
            // Each inventory entry is written as tool:count so the whole list is compared in
            // order.
            Assert.Equal(new[] { "lockpicks:1", "key:2" }, inventory.Select(i => i.tool + ":" + i.count));
        }

        [Fact]
        public void K3_ITweenSamplesMoveTurnAndLink()
        {
            var output = new StringWriter();
            Session session = Play.Start(scene: Scenes.Samples, output: output);
            session.Do("wait 1.2");
            // After 1.2 s the move sample is at x 22 to one decimal and the rotate sample has
            // turned more than 80° from identity.
            Assert.Equal(22f, Find("MoveCube").position.x, 1);
            Assert.True(Quaternion.Angle(Quaternion.identity, Find("RotateCube").rotation) > 80f);

            string shown = session.Do("show");
            Assert.Contains("iTween can spin, shake, punch, move", shown);
            Assert.Contains("For full documentation and examples visit:", shown);
            // Clicking the link text only writes an open URL line to the output, which is checked
            // for the same address.
            session.Do("click http://itween.pixelplacement.com");
            Assert.Contains("open URL http://itween.pixelplacement.com", output.ToString());
        }

        [Fact]
        public void K4_HighlightsTheNearestFace()
        {
            Session session = Play.Start(scene: Scenes.Samples);
            pb_Object plane = UnityEngine.Object.FindObjectOfType<pb_Object>();
            Transform probe = Find("Probe");
            Vector3 before = probe.position;
            session.Do("wait 2");
            // The probe moves during the 2 s wait, so the highlight is checked at a new position.
            Assert.NotEqual(before, probe.position);
            // The probe is put into the plane's local space because the face centers come from
            // local vertex positions.
            Vector3 p = plane.transform.InverseTransformPoint(probe.position);
            pb_Face nearest = plane.faces.OrderBy(f => Vector3.Distance(p, Center(plane, f))).First();
            // Exactly one face is blue and it is the nearest one, and every one of its vertices is
            // blue in the plane's colors.
            Assert.Equal(new[] { nearest }, plane.faces.Where(f => f.color == Color.blue));
            Assert.All(nearest.distinctIndices, v => Assert.Equal(Color.blue, plane.colors[v]));
        }

        private static Vector3 Center(pb_Object plane, pb_Face face)
        {
            // Averages each distinct vertex once, so vertices shared by the face's triangles do
            // not pull the center toward them.
            Vector3 sum = Vector3.zero;
            foreach (int i in face.distinctIndices) sum += plane.vertices[i];
            return sum / face.distinctIndices.Length;
        }
    }
}
