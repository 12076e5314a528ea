// Stand-in for Unity's Animator, ParticleSystem, AudioSource and plain assets (textures, sprites, materials, clips): data only.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AnimatorControllerParameter
	{
		public string name { get; internal set; }
		public AnimatorControllerParameterType type { get; internal set; }
		internal float m_Value;
		public override string ToString() => name + "=" + Mathf.F(m_Value);
	}

	// Parameters are created as they are first set; a trigger stays set, and is recorded ([host] triggers).
	public sealed class Animator : Behaviour
	{
		readonly List<AnimatorControllerParameter> m_Parameters = new List<AnimatorControllerParameter>();
		public List<string> triggers { get; } = new List<string>();
		public float speed { get; set; } = 1f;
		[field: SerializeField] public AnimatorUpdateMode updateMode { get; set; }
		public AnimatorControllerParameter[] parameters => m_Parameters.ToArray();
		public int parameterCount => m_Parameters.Count;

		AnimatorControllerParameter Parameter(string name, AnimatorControllerParameterType type)
		{
			var p = m_Parameters.Find(x => x.name == name);
			if (p == null) m_Parameters.Add(p = new AnimatorControllerParameter { name = name, type = type });
			return p;
		}

		float Value(string name) => m_Parameters.Find(x => x.name == name)?.m_Value ?? 0f;
		public void SetFloat(string name, float value) => Parameter(name, AnimatorControllerParameterType.Float).m_Value = value;
		public void SetInteger(string name, int value) => Parameter(name, AnimatorControllerParameterType.Int).m_Value = value;
		public void SetBool(string name, bool value) => Parameter(name, AnimatorControllerParameterType.Bool).m_Value = value ? 1 : 0;
		public float GetFloat(string name) => Value(name);
		public int GetInteger(string name) => (int)Value(name);
		public bool GetBool(string name) => Value(name) != 0;
		public void SetTrigger(string name) { triggers.Add(name); Parameter(name, AnimatorControllerParameterType.Trigger).m_Value = 1; }
	}

	public sealed class ParticleSystem : Component
	{
		public float time { get; private set; }

		/// <summary>
		/// Only adds to a time counter here; no particles are emitted or simulated, unlike Unity.
		/// </summary>
		public void Simulate(float t, bool withChildren, bool restart)
		{
			if (restart) time = 0;
			time += t;
			if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) if (p != this) p.Simulate(t, false, restart);
		}
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	// No renderer: ReadPixels gives a black image and EncodeToJPG returns the raw RGB bytes.
	public sealed class Texture2D : Texture
	{
		readonly Color[] m_Pixels;
		public TextureFormat format { get; }

		/// <summary>
		/// mipChain is ignored and no mipmaps are kept.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat = TextureFormat.RGBA32, bool mipChain = true)
		{
			this.width = width;
			this.height = height;
			format = textureFormat;
			m_Pixels = new Color[width * height];
		}

		public Color[] GetPixels() => (Color[])m_Pixels.Clone();
		public void SetPixels(Color[] colors) => colors.CopyTo(m_Pixels, 0);
		public void Apply() { }

		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = destY; y < destY + (int)source.height && y < height; y++)
				for (int x = destX; x < destX + (int)source.width && x < width; x++) m_Pixels[y * width + x] = Color.black;
		}

		/// <summary>
		/// A 4×2 texture gives 24 bytes here, three per pixel with alpha dropped, where Unity
		/// returns compressed JPG data.
		/// </summary>
		public byte[] EncodeToJPG()
		{
			var bytes = new byte[m_Pixels.Length * 3];
			for (int i = 0; i < m_Pixels.Length; i++)
			{
				bytes[i * 3] = (byte)(Mathf.Clamp01(m_Pixels[i].r) * 255);
				bytes[i * 3 + 1] = (byte)(Mathf.Clamp01(m_Pixels[i].g) * 255);
				bytes[i * 3 + 2] = (byte)(Mathf.Clamp01(m_Pixels[i].b) * 255);
			}
			return bytes;
		}
	}

	public sealed class Sprite : Object { }
	public class Material : Object { }
	public sealed class AudioClip : Object { }

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool isPlaying { get; private set; }
		// [host] The delay of the last Play/PlayDelayed, so that tests can see it.
		public float playDelay { get; private set; }
		public void Play() => PlayDelayed(0);
		/// <summary>
		/// isPlaying stays true until Stop because no clip is played out, whereas Unity clears it
		/// when the clip ends.
		/// </summary>
		public void PlayDelayed(float delay) { isPlaying = clip; playDelay = delay; }
		public void Stop() => isPlaying = false;
	}
}
