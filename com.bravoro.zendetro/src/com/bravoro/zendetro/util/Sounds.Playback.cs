using System.Threading;

namespace com.bravoro.zendetro.util
{
	internal partial class Sounds
	{
		/// <summary>
		/// Body of the sounds thread: plays soundName over and over until stopped is set.
		/// </summary>
		private void PlaySounds()
		{
			while (!stopped)
			{
				if (soundName != null)
					Utils.PlaySound2(soundName);
				else
					Thread.Sleep(10);
			}
		}
	}

	/// <summary>
	/// A wave file played repeatedly (a repeating news, alert or request sound) until stopped.
	/// </summary>
	internal class Play_wav
	{
		private Sounds sounds;

		public void Play_wav_Start(string fileName)
		{
			sounds = new Sounds();
			sounds.soundName = fileName;
		}

		public void Play_wav_Stop()
		{
			if (sounds != null)
				sounds.stopped = true;
		}
	}
}
