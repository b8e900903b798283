// Plain stand-in for the Unity engine, not the engine: colliders, bodies, camera, animator, sound, particles, log and time.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Seen as a box round the object's position plus center; rotation is ignored.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;

        internal virtual Vector3 halfSize => Vector3.zero;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);

        internal override Vector3 halfSize => size / 2;
    }

    /// <summary>
    /// Moves without being blocked; seen as a box of its radius and height.
    /// </summary>
    public class CharacterController : Collider
    {
        public float radius = 0.5f;
        public float height = 2;

        internal override Vector3 halfSize => new Vector3(radius, height / 2, radius);

        public void Move(Vector3 motion) => transform.position += motion;
    }

    public enum ForceMode
    {
        VelocityChange
    }

    /// <summary>
    /// No gravity and no drag: its velocity moves its object each fixed step.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;

        public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The first active camera tagged MainCamera.
        /// </summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(camera => camera.CompareTag("MainCamera"));
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.GetValueOrDefault(name);
    }

    public class AudioClip : Object
    {
    }

    /// <summary>
    /// The speaker's stand-in: a line names each clip it plays.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("(sound: " + clip.name + ")");

        public void Stop()
        {
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Time
    {
        public static float deltaTime => Engine.step;
        public static float fixedDeltaTime => Engine.step;
    }
}
