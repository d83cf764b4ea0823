// Stand-in for the Unity engine: ParticleSystem (modules write through to the system) and TrailRenderer.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		private MinMaxCurve mStartSpeed = 5f;
		private MinMaxCurve mStartLifetime = 5f;
		private bool mEmissionEnabled = true;

		public MainModule main { get { return new MainModule(this); } }
		public EmissionModule emission { get { return new EmissionModule(this); } }

		public struct MinMaxCurve
		{
			public float constant { get; set; }

			public MinMaxCurve(float constant) { this.constant = constant; }

			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}

		public struct MainModule
		{
			private readonly ParticleSystem mSystem;

			internal MainModule(ParticleSystem system) { mSystem = system; }

			public MinMaxCurve startSpeed { get { return mSystem.mStartSpeed; } set { mSystem.mStartSpeed = value; } }
			public MinMaxCurve startLifetime { get { return mSystem.mStartLifetime; } set { mSystem.mStartLifetime = value; } }
		}

		public struct EmissionModule
		{
			private readonly ParticleSystem mSystem;

			internal EmissionModule(ParticleSystem system) { mSystem = system; }

			public bool enabled { get { return mSystem.mEmissionEnabled; } set { mSystem.mEmissionEnabled = value; } }
		}
	}

	public class TrailRenderer : Renderer
	{
		/// <summary>
		/// Empty, as the stub keeps no trail points; Unity's Clear removes the points drawn so far.
		/// </summary>
		public void Clear() { }
	}
}
