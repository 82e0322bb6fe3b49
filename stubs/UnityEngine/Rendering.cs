// Stand-in of the Unity engine, not Unity's code: cameras, renderers, meshes and sounds. Nothing is drawn or heard.
using System;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public float depth;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public int cullingMask = -1;
        public float orthographicSize = 5;

        // the first enabled camera tagged MainCamera
        public static Camera main
        {
            get
            {
                foreach (Object o in FindObjectsOfType(typeof(Camera)))
                {
                    Camera c = (Camera)o;
                    if (c.enabled && c.gameObject.tag == "MainCamera") { return c; }
                }
                return null;
            }
        }

        // orthographic: the camera's position at the middle of the screen, orthographicSize units above it
        public Vector3 WorldToScreenPoint(Vector3 p_world)
        {
            // Here the camera's rotation and projection mode are ignored, while Unity projects
            // through both, and a Unity camera is perspective by default.
            Vector3 c = transform.position;
            float pixels = Screen.height / (2 * orthographicSize);
            return new Vector3(Screen.width / 2f + (p_world.x - c.x) * pixels, Screen.height / 2f + (p_world.y - c.y) * pixels, p_world.z - c.z);
        }
    }

    public class Material : Object
    {
        public Material(string p_contents) { }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices;
        public Vector2[] uv;
        public Color[] colors;
        public int[] triangles;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool loop;

        /// <summary>
        /// Here only Stop makes isPlaying false again, while in Unity it also turns false when a
        /// non-looping clip ends.
        /// </summary>
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public static class Debug
    {
        public static void Log(object p_message) { Console.Error.WriteLine(p_message); }
        public static void LogWarning(object p_message) { Console.Error.WriteLine("Warning: " + p_message); }
        public static void LogError(object p_message) { Console.Error.WriteLine("Error: " + p_message); }
    }

    public static class Application
    {
        public static void Quit() { Engine.m_quit = true; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        internal static double m_time;
    }

    public class WaitForSeconds
    {
        internal float m_seconds;

        public WaitForSeconds(float p_seconds) { m_seconds = p_seconds; }
    }
}
