// Stand-in for the rendering part of the Unity engine: renderers, sprites, particles and cameras, with nothing drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	// Not a Behaviour in Unity, but it has its own enabled flag.
	public class Renderer : Component
	{
		public bool enabled
		{
			get;
			set;
		} = true;
	}

	public class TrailRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite
		{
			get;
			set;
		}

		public Color color
		{
			get;
			set;
		} = Color.white;
	}

	public class Sprite : Object
	{
		public Sprite(string name)
		{
			this.name = name;
		}
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying
		{
			get;
			private set;
		}

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public class Camera : Behaviour
	{
		// The first enabled camera tagged "MainCamera" on an active object.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineLoop.AllGameObjects())
				{
					if (go.CompareTag("MainCamera") && go.activeInHierarchy)
					{
						Camera camera = go.GetComponent<Camera>();
						if (camera != null && camera.enabled)
						{
							return camera;
						}
					}
				}
				return null;
			}
		}

		public float fieldOfView
		{
			get;
			set;
		} = 60f;

		// How many times Render was called.
		public int renderCount
		{
			get;
			private set;
		}

		public void Render()
		{
			renderCount++;
		}
	}
}
