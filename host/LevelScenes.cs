// The level scenes the game database names: each holds its level info (the mode played when none is pending and the
// mode's time limit), a spawn point, a slope to ride, a rail tagged for grinding and a kicker; the halfpipe level a halfpipe.
using System.Reflection;
using EldaDor;
using TelneFen;
using UnityEngine;

namespace Host
{
	public static class LevelScenes
	{
		// The slope goes down along +z at this angle; y is up.
		const float Pitch = 15f;

		static void Add(string name, System.Action build)
		{
			PlayerLoop.Scenes[name] = build;
			PlayerLoop.SceneOrder.Add(name);
		}

		// Sets a serialized field as the editor would
		static void Set(object target, string field, object value)
		{
			for (System.Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (f != null)
				{
					f.SetValue(target, value);
					return;
				}
			}
		}

		static GameObject Box(string name, Vector3 position, Vector3 euler, Vector3 size, string tag = "Untagged")
		{
			GameObject go = new GameObject(name);
			go.tag = tag;
			go.transform.position = position;
			go.transform.rotation = Quaternion.Euler(euler);
			go.AddComponent<BoxCollider>().size = size;
			return go;
		}

		// A point on the slope's surface: across, along (down the slope) and above it
		static Vector3 OnSlope(float x, float z, float above)
		{
			return Quaternion.Euler(Pitch, 0f, 0f) * new Vector3(x, above, z);
		}

		static SnowboardLevelInfo LevelInfo(string gameModePrefab, string mode, float minutes)
		{
			SnowboardLevelInfo info = new GameObject("LevelInfo").AddComponent<SnowboardLevelInfo>();
			Set(info, "defaultGameModePrefab", SoltaTroDatabase.GetGameModePrefabByName(gameModePrefab));
			RRLevelOverrides overrides = new RRLevelOverrides();
			overrides.eSnowboardGameMode = mode;
			overrides.TimeLimit = minutes;
			info.LevelOverrides.Add(overrides);
			return info;
		}

		static void Spawn(Vector3 position)
		{
			RRSpawnPoint spawn = new GameObject("SpawnPoint").AddComponent<RRSpawnPoint>();
			spawn.transform.position = position;
			spawn.transform.rotation = Quaternion.Euler(Pitch, 0f, 0f);
			spawn.IsInitialSpawn = true;
			spawn.IsSinglePlayerSpawn = true;
		}

		// Slope 40 m wide, 4 km long (a whole run), 4 m thick, its top through the origin; a kicker and a rail near its top
		static void Slope(SnowboardLevelInfo info)
		{
			Box("Slope", OnSlope(0f, 0f, -2f), new Vector3(Pitch, 0f, 0f), new Vector3(40f, 4f, 4000f));
			GameObject kicker = Box("Kicker", OnSlope(0f, -1920f, 0f), new Vector3(Pitch - 25f, 0f, 0f), new Vector3(6f, 1f, 6f));
			CullableGameObject cullable = new CullableGameObject();
			cullable.gameObject = kicker;
			cullable.minY = kicker.transform.position.y - 100f;
			info.HeightCullingData.Add(cullable);
			Vector3 railStart = OnSlope(6f, -1950f, 0.5f);
			Vector3 railEnd = OnSlope(6f, -1930f, 0.5f);
			Box("Rail", (railStart + railEnd) / 2f, new Vector3(Pitch, 0f, 0f), new Vector3(0.1f, 0.1f, 20f), "collision_grind");
			info.GrindTracks.Add(new SnowboardGrindTrack(new Vector3[] { railStart, railEnd }));
			Spawn(OnSlope(0f, -1980f, 1f));
		}

		// A flat-bottomed pipe down the slope: a floor and two walls, tagged as the halfpipe
		static void Halfpipe(SnowboardLevelInfo info)
		{
			Slope(info);
			Box("HalfpipeFloor", OnSlope(30f, 0f, -2f), new Vector3(Pitch, 0f, 0f), new Vector3(8f, 4f, 4000f), "collision_halfpipe");
			Box("HalfpipeWallLeft", OnSlope(24f, 0f, 1f), new Vector3(Pitch, 0f, 60f), new Vector3(8f, 1f, 4000f), "collision_halfpipe");
			Box("HalfpipeWallRight", OnSlope(36f, 0f, 1f), new Vector3(Pitch, 0f, -60f), new Vector3(8f, 1f, 4000f), "collision_halfpipe");
		}

		public static void Register()
		{
			Add("freestyle_rockies_1", () => Slope(LevelInfo("SnowboardFreestyleGame", "Freestyle", 3f)));
			Add("freestyle_rockies_2", () => Slope(LevelInfo("SnowboardFreestyleGame", "Freestyle", 3f)));
			Add("bigair_rockies_1", () => Slope(LevelInfo("SnowboardBigAirGame", "BigAir", 2f)));
			Add("halfpipe_rockies_1", () => Halfpipe(LevelInfo("SnowboardHalfpipeGame", "Halfpipe", 2f)));
			Add("boardercross_rockies_1", () => Slope(LevelInfo("SnowboardBoardercrossGame", "Boardercross", 3f)));
			Add("tutorial", () => Slope(LevelInfo("SnowboardTutorialGame", "Tutorial", 0f)));
		}
	}
}
