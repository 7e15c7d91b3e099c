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
		// The rider's grind point over the snow as he rides: his body's radius and the grinding leg extension (GetWorldGrindPoint)
		const float GrindHeight = 0.77f;
		// The halfpipe: its flat floor's half width, and the pitch of each piece of a wall, from the floor up
		const float HalfpipeFloor = 8f;
		static readonly float[] HalfpipeWall = { 15f, 35f, 55f, 80f, 100f };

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

		// The start: the single player's spawn point and, 10 m either side of it (clear of the kicker and the rail), the host's
		// and the joiner's in a multiplayer game (RRSpawnPoint reads "mp1" and "mp2" in their names)
		static void Spawn(Vector3 position)
		{
			StartPoint("SpawnPoint", position).IsSinglePlayerSpawn = true;
			StartPoint("SpawnPoint_mp1", position + Vector3.left * 10f);
			StartPoint("SpawnPoint_mp2", position + Vector3.right * 10f);
		}

		static RRSpawnPoint StartPoint(string name, Vector3 position)
		{
			RRSpawnPoint spawn = new GameObject(name).AddComponent<RRSpawnPoint>();
			spawn.transform.position = position;
			// the pawn turns itself a quarter to the left on spawning (SnowboardPawn.Start, NotifyRespawn), so the spawn point
			// faces across the slope to the right: the rider then faces down it
			spawn.transform.rotation = Quaternion.Euler(0f, 90f, 0f) * Quaternion.Euler(Pitch, 0f, 0f);
			spawn.IsInitialSpawn = true;
			return spawn;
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
			Rail(info, "Rail", 6f, -1950f, 50f);
			Spawn(OnSlope(0f, -1980f, 1f));
		}

		// A rail down the slope from z, that long: a grind box flush with the snow, wide enough for the ray down from a rider
		// jumping along it to find it (SnowboardPhysicsComponent.CheckForGrindEngage), and its track at the height of the
		// rider's grind point, so that the grind holds him where he rides; rails are one-way (SnowboardGrindingPhysics): a
		// grind runs toward the track's first point, so that is the lower end
		static void Rail(SnowboardLevelInfo info, string name, float x, float z, float length)
		{
			Box(name, OnSlope(x, z + length / 2f, 0f), new Vector3(Pitch, 0f, 0f), new Vector3(1.5f, 0.04f, length), "collision_grind");
			info.GrindTracks.Add(new SnowboardGrindTrack(new Vector3[] { OnSlope(x, z + length, GrindHeight), OnSlope(x, z, GrindHeight) }));
		}

		// A flat-bottomed pipe down the slope: the slope is its floor, and from each edge a wall tagged as the halfpipe curves up
		// to its lip 3.6 m high, flat pieces of rising pitch joined end to end, the last one a little past upright so that a rider
		// flying off the lip comes back down over the wall, not behind it; the finish line below
		static void Halfpipe(SnowboardLevelInfo info)
		{
			Slope(info);
			Vector2 at = new Vector2(HalfpipeFloor, 0f);
			foreach (float pitch in HalfpipeWall)
			{
				Vector2 along = new Vector2(Mathf.Cos(pitch * Mathf.Deg2Rad), Mathf.Sin(pitch * Mathf.Deg2Rad));
				// a piece 1 m wide, 1 m thick below its face
				Vector2 center = at + (along + new Vector2(along.y, -along.x)) / 2f;
				Box("HalfpipeWallRight" + pitch, OnSlope(center.x, 0f, center.y), new Vector3(Pitch, 0f, pitch), new Vector3(1f, 1f, 4000f), "collision_halfpipe");
				Box("HalfpipeWallLeft" + pitch, OnSlope(-center.x, 0f, center.y), new Vector3(Pitch, 0f, -pitch), new Vector3(1f, 1f, 4000f), "collision_halfpipe");
				at += along;
			}
			FinishLine();
		}

		// A trigger across the slope at that distance along it (from side to side, or between the two points across it given),
		// holding the component T
		static T Across<T>(string name, float z, float from = -20f, float to = 20f) where T : Component
		{
			GameObject go = Box(name, OnSlope((from + to) / 2f, z, 2f), new Vector3(Pitch, 0f, 0f), new Vector3(to - from, 8f, 2f));
			go.GetComponent<BoxCollider>().isTrigger = true;
			return go.AddComponent<T>();
		}

		// Boardercross: the start gate, two timegates, a flag 12 m left of the line straight down that the course goes round
		// (crossing its outside, from it to the slope's edge, is missing it; the match's lines 10 m either side pass inside it),
		// a position marker and the finish line, each across the slope below the spawn point
		static void Boardercross(SnowboardLevelInfo info)
		{
			Slope(info);
			Across<BoardercrossTimegateController>("TimegateStart", -1970f).IsInitialTimeGate = true;
			Across<BoardercrossTimegateController>("Timegate1", -1700f).TimeGateNumber = 1;
			Across<BoardercrossFlagController>("FlagMissed1", -1600f, -20f, -12f);
			Across<BoardercrossPositionController>("Position1", -1500f).PositionNumber = 1;
			Across<BoardercrossTimegateController>("Timegate2", -1200f).TimeGateNumber = 2;
			FinishLine();
		}

		// The finish line across the slope, 1080 m below the spawn point: crossing it completes the run
		static void FinishLine()
		{
			GameObject finish = Box("FinishLine", OnSlope(0f, -900f, 2f), new Vector3(Pitch, 0f, 0f), new Vector3(40f, 8f, 2f));
			finish.AddComponent<AudioSource>();
			finish.AddComponent<SnowboardFinishTrigger>();
		}

		// Freestyle: the P-A-R-T-Y letter spawners and three snowflakes off the line straight down (at x = -15), a
		// loop-the-loop and a secret area with a rail in it, further down the same side, and the finish line below them
		static void Freestyle(SnowboardLevelInfo info)
		{
			Slope(info);
			string letters = "PARTY";
			for (int i = 0; i < letters.Length; i++)
			{
				SnowboardPickupSpawner spawner = new GameObject("PickupSpawner" + letters[i]).AddComponent<SnowboardPickupSpawner>();
				spawner.transform.position = OnSlope(-15f, -1900f + i * 100f, 1f);
				spawner.PickupType = (SnowboardPickupSpawner.eSnowboardPickupType)(i + 1);
			}
			for (int i = 0; i < 3; i++)
			{
				GameObject snowflake = new GameObject("Snowflake" + (i + 1), typeof(SphereCollider), typeof(MeshRenderer));
				snowflake.transform.position = OnSlope(-15f, -1850f + i * 100f, 1f);
				snowflake.AddComponent<SnowboardPickupSnowflake>();
			}
			GameObject loop = Box("LoopTheLoop", OnSlope(-15f, -1300f, 2f), new Vector3(Pitch, 0f, 0f), new Vector3(6f, 8f, 2f));
			loop.GetComponent<BoxCollider>().isTrigger = true;
			loop.AddComponent<SnowboardLoopTheLoopController>();
			GameObject secret = Box("SecretArea", OnSlope(-15f, -1200f, 2f), new Vector3(Pitch, 0f, 0f), new Vector3(10f, 8f, 40f));
			secret.GetComponent<BoxCollider>().isTrigger = true;
			secret.AddComponent<SnowboardSecretAreaController>();
			Rail(info, "SecretRail", -15f, -1210f, 20f);
			FinishLine();
		}

		// The tutorial: the slope with the spawn points its controller moves the rider to for each task: the speed run further
		// down, clear of the kicker and the rail, the jumps in line with the kicker, the slides in line with the rail
		static void Tutorial(SnowboardLevelInfo info)
		{
			Slope(info);
			TutorialSpawn("spawn_speed", OnSlope(10f, -1700f, 0f));
			TutorialSpawn("spawn_jumps", OnSlope(0f, -1975f, 0f));
			TutorialSpawn("spawn_rails", OnSlope(6f, -1975f, 0f));
		}

		// The tutorial puts the rider there as a respawn does (SnowboardHUD.RespawnPawn): the pawn turns a quarter to the left
		// (NotifyRespawn) and rides off toward its right, so the point is turned for that right to run down the slope
		static void TutorialSpawn(string name, Vector3 position)
		{
			RRSpawnPoint spawn = new GameObject(name).AddComponent<RRSpawnPoint>();
			spawn.transform.position = position;
			spawn.transform.rotation = Quaternion.Euler(0f, 90f, 0f) * Quaternion.LookRotation(Vector3.left, Quaternion.Euler(Pitch, 0f, 0f) * Vector3.up);
		}

		public static void Register()
		{
			Add("Level1", () => Freestyle(LevelInfo("SnowboardFreestyleGame", "Freestyle", 3f)));
			Add("Level2", () => Freestyle(LevelInfo("SnowboardFreestyleGame", "Freestyle", 3f)));
			Add("BigAir1", () => { Slope(LevelInfo("SnowboardBigAirGame", "BigAir", 2f)); FinishLine(); });
			Add("Halfpipe1", () => Halfpipe(LevelInfo("SnowboardHalfpipeGame", "Halfpipe", 2f)));
			Add("Boardercross01", () => Boardercross(LevelInfo("SnowboardBoardercrossGame", "Boardercross", 3f)));
			Add("tutorial", () => Tutorial(LevelInfo("SnowboardTutorialGame", "Tutorial", 0f)));
		}
	}
}
