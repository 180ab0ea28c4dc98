// Stand-in for the game engine's camera, sprites, materials, textures and audio. Nothing is drawn
// or heard: each keeps the state the game sets, for the host to read.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.Objects())
				{
					Camera camera = go.GetComponent<Camera>();
					if (go.CompareTag("MainCamera") && camera != null && camera.isActiveAndEnabled) return camera;
				}
				return null;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float aspect = (float)Screen.width / Screen.height;
			Vector3 center = transform.position;
			float x = center.x + (position.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect;
			float y = center.y + (position.y / Screen.height - 0.5f) * 2 * orthographicSize;
			// Treats the camera as orthographic and unrotated and returns the input z unchanged,
			// while Unity places the point position.z in front of the camera.
			return new Vector3(x, y, position.z);
		}
	}

	public class Material : Object
	{
		/// <summary>Host: the colours set by property name.</summary>
		public readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
	}

	public class Renderer : Component
	{
		public Material material;
	}

	public class SpriteRenderer : Renderer { }

	public class Texture2D : Object
	{
		byte[] data;

		public int width { get; private set; }
		public int height { get; private set; }

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		internal Texture2D() { }

		/// <summary>Loads a picture from its file bytes; a PNG header gives the size.</summary>
		public bool LoadImage(byte[] bytes)
		{
			data = bytes;
			if (bytes != null && bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G')
			{
				width = (bytes[16] << 24) | (bytes[17] << 16) | (bytes[18] << 8) | bytes[19];
				height = (bytes[20] << 24) | (bytes[21] << 16) | (bytes[22] << 8) | bytes[23];
			}
			// Any non-null bytes count as loaded, sized only from a PNG header, while Unity
			// decodes the image and returns false for unreadable data.
			return bytes != null;
		}

		public byte[] EncodeToPNG() { return data ?? new byte[0]; }

		public byte[] EncodeToJPG() { return data ?? new byte[0]; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, name = texture == null ? null : texture.name };
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public float pitch = 1;
		bool playing;

		/// <summary>Host: every clip played as a one-shot.</summary>
		public readonly List<AudioClip> oneShots = new List<AudioClip>();

		public bool isPlaying { get { return playing; } }

		public void Play() { playing = clip != null; }

		public void Stop() { playing = false; }

		public void PlayOneShot(AudioClip clip) { oneShots.Add(clip); }
	}
}
