using System;
using System.IO;
using System.Media;

namespace c_MIDI
{
	/// <summary>
	/// Short sound cues in place of a MIDI synthesizer: each note is rendered as a small wave and
	/// played without waiting.
	/// </summary>
	public static class Music
	{
		const int Rate = 22050;
		static int[] Timbre = new int[16];

		public static void SetTimbre(int Channel, int vTimbre)
		{
			Timbre[Channel] = vTimbre;
		}

		/// <summary>
		/// Plays MIDI note Note (69 = 440 Hz) for 0.15 s at Velocity 0..127. The channel's timbre
		/// sets how many overtones sound with the note (1 to 4).
		/// </summary>
		public static void PlaySound(int Channel, int Note, int Velocity)
		{
			int n = Rate * 15 / 100;
			double f = 440 * Math.Pow(2, (Note - 69) / 12.0);
			int h = Timbre[Channel] % 4 + 1;
			MemoryStream ms = new MemoryStream();
			BinaryWriter w = new BinaryWriter(ms);
			w.Write(0x46464952); w.Write(36 + n * 2); w.Write(0x45564157);
			w.Write(0x20746d66); w.Write(16); w.Write((short)1); w.Write((short)1);
			w.Write(Rate); w.Write(Rate * 2); w.Write((short)2); w.Write((short)16);
			w.Write(0x61746164); w.Write(n * 2);
			for (int i = 0; i < n; i++) {
				double v = 0;
				for (int k = 1; k <= h; k++) v += Math.Sin(2 * Math.PI * f * k * i / Rate) / k;
				// Linear fade-out so the cue ends without a click.
				w.Write((short)(v / h * 200 * Velocity * (n - i) / n));
			}
			ms.Position = 0;
			new SoundPlayer(ms).Play();
		}
	}
}
