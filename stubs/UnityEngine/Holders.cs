// Stand-in for Unity's engine: camera, audio, particles, meshes, materials, renderers and animation. There is no
// renderer or sound device, so these only hold their state; the camera also maps screen points to the world.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;

		// Perspective: the screen point's z is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float halfHeight = position.z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float halfWidth = halfHeight * Screen.width / Screen.height;
			Vector3 local = new Vector3((position.x / Screen.width * 2f - 1f) * halfWidth, (position.y / Screen.height * 2f - 1f) * halfHeight, position.z);
			return transform.position + transform.rotation * local;
		}
	}

	public sealed class AudioClip : Object
	{
		public float length;   // seconds; the host sets it
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float time;
		bool playing;

		public bool isPlaying { get { return playing; } }

		public void Play()
		{
			playing = clip != null;
		}

		public void Stop()
		{
			playing = false;
			time = 0f;
		}

		public void PlayOneShot(AudioClip clip)
		{
		}
	}

	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 velocity;
		}

		public float startSpeed = 5f;
		Particle[] particles = new Particle[0];
		bool playing = true;
		bool paused;

		public bool isPlaying { get { return playing; } }
		public bool isPaused { get { return paused; } }

		public void Play()
		{
			playing = true;
			paused = false;
		}

		public void Pause()
		{
			playing = false;
			paused = true;
		}

		// Copies as many live particles as the buffer holds and returns how many.
		public int GetParticles(Particle[] buffer)
		{
			int count = Math.Min(buffer.Length, particles.Length);
			Array.Copy(particles, buffer, count);
			return count;
		}

		public void SetParticles(Particle[] buffer, int size)
		{
			particles = new Particle[size];
			Array.Copy(buffer, particles, size);
		}
	}

	public class Renderer : Component
	{
		public Material material;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class ParticleSystemRenderer : Renderer
	{
		public float velocityScale;
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Material : Object
	{
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector3[] normals = new Vector3[0];
		public Color[] colors = new Color[0];

		// Each vertex gets the normalized sum of the normals of the triangles that use it.
		public void RecalculateNormals()
		{
			Vector3[] sums = new Vector3[vertices.Length];
			for (int i = 0; i + 2 < triangles.Length; i += 3)
			{
				int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
				Vector3 n = Vector3.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]);
				sums[a] += n;
				sums[b] += n;
				sums[c] += n;
			}
			for (int i = 0; i < sums.Length; i++) sums[i] = sums[i].normalized;
			normals = sums;
		}
	}

	public class Animation : Behaviour
	{
		bool playing;

		public bool isPlaying { get { return playing; } }

		public bool Play()
		{
			playing = true;
			return true;
		}
	}
}
