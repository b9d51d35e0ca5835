// Stand-in for the Unity engine (UnityEngine): values, assets and the log, as far as the game's scripts use them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public static readonly Vector3 zero = new Vector3(0, 0, 0);
		public static readonly Vector3 one = new Vector3(1, 1, 1);
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator *(Vector3 a, float f)
		{
			return new Vector3(a.x * f, a.y * f, a.z * f);
		}
	}

	public struct Vector4
	{
		public float x, y, z, w;

		public Vector4(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color operator -(Color x, Color y)
		{
			return new Color(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a);
		}
	}

	public static class Mathf
	{
		public static int Abs(int value)
		{
			return Math.Abs(value);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			// prints to standard output, where Unity writes to its log.
			Console.WriteLine(message);
		}
	}

	public class Shader : Object
	{
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		// there is no speaker: the clip is printed
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			Debug.Log("[sound] " + clip.name);
		}
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		// reads the size of a PNG
		public bool LoadImage(byte[] data)
		{
			// JPEG data, which Unity's LoadImage also accepts, returns false here, and no pixels
			// are kept for PNGs either.
			if (data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
			{
				return false;
			}
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}
	}

	public class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;
		Dictionary<string, Color> mColors = new Dictionary<string, Color>();

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			shader = source.shader;
			mainTexture = source.mainTexture;
			mColors = new Dictionary<string, Color>(source.mColors);
		}

		public Color GetColor(string name)
		{
			Color color;
			mColors.TryGetValue(name, out color);
			return color;
		}

		public void SetColor(string name, Color color)
		{
			mColors[name] = color;
		}
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
		Material mMaterial;

		// as in Unity, the renderer's own copy of its shared material
		public Material material
		{
			get { return mMaterial ?? (mMaterial = new Material(sharedMaterial)); }
		}
	}
}
