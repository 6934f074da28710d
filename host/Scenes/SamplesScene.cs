using LHToolkit;
using LHToolkit.Misc;
using UnityEngine;
using UnityEngine.UI;
using static Host.Layout;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// The kit components that belong in no game scene, one object each, in view of the main camera
        /// (HighlightNearestFace puts it at (25, 40, 0), looking down on its 50 x 50 plane). Their public
        /// methods that nothing in the game calls are wired to the buttons of `SamplesPanel`.
        /// </summary>
        private static void BuildSamples()
        {
            // K1: the HDK extras. The camera is named "Camera" and the player "Player" for HDK_Billboard.
            GameObject cameraObject = Object("Camera", null, typeof(Camera));
            cameraObject.tag = "MainCamera";
            cameraObject.transform.position = new Vector3(25f, 40f, 0f);
            cameraObject.transform.rotation = Quaternion.Euler(65f, 0f, 0f);
            // At rest (shake 0) the camera stays where it is; ButtonShake starts a jitter that settles in a second.
            HDK_CameraShake shake = cameraObject.AddComponent<HDK_CameraShake>();
            shake.shake = 0f;
            shake.originalPosition = cameraObject.transform.localPosition;

            GameObject player = Object("Player", null, typeof(MeshRenderer));
            player.transform.position = new Vector3(25f, 1f, 18f);
            player.AddComponent<LHPlayer>();
            player.AddComponent<HDK_Hiding>();
            HDK_UITextManager itemText = player.AddComponent<HDK_UITextManager>();
            HDK_Hiding hiding = player.GetComponent<HDK_Hiding>();

            Object("Billboard", null, typeof(MeshRenderer), typeof(HDK_Billboard)).transform.position = new Vector3(20f, 1f, 22f);

            Transform examined = Object("ExaminedItem", null, typeof(MeshRenderer)).transform;
            examined.position = new Vector3(30f, 1f, 22f);
            HDK_ExamineRotation examine = Add<HDK_ExamineRotation>("Examiner");
            examine.target = examined;
            examine.speedx = 5f;
            examine.speedy = 5f;

            GameObject hidden = Object("ActivatedOnStart", null, typeof(MeshRenderer));
            hidden.transform.position = new Vector3(22f, 1f, 15f);
            hidden.SetActive(false);
            Add<HDK_ActiveOnStart>("ActiveOnStart").ToActiveObjects = new[] { hidden };

            AudioSource radio = Add<AudioSource>("Radio");
            radio.clip = Sound("RadioMusic", 60f);
            radio.loop = true;
            Add<AudioDetective>("AudioDetective");

            Transform hud = Object("HUD").transform;
            Label("itemInteraction", hud, "");
            Text hidingIcon = Label("icon_hiding", hud, "HIDING");
            hidingIcon.color = new Color(1f, 1f, 1f, 0f);
            hidingIcon.gameObject.AddComponent<HDK_UIFade>();

            // K2: LHToolkit. The player moves by touch drag on a touch device, by the Horizontal axis elsewhere.
            LHCamera follow = Object("FollowCamera", null, typeof(MeshRenderer), typeof(Camera)).AddComponent<LHCamera>();
            follow.transform.position = new Vector3(25f, 4f, 10f);
            follow.target = player.transform;
            follow.offset = new Vector3(0f, 3f, -6f);
            Object("Watcher", null, typeof(MeshRenderer)).AddComponent<LHLookAt>().lookAtObject = player.transform;

            LHEnlarge balloon = Object("Balloon", null, typeof(MeshRenderer)).AddComponent<LHEnlarge>();
            balloon.transform.position = new Vector3(28f, 1f, 16f);
            GameObject crate = Object("Crate", null, typeof(MeshRenderer));
            crate.transform.position = new Vector3(32f, 0.5f, 18f);
            LHDestroyObject destroyer = Add<LHDestroyObject>("Destroyer");
            destroyer.destroyTarget = crate.transform;
            destroyer.delay = 1f;

            Transform sparks = Prefab("Sparks").transform;
            sparks.gameObject.AddComponent<MeshRenderer>();
            Transform anchorLeft = Object("EffectAnchorLeft").transform;
            anchorLeft.position = new Vector3(18f, 1f, 18f);
            Transform anchorRight = Object("EffectAnchorRight").transform;
            anchorRight.position = new Vector3(32f, 1f, 20f);
            LHEffect effects = Add<LHEffect>("Effects");
            effects.effects = new[]
            {
                new LHEffect.LHEffects { effect = sparks, createAt = anchorLeft, removeAfter = 2f },
                new LHEffect.LHEffects { effect = sparks, createAt = anchorRight, removeAfter = 2f },
            };
            effects.removeAfter = 0f; // keeps the spawner for the next click

            LHSplat splat = Object("Splat", null, typeof(MeshRenderer)).AddComponent<LHSplat>();
            splat.transform.position = new Vector3(25f, 0.1f, 21f);
            splat.moveSpeed = new Vector3(0f, -0.1f, 0f);
            Add<LHMessage>("Message");
            Add<LHInventory>("Inventory").inventory = new[]
            {
                new LHInventory.Inventory(),
                new LHInventory.Inventory { tool = "key", count = 2 },
            };

            // K3: iTween samples.
            Object("MoveCube", null, typeof(MeshRenderer), typeof(MoveSample)).transform.position = new Vector3(20f, 1f, 19f);
            Object("RotateCube", null, typeof(MeshRenderer), typeof(RotateSample)).transform.position = new Vector3(30f, 1f, 19f);
            Add<SampleInfo>("SampleInfo");

            // K4: the probe over the ProBuilder plane that HighlightNearestFace builds.
            Object("Probe", null, typeof(MeshRenderer), typeof(HighlightNearestFace));

            Transform panel = Object("SamplesPanel", hud).transform;
            Button("ButtonShake", panel, "Shake", shake, "Shake", 0.5f);
            Button("ButtonItemText", panel, "Item text", itemText, "ShowTextInfo", "Picked up: old key");
            Button("ButtonHide", panel, "Hide", hiding, "OnHide", true);
            Button("ButtonUnhide", panel, "Unhide", hiding, "OffHide", true);
            Button("ButtonEnlarge", panel, "Enlarge", balloon, "Enlarge");
            Button("ButtonDestroy", panel, "Destroy crate", destroyer, "DestroyObject");
            Button("ButtonEffect", panel, "Effect", effects, "CreateEffect");
        }
    }
}
