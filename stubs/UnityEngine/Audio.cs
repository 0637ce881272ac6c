// Stand-in for the Unity engine (not Unity itself): audio, animation and particles. No device is
// driven: these keep their state only. See README.md.
namespace UnityEngine
{
	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void PlayOneShot(AudioClip clip) { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Animation : Behaviour
	{
		public bool isPlaying { get; private set; }
		public bool Play() { return isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class ParticleSystem : Component
	{
		private bool emissionEnabled = true;
		public bool isPlaying { get; private set; }
		public EmissionModule emission { get { return new EmissionModule(this); } }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }

		/// <summary>Reads and writes the emission of its particle system.</summary>
		public struct EmissionModule
		{
			private readonly ParticleSystem system;
			internal EmissionModule(ParticleSystem system) { this.system = system; }
			public bool enabled { get { return system.emissionEnabled; } set { system.emissionEnabled = value; } }
		}
	}
}
