// Stands in for the Unity engine: text assets, and sound and animation, which print a line
// where the speakers and the screen would play them.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text;
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip)
        {
            System.Console.WriteLine($"{Time.time:0.00} {gameObject.name} sound {clip.name}");
        }
    }

    public class Animation : Component
    {
        private string playing;

        public void CrossFade(string animation)
        {
            if (animation != playing)
                System.Console.WriteLine($"{Time.time:0.00} {gameObject.name} animation {animation}");
            playing = animation;
        }
    }
}
