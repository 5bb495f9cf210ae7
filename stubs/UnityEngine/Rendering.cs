// Stand-in for Unity's renderers: sprites are blank placeholders with a name; SpriteRenderer,
// TrailRenderer and ParticleSystem keep their state and draw nothing.
namespace UnityEngine
{
	public class Sprite : Object
	{
		public Sprite(string name)
		{
			this.name = name;
		}
	}

	public class SpriteRenderer : Behaviour
	{
		public Sprite sprite { get; set; }
	}

	public class TrailRenderer : Behaviour
	{
		public void Clear()
		{
		}
	}

	public enum ParticleSystemStopBehavior
	{
		StopEmittingAndClear,
		StopEmitting
	}

	public class ParticleSystem : Component
	{
		public void Play(bool withChildren = true)
		{
		}

		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
		{
		}
	}
}
