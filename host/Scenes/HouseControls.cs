using Game.Gameplay;
using UnityEngine;
using static Host.Layout;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Player controls (jobs P1, P2, P8), in the area x -9..-5, z -9..-5: the head bob on the
        /// camera holder, the camera's animator for the scare shake, the breathing sounds, and a
        /// carpet (a second ground for the footsteps, z -7..-5) before a low ceiling (z -9..-7)
        /// that the player passes only crouched and cannot stand up under.
        /// </summary>
        static partial void BuildHouseControls(HouseLayout h)
        {
            var headBob = h.CameraHolder.gameObject.AddComponent<HeadBobController>();
            headBob.bobFrequency = 1.5f;
            h.Player.gameObject.AddComponent<HDK_CameraStates>()._HeadBobController = headBob;
            h.Camera.gameObject.AddComponent<Animator>();
            h.Player.Set("m_BreathingData", new Player.Breating
            {
                Sounds = new SoundData { Clips = new[] { Sound("Breath1", 1.2f), Sound("Breath2", 1.4f) } },
            });

            h.Player.GetComponent<HDK_Footsteps>().GroundTypes.Add(new GroundType
            {
                name = "Carpet",
                footstepsounds = new SoundData { Clips = new[] { Sound("StepCarpet1", 0.3f), Sound("StepCarpet2", 0.3f) } },
                crackingSound = new SoundData(),
            });
            GameObject carpet = Object("Carpet", h.World, typeof(BoxCollider), typeof(MeshRenderer));
            carpet.tag = "Carpet";
            carpet.transform.position = new Vector3(-7f, -0.24f, -6f);
            carpet.GetComponent<BoxCollider>().size = new Vector3(4f, 0.52f, 2f);

            // Its underside 1.2 m up: under it the crouched controller (0.9 m) fits, the standing one (1.8 m) does not.
            GameObject ceiling = Object("LowCeiling", h.World, typeof(BoxCollider), typeof(MeshRenderer));
            ceiling.transform.position = new Vector3(-7f, 1.3f, -8f);
            ceiling.GetComponent<BoxCollider>().size = new Vector3(4f, 0.2f, 2f);
        }
    }
}
