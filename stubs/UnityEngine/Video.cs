// Stand-in for the Unity engine's VideoPlayer: no decoder, so the clip's length is 0 and only the
// playing state and the time, which advances with the frames while playing, are kept. Not the
// engine's code.
namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public string url { get; set; }
        public RenderTexture targetTexture { get; set; }
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public double time { get; set; }
        public double length => 0;

        public void Play()
        {
            isPlaying = true;
            isPaused = false;
        }

        public void Pause()
        {
            isPlaying = false;
            isPaused = true;
        }

        public void Stop()
        {
            isPlaying = false;
            isPaused = false;
            time = 0;
        }

        private void Update()
        {
            if (isPlaying)
                time += Time.deltaTime;
        }
    }
}
