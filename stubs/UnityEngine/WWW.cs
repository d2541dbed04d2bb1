// Stand-in for Unity's WWW: file:// URLs are read from disk at once; anything else fails with an
// error, as there is no network here.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class WWW
	{
		readonly byte[] data;
		readonly string url;
		public string error { get; private set; }
		public bool isDone { get { return true; } }

		public WWW(string url)
		{
			this.url = url;
			if (!url.StartsWith("file://")) { error = "Could not resolve host: no network"; return; }
			string path = Uri.UnescapeDataString(url.Substring("file://".Length));
			if (File.Exists(path)) data = File.ReadAllBytes(path);
			else error = "Couldn't open file " + path;
		}

		/// <summary>A finished request with a body, as a form's server reply.</summary>
		public WWW(string url, byte[] body, string error)
		{
			this.url = url; data = body; this.error = error;
		}

		public string text { get { return data == null ? string.Empty : Encoding.UTF8.GetString(data); } }

		/// <summary>The body decoded as a PNG, or a small placeholder texture as Unity gives for bad data.</summary>
		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(8, 8);
				t.name = Path.GetFileNameWithoutExtension(url);
				if (!t.LoadImage(data)) t = new Texture2D(8, 8) { name = "?" };
				return t;
			}
		}

		/// <summary>An Ogg file ("OggS" pages) as a clip whose length comes from the last page's granule position.</summary>
		public AudioClip oggVorbis
		{
			get
			{
				if (data == null || data.Length < 58 || Encoding.ASCII.GetString(data, 0, 4) != "OggS") return null;
				int rate = BitConverter.ToInt32(data, 40);
				long granule = 0;
				for (int at = 0; at + 27 <= data.Length; at++)
					if (data[at] == 'O' && data[at + 1] == 'g' && data[at + 2] == 'g' && data[at + 3] == 'S') granule = BitConverter.ToInt64(data, at + 6);
				return new AudioClip(Path.GetFileNameWithoutExtension(url), rate > 0 ? (float)granule / rate : 0);
			}
		}
	}
}
