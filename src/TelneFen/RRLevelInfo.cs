using System.Collections.Generic;
using UnityEngine;

namespace TelneFen
{
	/// <summary>
	/// One in every level scene: the level's name, the game mode played when no game is pending, its settings per game mode,
	/// and its lighting, handed to the shaders. The world info makes the game once a level info is there.
	/// </summary>
	public class RRLevelInfo : RRFrameworkBehaviour
	{
		protected static RRLevelInfo instance = null;

		public string levelName = "";

		[SerializeField]
		SoltaTro defaultGameModePrefab = null;
		[SerializeField]
		List<RRLevelOverrides> levelOverrides = new List<RRLevelOverrides>();

		[SerializeField]
		Transform sun = null;
		[SerializeField]
		Color sunColor = Color.white;
		[SerializeField]
		Color ambientColor = Color.grey;
		[SerializeField]
		float dynamicLightingBrightness = -0.2f;
		[SerializeField]
		Color unlitCharacterMultiply = new Color(0.5f, 0.5f, 0.5f);

		public static RRLevelInfo Instance
		{
			get { return instance; }
		}

		public List<RRLevelOverrides> LevelOverrides
		{
			get { return levelOverrides; }
		}

		public SoltaTro GetDefaultGameModePrefab()
		{
			return defaultGameModePrefab;
		}

		protected override void OnEnable()
		{
			instance = this;
			base.OnEnable();
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			if (instance == this)
			{
				instance = null;
			}
		}

		protected virtual void Start()
		{
			if (string.IsNullOrEmpty(levelName))
			{
				levelName = Application.loadedLevelName;
			}

			UpdateShaders();

			//make sure the world info is there to make the game of this level
			RRWorldInfo worldInfo = WorldInfo;
		}

		//The level's lighting for the shaders
		public virtual void UpdateShaders()
		{
			Shader.SetGlobalFloat("_DynamicLightingBrightness", dynamicLightingBrightness);
			Shader.SetGlobalColor("_UnlitCharacterMultiply", unlitCharacterMultiply);
			Shader.SetGlobalColor("_AmbientColor", ambientColor);
			Shader.SetGlobalColor("_SunColor", sunColor);
			UpdateSunPosition();
		}

		//The direction the sun shines in, for the shaders (each camera sets it before drawing)
		public virtual void UpdateSunPosition()
		{
			if (sun != null)
			{
				Shader.SetGlobalVector("_SunDirection", sun.forward);
			}
		}
	}
}
