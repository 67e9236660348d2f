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
	}

	public class Camera : Behaviour
	{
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
