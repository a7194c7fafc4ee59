// Stand-in for the Unity engine: sound, animation, art and the host app's Java class. There is no
// sound device nor host app here, so what they would be told is printed, one line each.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public bool isPlaying { get; private set; }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            Console.WriteLine("sound: " + clip.name);
        }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("music: " + clip.name + " starts");
        }

        public void Stop()
        {
            if (isPlaying)
            {
                isPlaying = false;
                Console.WriteLine("music: " + clip.name + " stops");
            }
        }
    }

    /// <summary>
    /// Keeps the state that plays.
    /// </summary>
    public class Animator : Behaviour
    {
        public string state;

        public void Play(string stateName)
        {
            state = stateName;
        }
    }

    public class AndroidJavaClass
    {
        public AndroidJavaClass(string className)
        {
        }

        public void CallStatic(string methodName, params object[] args)
        {
            string[] texts = Array.ConvertAll(args, arg => arg is bool on ? (on ? "true" : "false") : arg.ToString());
            Console.WriteLine("host: " + methodName + "(" + string.Join(", ", texts) + ")");
        }
    }
}
